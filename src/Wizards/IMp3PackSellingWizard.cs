/*
 * Declares the Mp3 pack sale wizard. Start begins it, State reports an Mp3PackSellingState value,
 * and Completed signals its end.
 */
using System;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IMp3PackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();
        Mp3PackSellingState State { get; }
    }
}
