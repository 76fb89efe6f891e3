/*
 * Declares the web pack sale wizard. Besides Start it has ShowEnterKeyInstalled, and it reports a
 * WebPackSellingState and raises Completed.
 */
using System;
using Monetization.Packs;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IWebPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        void Start();
        void ShowEnterKeyInstalled();

        event Action Completed;
        WebPackSellingState State {  get; }
    }
}
