/*
 * Adds the one discounted offer, its texts and a countdown TimeSpan to the shared offer view model
 * members.
 */
using Monetization.Payments;
using Monetization.Services.TextProviders;

using System;

namespace Monetization.ViewModels
{
    public interface IDiscountOfferViewModel : IOfferViewModelBase
    {
        IOffer Offer { get; }
        IDiscountOfferTextProvider TextProvider { get; }
        TimeSpan CountdownTime { get; }
    }
}
