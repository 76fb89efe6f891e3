using System;

namespace Analytics.Events.FAC
{
    /// <summary>
    /// The FastSpring button of the Infinite Pack's one-year offer was clicked.
    /// </summary>
    public class InfinitePackFastSpringOneYearClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FastSpring button of the Infinite Pack's unlimited offer was clicked.
    /// </summary>
    public class InfinitePackFastSpringUnlimitedClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Infinite Pack's one-year offer was clicked.
    /// </summary>
    public class InfinitePackPayPalOneYearClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Infinite Pack's unlimited offer was clicked.
    /// </summary>
    public class InfinitePackPayPalUnlimitedClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The Infinite Pack's audio-duration barrier was shown.
    /// </summary>
    public class InfinitePackShowBarrierEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The Infinite Pack purchase form was shown in a wizard session.
    /// </summary>
    public class InfinitePackPurchaseFormShowEvent : AnalyticsEvent
    {
        public InfinitePackPurchaseFormShowEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }
}
