/*
 * Declares a one-click checkout wizard with Start and Completed that handles only already-have-key
 * results.
 */
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards
{
    public interface IOneClickToCheckoutSellingWizard : IAlreadyHaveKeyResultHandler
    {
        void Start();

        event Action Completed;
    }
}
