using System.Collections.Generic;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// Builds the view models of a pack sale form: the container, the offer list, the key entry
    /// and, through the injected factory, the discount offer. The referral flag goes to the key
    /// entry, where it lets the free-key link show for a blacklisted key; it is false when omitted.
    /// </summary>
    public class PackViewModelsFactory : IPackViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IPackFormsTextProvider _packFormsTextProvider;
        private readonly IPackFeaturesTextProvider _packFeaturesTextProvider;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IDiscountOfferViewModelFactory _discountOfferViewModelFactory;
        private readonly IEnumerable<IOffer> _offers;
        private readonly bool _isReferralSystemEnabled;

        public PackViewModelsFactory(
            IKeyValidationTextProvider keyValidationTextProvider,
            IPackFormsTextProvider packFormsTextProvider,
            IPackFeaturesTextProvider packFeaturesTextProvider,
            IOfferDesignProvider offerDesignProvider,
            IDiscountOfferViewModelFactory discountOfferViewModelFactory,
            IEnumerable<IOffer> offers,
            bool isReferralSystemEnabled = false)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _packFormsTextProvider = packFormsTextProvider;
            _packFeaturesTextProvider = packFeaturesTextProvider;
            _offerDesignProvider = offerDesignProvider;
            _discountOfferViewModelFactory = discountOfferViewModelFactory;
            _offers = offers;
            _isReferralSystemEnabled = isReferralSystemEnabled;
        }

        public IPackStateViewModel CreatePackContainerViewModel()
        {
            return new PackStateViewModel(_packFormsTextProvider, _offerDesignProvider);
        }

        /// <summary>
        /// A new instance on each call; the installed-key screen relies on this.
        /// </summary>
        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return new EnterKeyViewModel(_keyValidationTextProvider, _isReferralSystemEnabled);
        }

        public IOfferViewModel CreateOfferViewModel()
        {
            return new OfferViewModel(_offers, _packFormsTextProvider, _packFeaturesTextProvider);
        }

        public IDiscountOfferViewModel CreateDiscountOfferViewModel()
        {
            return _discountOfferViewModelFactory.CreateDiscountOfferViewModel();
        }
    }
}
