using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Commands;
using Monetization.Payments;
using Monetization.Services.TextProviders.KingLevel;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The king level offer: one offer with its header, subheader and features, and two payment
    /// buttons. Like ExitOfferViewModel, a pay click marks it busy until it is hidden.
    /// </summary>
    public class KingLevelOfferViewModel : ViewModelBase, ISingleOfferViewModel
    {
        private bool _isVisible;
        private bool _isBusy;

        public KingLevelOfferViewModel(IOffer offer, IKingLevelFormTextProvider textProvider)
        {
            Offer = offer;
            PayPalButtonText = textProvider.PayPalButtonText;
            FastspringButtonText = textProvider.FastspringButtonText;
            KingPackHeader = textProvider.KingPackHeader;
            KingPackSubheaderPart1 = textProvider.KingPackSubheaderPart1;
            KingPackSubheaderPart2 = textProvider.KingPackSubheaderPart2;
            KingPackSubheaderPart3 = textProvider.KingPackSubheaderPart3;
            KingPackFeatures = textProvider.KingPackFeatures;
        }

        public event Action<IOffer> OnPayPalButtonClicked;

        public event Action<IOffer> OnFastSpringButtonClicked;

        public event Action OnAlreadyHaveKeyButtonClicked;

        public IOffer Offer { get; }

        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }

        public string KingPackHeader { get; }

        public string KingPackSubheaderPart1 { get; }

        public string KingPackSubheaderPart2 { get; }

        public string KingPackSubheaderPart3 { get; }

        public List<string> KingPackFeatures { get; }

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
    }
}
