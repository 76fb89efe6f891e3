using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The video duration barrier: its texts, an accept button that leads to the offer and a
    /// close button.
    /// </summary>
    public class VideoDurationConstraintPopupViewModel : ViewModelBase, IBarrierViewModel
    {
        public VideoDurationConstraintPopupViewModel(IVideoDurationConstraintTextProvider textProvider)
        {
            Header = textProvider.VideoDurationConstraintHeader;
            BodyText1 = textProvider.VideoDurationConstraintBodyText1;
            BodyText2Bold = textProvider.VideoDurationConstraintBodyText2Bold;
            BodyText3 = textProvider.VideoDurationConstraintBodyText3;
            ButtonText = textProvider.VideoDurationConstraintBodyButton;
            AcceptOfferCommand = new DelegateCommand(() => AcceptOfferPressed?.Invoke());
            CloseCommand = new DelegateCommand(() => ClosePressed?.Invoke());
        }

        public event Action AcceptOfferPressed;

        public event Action ClosePressed;

        public string Header { get; }

        public string BodyText1 { get; }

        public string BodyText2Bold { get; }

        public string BodyText3 { get; }

        public string ButtonText { get; }

        public ICommand AcceptOfferCommand { get; }

        public ICommand CloseCommand { get; }
    }
}
