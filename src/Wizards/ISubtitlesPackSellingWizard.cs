/*
 * Declares the subtitles pack sale wizard. Start begins it, State reports a
 * SubtitlesPackSellingState value, and Completed signals its end.
 */
using System;
using Monetization.Packs;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface ISubtitlesPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();
        SubtitlesPackSellingState State { get; }
    }
}
