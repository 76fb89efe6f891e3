namespace Monetization.Services
{
    /// <summary>
    /// Tells whether the installed .NET Framework is 4.5 or newer.
    /// </summary>
    public interface IDotNetFrameworkVersionChecker
    {
        bool IsVersion45OrHigherInstalled { get; }
    }
}
