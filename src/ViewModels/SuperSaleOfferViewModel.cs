using System.Globalization;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The super sale offer: the bundle the licences allow, its regular price beside the offer's
    /// sale price in the host's currency and culture, and two payment buttons.
    /// </summary>
    public class SuperSaleOfferViewModel : SingleOfferViewModelBase, ISingleOfferViewModel
    {
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly SuperSalePacksSetModel _packsSetModel;
        private readonly CultureInfo _cultureInfo;

        public SuperSaleOfferViewModel(IOffer offer, IPaymentsButtonTextProvider textProvider,
            IOfferCurrencyProvider offerCurrencyProvider, SuperSalePacksSetModel packsSetModel, CultureInfo cultureInfo)
            : base(offer, textProvider.PayPalButtonText, textProvider.FastspringButtonText)
        {
            _offerCurrencyProvider = offerCurrencyProvider;
            _packsSetModel = packsSetModel;
            _cultureInfo = cultureInfo;
        }

        /// <summary>
        /// Read from the licences on each access.
        /// </summary>
        public SuperSalePacksSet PacksSet => _packsSetModel.SuperSalePacksSet;

        public string RegularPriceText => FormatPrice(_packsSetModel.Price);

        public string SalePriceText => FormatPrice(Offer.Price);

        private string FormatPrice(double price)
        {
            return _offerCurrencyProvider.GetCurrency().ToCurrencySign() + price.ToString("0.##", _cultureInfo);
        }
    }
}
