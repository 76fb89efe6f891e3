using System;
using System.Windows.Input;
using Common.Commands;

namespace Monetization.ViewModels
{
    /// <summary>
    /// A duration barrier: its texts, an accept button that leads to the offer and a close
    /// button. The audio and video barriers differ only in where their texts come from.
    /// </summary>
    public abstract class DurationConstraintPopupViewModel : ViewModelBase, IBarrierViewModel
    {
        protected DurationConstraintPopupViewModel(string header, string bodyText1, string bodyText2Bold, string bodyText3,
            string buttonText)
        {
            Header = header;
            BodyText1 = bodyText1;
            BodyText2Bold = bodyText2Bold;
            BodyText3 = bodyText3;
            ButtonText = buttonText;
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
