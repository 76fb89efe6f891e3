namespace Analytics.Events.FVC.SplitTests.FvcInApp
{
    /// <summary>
    /// The in-app payment window started loading the checkout of a pack.
    /// </summary>
    public class StartLoadingEvent : AnalyticsEvent
    {
        public StartLoadingEvent(string packType)
            : base((nameof(packType), packType))
        {
        }
    }

    /// <summary>
    /// The in-app payment window failed to load in time, so the checkout falls back to the browser.
    /// </summary>
    public class FailureLoadingEvent : AnalyticsEvent
    {
        public FailureLoadingEvent(string packType)
            : base((nameof(packType), packType))
        {
        }
    }

    /// <summary>
    /// The in-app payment window loaded, with the seconds it took.
    /// </summary>
    public class SuccessLoadingEvent : AnalyticsEvent
    {
        public SuccessLoadingEvent(string packType, int seconds)
            : base((nameof(packType), packType), (nameof(seconds), seconds))
        {
        }
    }
}
