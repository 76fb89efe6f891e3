/*
 * Declares the gold pack sale wizard. Start begins it, State reports a GoldPackSellingState and
 * Completed signals its end, while the inherited handlers take offer, close and entered-key
 * results.
 */
using System;
using Monetization.Packs;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.GoldPack
{
    public interface IGoldPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();
        GoldPackSellingState State { get; }
    }
}
