/*
 * Declares the infinite pack sale wizard, with Start, StartWithoutBarrier and
 * ShowEnterKeyInstalled as its methods and Completed as its event. It handles offer, close,
 * entered-key and barrier results.
 */
using System;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IInfinitePackSellingWizard  : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IBarrierHandler
    {
        void StartWithoutBarrier();
        void Start();
        void ShowEnterKeyInstalled();

        event Action Completed;
    }
}
