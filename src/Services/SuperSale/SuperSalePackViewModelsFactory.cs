/*
 * Holds everything the super sale screens need and builds a new view model on each call. The
 * service calls the container and offer creators once, inside InitializeViewModels, and calls the
 * key entry creator there and again for every installed-key screen. Each offer view model is built
 * from the same single offer, currency provider, pack set model and culture. The key entry is
 * built from the validation texts and the referral flag.
 */
using System.Globalization;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    /// <summary>
    /// Builds the super sale view models: a KingLevelStateViewModel as container, titled with the
    /// purchase header, the key entry (the flag is its referral switch) and the bundle offer.
    /// </summary>
    public class SuperSalePackViewModelsFactory : ISuperSalePackViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IPackFormsTextProvider _packFormsTextProvider;
        /// <summary>
        /// A single offer, where PackViewModelsFactory takes a list.
        /// </summary>
        private readonly IOffer _offer;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly SuperSalePacksSetModel _superSalePacksSetModel;
        /// <summary>
        /// Passed unchanged to SuperSaleOfferViewModel.
        /// </summary>
        private readonly CultureInfo _cultureInfo;
        private readonly bool _isReferralSystemEnabled;

        /// <summary>
        /// The referral flag has no default here, so every caller must supply it; no argument is
        /// checked for null.
        /// </summary>
        public SuperSalePackViewModelsFactory(
            IKeyValidationTextProvider keyValidationTextProvider,
            IPackFormsTextProvider packFormsTextProvider,
            IOffer offer,
            IOfferCurrencyProvider offerCurrencyProvider,
            SuperSalePacksSetModel superSalePacksSetModel,
            CultureInfo cultureInfo,
            bool isReferralSystemEnabled)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _packFormsTextProvider = packFormsTextProvider;
            _offer = offer;
            _offerCurrencyProvider = offerCurrencyProvider;
            _superSalePacksSetModel = superSalePacksSetModel;
            _cultureInfo = cultureInfo;
            _isReferralSystemEnabled = isReferralSystemEnabled;
        }

        public ISuperSalePackStateViewModel CreatePackContainerViewModel()
        {
            // The header text is read from the provider at the moment the container is created.
            return new KingLevelStateViewModel(_packFormsTextProvider.PurchaseHeader);
        }

        /// <summary>
        /// A new instance on each call, as ShowEnterKeyInstalled expects.
        /// </summary>
        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return new EnterKeyViewModel(_keyValidationTextProvider, _isReferralSystemEnabled);
        }

        public ISingleOfferViewModel CreateOfferViewModel()
        {
            // Each call returns a new offer view model holding the same offer and models.
            return new SuperSaleOfferViewModel(_offer, _packFormsTextProvider, _offerCurrencyProvider, _superSalePacksSetModel, _cultureInfo);
        }
    }
}
