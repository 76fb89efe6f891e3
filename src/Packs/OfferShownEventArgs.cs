using System;

namespace Monetization.Packs
{
    /// <summary>
    /// Raised when the offer is shown; tells whether it follows the barrier.
    /// </summary>
    public class OfferShownEventArgs : EventArgs
    {
        public OfferShownEventArgs(bool afterBarrier)
        {
            AfterBarrier = afterBarrier;
        }

        public bool AfterBarrier { get; }
    }
}
