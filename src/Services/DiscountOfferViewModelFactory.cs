/*
 * Builds discount-offer view models from one offer, two text providers and one countdown model.
 * GetStub instead returns a factory whose view models are always invisible.
 */
using System;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public class DiscountOfferViewModelFactory : IDiscountOfferViewModelFactory
    {
        private readonly ICountdownModel _discountOfferCountdownModel;

        private readonly IOffer _offer;
        private readonly IDiscountOfferTextProvider _discountOfferTextProvider;
        private readonly IPaymentsButtonTextProvider _paymentsButtonTextProvider;

        public DiscountOfferViewModelFactory(IOffer offer, IDiscountOfferTextProvider discountOfferTextProvider, IPaymentsButtonTextProvider paymentsButtonTextProvider, ICountdownModel discountOfferCountdownModel)
        {
            // The offer and both text providers are required; the countdown model may be null.
            _offer = offer ?? throw new ArgumentNullException("offer");
            _discountOfferTextProvider = discountOfferTextProvider ?? throw new ArgumentNullException("discountOfferTextProvider");
            _paymentsButtonTextProvider = paymentsButtonTextProvider ?? throw new ArgumentNullException("paymentsButtonTextProvider");
            _discountOfferCountdownModel = discountOfferCountdownModel;
        }

        public IDiscountOfferViewModel CreateDiscountOfferViewModel()
        {
            // Each call creates a new view model, but all of them share the same offer and
            // countdown model instances.
            return new DiscountOfferViewModel(_offer, _discountOfferTextProvider, _paymentsButtonTextProvider, _discountOfferCountdownModel);
        }

        public static IDiscountOfferViewModelFactory GetStub()
        {
            return new DiscountOfferViewModelStubFactory();
        }
    }

    /// <summary>
    /// Each call returns a new AlwaysInvisibleDiscountOfferViewModel.
    /// </summary>
    class DiscountOfferViewModelStubFactory : IDiscountOfferViewModelFactory
    {
        public IDiscountOfferViewModel CreateDiscountOfferViewModel()
        {
            return new AlwaysInvisibleDiscountOfferViewModel();
        }
    }
}
