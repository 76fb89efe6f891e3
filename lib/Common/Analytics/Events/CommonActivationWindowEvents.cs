namespace Analytics.Events
{
    /// <summary>
    /// The common key activation window was closed in the application named by its short name.
    /// </summary>
    public class CommonActivationWindowClosedEvent : AnalyticsEvent
    {
        public CommonActivationWindowClosedEvent(string appShortName)
            : base((nameof(appShortName), appShortName))
        {
        }
    }

    /// <summary>
    /// A licence key was activated in the common key activation window of the application named by
    /// its short name.
    /// </summary>
    public class LicenseKeyActivatedInCommonActivationWindowEvent : AnalyticsEvent
    {
        public LicenseKeyActivatedInCommonActivationWindowEvent(string appShortName)
            : base((nameof(appShortName), appShortName))
        {
        }
    }

    /// <summary>
    /// The toolbar's activate-key button was clicked in the application named by its short name.
    /// </summary>
    public class ToolbarActivateKeyButtonClickedEvent : AnalyticsEvent
    {
        public ToolbarActivateKeyButtonClickedEvent(string appShortName)
            : base((nameof(appShortName), appShortName))
        {
        }
    }
}
