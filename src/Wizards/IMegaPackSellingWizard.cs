/*
 * Declares the mega pack sale wizard: Start begins it and Completed ends it. It handles offer,
 * close and entered-key results and exposes no State.
 */
using System;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IMegaPackSellingWizard  : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();
    }
}
