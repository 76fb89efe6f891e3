/*
 * Event data carrying the purchase-form source for the remove-branding pack, set at construction
 * and read-only afterwards.
 */
using System;
using Monetization.Wizards;

namespace Monetization.CustomEventArgs
{
    public class FormSourceEventArgs : EventArgs
    {
        public FormSourceEventArgs(RemoveBrandingPackPurchaseFormSource source)
        {
            FormSource = source;
        }

        public RemoveBrandingPackPurchaseFormSource FormSource { get; }
    }
}
