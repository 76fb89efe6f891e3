/*
 * Exposes the in-app payment view's title and target URL, plus a settable flag for its animation.
 */
using System;

namespace Monetization.ViewModels
{
    public interface IInAppPaymentViewModel
    {
        string Title { get; }

        Uri TargetUrl { get; }

        bool IsAnimationVisible { get; set; }
    }
}
