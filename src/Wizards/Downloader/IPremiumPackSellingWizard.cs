/*
 * Declares a premium pack sale wizard that handles offer, close, entered-key, barrier and gift
 * results. It starts through Start or StartWithBarrier, reports its State and raises Completed.
 */
using System;
using Monetization.Packs.Downloader;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.Downloader
{
    public interface IPremiumPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IBarrierHandler, IGiftHandler
    {
        event Action Completed;

        void Start();
        void StartWithBarrier();
        PremiumPackSellingState State { get; }
    }
}
