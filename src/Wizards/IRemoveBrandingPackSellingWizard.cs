/*
 * Declares the remove-branding pack sale wizard, which reports its State. Its Completed event
 * passes a RemoveBrandingPackPurchaseFormSource, so subscribers receive a form source value when
 * it completes.
 */
using System;
using Monetization.Packs;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IRemoveBrandingPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        void Start();
        RemoveBrandingPackSellingState State {  get; }

        event Action<RemoveBrandingPackPurchaseFormSource> Completed;
    }
}
