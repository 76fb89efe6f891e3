using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The audio duration barrier: its texts, an accept button that leads to the offer and a
    /// close button.
    /// </summary>
    public class AudioDurationConstraintPopupViewModel : ViewModelBase, IBarrierViewModel
    {
        public AudioDurationConstraintPopupViewModel(IAudioDurationConstraintTextProvider textProvider)
        {
            Header = textProvider.AudioDurationConstraintHeader;
            BodyText1 = textProvider.AudioDurationConstraintBodyText_1;
            BodyText2Bold = textProvider.AudioDurationConstraintBodyText_2_bold;
            BodyText3 = textProvider.AudioDurationConstraintBodyText_3;
            ButtonText = textProvider.AudioDurationConstraintBodyButton;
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
