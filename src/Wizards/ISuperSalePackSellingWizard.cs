/*
 * Declares the super sale pack sale wizard with Start, a SuperSalePackSellingState State and
 * Completed. It handles offer, close and entered-key results.
 */
using Monetization.Packs;
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards
{
    public interface ISuperSalePackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();
        SuperSalePackSellingState State { get; }
    }
}
