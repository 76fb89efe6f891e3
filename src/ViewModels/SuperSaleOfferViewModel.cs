using System;
using System.Globalization;
using System.Windows.Input;
using Common.Commands;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The super sale offer: the bundle the licences allow, its regular price beside the offer's
    /// sale price in the host's currency and culture, and two payment buttons. A pay click marks
    /// it busy until it is hidden.
    /// </summary>
    public class SuperSaleOfferViewModel : ViewModelBase, ISingleOfferViewModel
    {
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly SuperSalePacksSetModel _packsSetModel;
        private readonly CultureInfo _cultureInfo;

        private bool _isVisible;
        private bool _isBusy;

        public SuperSaleOfferViewModel(IOffer offer, IPaymentsButtonTextProvider textProvider,
            IOfferCurrencyProvider offerCurrencyProvider, SuperSalePacksSetModel packsSetModel, CultureInfo cultureInfo)
        {
            Offer = offer;
            PayPalButtonText = textProvider.PayPalButtonText;
            FastspringButtonText = textProvider.FastspringButtonText;
            _offerCurrencyProvider = offerCurrencyProvider;
            _packsSetModel = packsSetModel;
            _cultureInfo = cultureInfo;
        }

        public event Action<IOffer> OnPayPalButtonClicked;

        public event Action<IOffer> OnFastSpringButtonClicked;

        public event Action OnAlreadyHaveKeyButtonClicked;

        public IOffer Offer { get; }

        /// <summary>
        /// Read from the licences on each access.
        /// </summary>
        public SuperSalePacksSet PacksSet => _packsSetModel.SuperSalePacksSet;

        public string RegularPriceText => FormatPrice(_packsSetModel.Price);

        public string SalePriceText => FormatPrice(Offer.Price);

        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }

        public ICommand PayPalCommand => new DelegateCommand(() =>
        {
            IsBusy = true;
            OnPayPalButtonClicked?.Invoke(Offer);
        });

        public ICommand FastSpringCommand => new DelegateCommand(() =>
        {
            IsBusy = true;
            OnFastSpringButtonClicked?.Invoke(Offer);
        });

        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(() => OnAlreadyHaveKeyButtonClicked?.Invoke());

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                if (!_isVisible)
                {
                    IsBusy = false;
                }
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        private string FormatPrice(double price)
        {
            return _offerCurrencyProvider.GetCurrency().ToCurrencySign() + price.ToString("0.##", _cultureInfo);
        }
    }
}
