/*
 * Shows the gift popup's header, body and button texts, read once from the text provider at
 * construction, and turns the continue command into the ContinuePressed event.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The unlimited-downloads gift popup: its texts and a continue button.
    /// </summary>
    public class UnlimitedDownloadsGiftPopupViewModel : ViewModelBase, IGiftViewModel
    {
        public UnlimitedDownloadsGiftPopupViewModel(IGiftTextProvider textProvider)
        {
            HeaderText = textProvider.GiftHeaderText;
            BodyText = textProvider.GiftBodyText;
            ButtonText = textProvider.GiftButtonText;
            // With no subscriber, executing the command does nothing.
            ContinueCommand = new DelegateCommand(() => ContinuePressed?.Invoke());
        }

        public event Action ContinuePressed;

        public string HeaderText { get; }

        public string BodyText { get; }

        public string ButtonText { get; }

        public ICommand ContinueCommand { get; }
    }
}
