/*
 * Declares the super speed pack sale wizard with Start, a SuperSpeedPackSellingState State and
 * Completed. It handles offer, close and entered-key results.
 */
using System;
using Monetization.Packs;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface ISuperSpeedPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();
        SuperSpeedPackSellingState State { get; }
    }
}
