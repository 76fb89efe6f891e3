namespace Monetization.Services
{
    /// <summary>
    /// Provides string 'fvd' as application short name.
    /// </summary>
    public class FvdApplicationShortNameProvider : IApplicationShortNameProvider
    {
        /// <summary>
        /// Short application name for FVD.
        /// </summary>
        public string GetApplicationShortName()
        {
            return "fvd";
        }
    }
}
