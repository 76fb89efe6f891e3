/*
 * Raises events when the barrier's accept offer or close is pressed; it exposes nothing else.
 */
using Common.ViewModels;
using Monetization.Services.TextProviders;
using System;

namespace Monetization.ViewModels
{
    public interface IBarrierViewModel
    {
        #region Events
        event Action AcceptOfferPressed;

        event Action ClosePressed;
        #endregion
    }
}
