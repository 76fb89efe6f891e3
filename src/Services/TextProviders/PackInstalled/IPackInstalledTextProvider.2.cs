namespace Monetization.Services.TextProviders.PackInstalled
{
    /// <summary>
    /// Title, text and button of the pack installed window.
    /// </summary>
    public interface IPackInstalledTextProvider
    {
        string PackInstalledWindowTitle { get; }

        string PackInstalledWindowText { get; }

        string PackInstalledButtonText { get; }
    }
}
