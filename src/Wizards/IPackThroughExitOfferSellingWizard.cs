/*
 * Declares a wizard that sells a pack through an exit offer. Besides Completed it raises
 * OfferDeclined, and it handles offer, close and entered-key results.
 */
using System;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IPackThroughExitOfferSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        void Start();

        event Action Completed;
        event Action OfferDeclined;
    }
}
