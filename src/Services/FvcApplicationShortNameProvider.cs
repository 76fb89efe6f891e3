namespace Monetization.Services
{
    /// <summary>
    /// Provides string 'fvc' as application short name.
    /// </summary>
    public class FvcApplicationShortNameProvider : IApplicationShortNameProvider
    {
        /// <summary>
        /// Short application name for FVC.
        /// </summary>
        public string GetApplicationShortName()
        {
            return "fvc";
        }
    }
}
