/*
 * The typed key and the latest validation result drive everything this view shows. Setting
 * KeyValidationResult picks the message through UpdateText, raises change notices for the icon and
 * link flags, and re-evaluates both accept commands. The owner learns of each key write through
 * OnKeyPropertyChanged and is expected to write a new result back. The buttons raise events that
 * carry the current key. The constructor assigns a first result while the key is still empty, so
 * Text starts as the key instructions.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Common.Tools;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Key entry of the stand-alone already-have-key window. Like EnterKeyViewModel it shows the
    /// validation feedback of the typed key; it also reports each key change and has cancel and
    /// reactivate actions. Accept is enabled on the same rule as EnterKeyViewModel.CanAcceptKey.
    /// </summary>
    public class AlreadyHaveKeyViewModel : ViewModelBase, IAlreadyHaveKeyViewModel
    {
        /// <summary>
        /// Title is read from the provider on each get and the messages on each UpdateText, while
        /// EnterKeyOrEmail is copied once in the constructor.
        /// </summary>
        private readonly IAlreadyHaveKeyTextProvider _textProvider;

        /// <summary>
        /// Starts empty rather than null, so UpdateText and IsCrossVisible can test it before the
        /// first write.
        /// </summary>
        private string _key = string.Empty;
        private string _text;
        private bool _isEnterKeyFieldDisabled;
        private KeyValidationResult _keyValidationResult;

        /// <summary>
        /// Commands are created on first access; the KeyValidationResult setter uses null checks
        /// because the constructor's first assignment runs before any of them exist.
        /// </summary>
        private DelegateCommand _enterKeyCommand;
        private DelegateCommand _acceptCommand;
        private DelegateCommand _closeCommand;
        private DelegateCommand _reactivateKeyCommand;

        public AlreadyHaveKeyViewModel(IAlreadyHaveKeyTextProvider textProvider)
        {
            _textProvider = textProvider;
            EnterKeyOrEmail = textProvider.EnterKeyOrEmailText;
            KeyValidationResult = new KeyValidationResult(false, false, string.Empty, false, false, false);
        }

        public event Action<string> OnAcceptButtonClicked;

        public event Action<string> OnKeyPropertyChanged;

        public event Action<string> OnReactivateLinkClicked;

        public event Action OnCancel;

        public string Title => _textProvider.Title;

        public string EnterKeyOrEmail { get; }

        /// <summary>
        /// EnterKeyCommand and AcceptCommand raise the same event with the current key and are
        /// enabled on the same rule.
        /// </summary>
        public ICommand EnterKeyCommand
            => _enterKeyCommand ?? (_enterKeyCommand = new DelegateCommand(() => OnAcceptButtonClicked?.Invoke(Key), () => CanAcceptKey));

        public ICommand AcceptCommand
            => _acceptCommand ?? (_acceptCommand = new DelegateCommand(() => OnAcceptButtonClicked?.Invoke(Key), () => CanAcceptKey));

        public ICommand CloseCommand
            => _closeCommand ?? (_closeCommand = new DelegateCommand(() => OnCancel?.Invoke()));

        /// <summary>
        /// Has no can-execute check; whether the link is offered is up to
        /// IsReactivationLinkVisible.
        /// </summary>
        public ICommand ReactivateKeyCommand
            => _reactivateKeyCommand ?? (_reactivateKeyCommand = new DelegateCommand(() => OnReactivateLinkClicked?.Invoke(Key)));

        /// <summary>
        /// Spaces are stripped, as in EnterKeyViewModel; every write is reported to the owner.
        /// </summary>
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                // A null value throws here; only the space character is removed, so "AB CD 12"
                // becomes "ABCD12" but tabs stay.
                _key = value.Replace(" ", string.Empty);
                OnPropertyChanged(nameof(Key));
                // Raised on every write, even when the stripped key is unchanged, and it carries
                // the stripped key.
                OnKeyPropertyChanged?.Invoke(_key);
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public bool IsEnterKeyFieldDisabled
        {
            get
            {
                return _isEnterKeyFieldDisabled;
            }
            set
            {
                _isEnterKeyFieldDisabled = value;
                OnPropertyChanged(nameof(IsEnterKeyFieldDisabled));
            }
        }

        public KeyValidationResult KeyValidationResult
        {
            get
            {
                return _keyValidationResult;
            }
            set
            {
                _keyValidationResult = value;
                // Text depends on the key, but the Key setter does not call UpdateText, so the
                // message changes only when a new result arrives.
                UpdateText();

                OnPropertyChanged(nameof(KeyValidationResult));
                OnPropertyChanged(nameof(IsCheckmarkVisible));
                OnPropertyChanged(nameof(IsCrossVisible));
                OnPropertyChanged(nameof(IsReactivationLinkVisible));

                // Buttons bound to these commands re-query CanAcceptKey, so their enabled state
                // follows the new result.
                _acceptCommand?.RaiseCanExecuteChanged();
                _enterKeyCommand?.RaiseCanExecuteChanged();
            }
        }

        public bool IsCheckmarkVisible => CanAcceptKey;

        /// <summary>
        /// With an invalid result, an empty key shows no cross while "ABC" shows one; a mail, a
        /// blacklisted key or a key activated on another PC shows the cross even when the result is
        /// valid.
        /// </summary>
        public bool IsCrossVisible
            => ((!KeyValidationResult.IsKeyValid && !string.IsNullOrEmpty(Key)) || KeyValidationResult.IsMail || KeyValidationResult.IsKeyBlackListed)
               || KeyValidationResult.IsKeyActivatedOnOtherPc;

        /// <summary>
        /// An expired key gets no reactivation link, even when reactivation is allowed.
        /// </summary>
        public bool IsReactivationLinkVisible => KeyValidationResult.CanReactivate && !KeyValidationResult.IsKeyExpired;

        /// <summary>
        /// For example, a valid result that is also a mail stays unacceptable, so the checkmark and
        /// both accept buttons stay off.
        /// </summary>
        private bool CanAcceptKey => KeyValidationResult.IsKeyValid && !KeyValidationResult.IsMail && !KeyValidationResult.IsKeyBlackListed && !KeyValidationResult.IsKeyActivatedOnOtherPc;

        /// <summary>
        /// The order of EnterKeyViewModel.UpdateText, plus the notice for a key that the wizard
        /// found among the keys already activated on this PC.
        /// </summary>
        private void UpdateText()
        {
            // An empty key or a mail wins over every other flag, even an expired key.
            if (string.IsNullOrEmpty(Key) || KeyValidationResult.IsMail)
            {
                Text = _textProvider.KeyInstructionsText;
            }
            else if (KeyValidationResult.IsKeyExpired)
            {
                Text = _textProvider.KeyHasExpiredText;
            }
            else if (KeyValidationResult.IsKeyBlackListed)
            {
                Text = _textProvider.IllegalKeyText;
            }
            else if (KeyValidationResult.IsKeyActivatedOnOtherPc)
            {
                Text = _textProvider.HasAlreadyBeenActivatedText;
            }
            else if (KeyValidationResult.IsKeyActivatedOnThisPc)
            {
                Text = _textProvider.HasAlreadyInstalledOnCurrentPcText;
            }
            else
            {
                // Reached only when no special flag is set, so the valid flag alone chooses
                // between thanks and the retry instructions.
                Text = KeyValidationResult.IsKeyValid
                    ? _textProvider.ThankYouText
                    : _textProvider.UnsuccessfulCaseHandlingInstructionsText;
            }
        }
    }
}
