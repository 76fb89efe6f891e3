/*
 * Drives a key-entry panel. The user types into Key, and an outside caller assigns a
 * KeyValidationResult. That setter recomputes the status text, the free-key flag and the
 * availability of the accept and enter commands, then raises change notifications for every flag
 * derived from the result. The commands only raise events: owners subscribe and decide what
 * happens, and the accept event receives the current Key. Typing into Key alone does not refresh
 * Text; only a new validation result does.
 */
namespace Monetization.ViewModels
{
    using System;
    using System.Windows.Input;
    using Common.Commands;
    using Common.Tools;
    using Monetization.Services.TextProviders;

    public class EnterKeyViewModel : ViewModelBase, IEnterKeyViewModel
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;

        private bool _isVisible;
        private string _key;
        private string _text;
        private KeyValidationResult _keyValidationResult;
        /// <summary>
        /// Only the two-argument constructor sets this, so an instance built with the
        /// single-argument constructor never shows the free-key link.
        /// </summary>
        private readonly bool _isReferralSystemEnabled;

        private DelegateCommand _enterKeyCommand;
        private DelegateCommand _getKeyCommand;
        private DelegateCommand _acceptCommand;
        private DelegateCommand _reactivateKeyCommand;
        private DelegateCommand _getFreeKeyCommand;

        /// <summary>
        /// Chains to the single-argument constructor first, so the provider, the initial result and
        /// the initial text are in place before the referral flag is stored.
        /// </summary>
        public EnterKeyViewModel(IKeyValidationTextProvider keyValidationTextProvider, bool isReferralSystemEnabled)
            : this(keyValidationTextProvider)
        {
            _isReferralSystemEnabled = isReferralSystemEnabled;
        }

        public bool AllowPressKey { get; set; } = true;

        public EnterKeyViewModel(IKeyValidationTextProvider keyValidationTextProvider)
        {
            _keyValidationTextProvider = keyValidationTextProvider;

            // Assigned through the property rather than the field, so the setter runs and Text and
            // the derived flags start from a defined all-false state.
            KeyValidationResult = new KeyValidationResult(false, false, string.Empty, false, false, false);

            EnterKeyOrEmail = keyValidationTextProvider.EnterKeyOrEmailText;
            UpdateText();
        }

        /// <summary>
        /// Each command is created on first read and cached. The KeyValidationResult setter
        /// refreshes the cached instances, and the null-conditional call there skips any command no
        /// view has read yet.
        /// </summary>
        public ICommand EnterKeyCommand
            => _enterKeyCommand ?? (_enterKeyCommand = new DelegateCommand(EnterKeyCommandExecute, () => CanAcceptKey));

        public ICommand GetKeyCommand
            => _getKeyCommand ?? (_getKeyCommand = new DelegateCommand(GetKeyCommandExecute));

        /// <summary>
        /// Passes the Key as stored, with spaces already stripped by the Key setter.
        /// </summary>
        public ICommand AcceptCommand
            => _acceptCommand ?? (_acceptCommand = new DelegateCommand(() => OnAcceptButtonClicked?.Invoke(Key), () => CanAcceptKey));

        public ICommand ReactivateKeyCommand
            => _reactivateKeyCommand ?? (_reactivateKeyCommand = new DelegateCommand(ReactivateKeyCommandExecute));

        public ICommand GetFreeKeyCommand
            => _getFreeKeyCommand ?? (_getFreeKeyCommand = new DelegateCommand(GetFreeKeyCommandExecute));

        public event Action<string> OnAcceptButtonClicked;

        public event EventHandler OnEnterKeyButtonClicked;

        public event EventHandler OnGetKeyLinkClicked;

        public event EventHandler OnReactivateKeyClicked;

        public event EventHandler OnGetFreeKeyClicked;

        public string EnterKeyOrEmail { get; }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                // While the panel is hidden, input is dropped without storing or notifying.
                if (!_isVisible) return;
                // Only the space character is removed, so "AB CD 12" is stored as "ABCD12" while
                // tabs or other whitespace are kept.
                _key = value.Replace(" ", string.Empty);
                OnPropertyChanged(nameof(Key));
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

        public KeyValidationResult KeyValidationResult
        {
            get
            {
                return _keyValidationResult;
            }
            set
            {
                // Stored first so that UpdateText, UpdateGetFreeKeyVisibility and every computed
                // property read the new result.
                _keyValidationResult = value;
                UpdateText();
                UpdateGetFreeKeyVisibility();

                OnPropertyChanged(nameof(IsCrossVisible));
                OnPropertyChanged(nameof(IsCheckmarkVisible));
                OnPropertyChanged(nameof(KeyValidationResult));
                OnPropertyChanged(nameof(IsGetKeyLinkVisible));
                OnPropertyChanged(nameof(IsReactivationLinkLinkVisible));

                // Makes bound buttons query CanAcceptKey again for the new result.
                _acceptCommand?.RaiseCanExecuteChanged();
                _enterKeyCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Shown when the key is invalid or already used on another PC, unless it is blacklisted
        /// and not expired. For example, an invalid, blacklisted, expired key shows the link, but
        /// an invalid, blacklisted, unexpired one does not.
        /// </summary>
        public bool IsGetKeyLinkVisible => (!KeyValidationResult.IsKeyValid || KeyValidationResult.IsKeyActivatedOnOtherPc) && (!KeyValidationResult.IsKeyBlackListed || KeyValidationResult.IsKeyExpired);

        public bool IsReactivationLinkLinkVisible => KeyValidationResult.CanReactivate && !KeyValidationResult.IsKeyExpired;

        private bool _isEnterKeyFieldDisabled = false;

        public bool IsEnterKeyFieldDisabled
        {
            get { return _isEnterKeyFieldDisabled; }
            set
            {
                _isEnterKeyFieldDisabled = value;
                OnPropertyChanged(nameof(IsEnterKeyFieldDisabled));
            }
        }

        /// <summary>
        /// Accepting requires all four conditions: a valid key, not an email, not blacklisted and
        /// not activated elsewhere.
        /// </summary>
        public bool CanAcceptKey => KeyValidationResult.IsKeyValid && !KeyValidationResult.IsMail && !KeyValidationResult.IsKeyBlackListed && !KeyValidationResult.IsKeyActivatedOnOtherPc;

        public bool IsCheckmarkVisible => CanAcceptKey;

        public bool IsCrossVisible
        {
            get
            {
                // For a valid or empty key that is neither an email nor blacklisted, the cross
                // appears only when the key is activated on another PC. Every other case shows it.
                // For example, an empty Key with the initial all-false result shows no cross,
                // while any IsMail result shows one.
                if ((KeyValidationResult.IsKeyValid || string.IsNullOrEmpty(Key)) && !KeyValidationResult.IsMail && !KeyValidationResult.IsKeyBlackListed)
                    return KeyValidationResult.IsKeyActivatedOnOtherPc;

                return true;
            }
        }

        private bool _getFreeKeyVisibility = false;

        public bool GetFreeKeyVisibility
        {
            get
            {
                return _getFreeKeyVisibility;
            }
            set
            {
                // Skips the notification when the value is unchanged.
                if (_getFreeKeyVisibility == value)
                {
                    return;
                }
                _getFreeKeyVisibility = value;
                OnPropertyChanged(nameof(GetFreeKeyVisibility));
            }
        }

        private void EnterKeyCommandExecute()
        {
            OnEnterKeyButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        private void GetKeyCommandExecute()
        {
            OnGetKeyLinkClicked?.Invoke(this, EventArgs.Empty);
        }

        private void ReactivateKeyCommandExecute()
        {
            OnReactivateKeyClicked?.Invoke(this, EventArgs.Empty);
        }

        private void GetFreeKeyCommandExecute()
        {
            OnGetFreeKeyClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The checks run in priority order, so the first matching case wins. An empty Key or an
        /// email shows the instructions, and an expired key that is also blacklisted shows the
        /// expired text rather than the illegal-key text.
        /// </summary>
        private void UpdateText()
        {
            if (string.IsNullOrEmpty(Key))
            {
                Text = _keyValidationTextProvider.KeyInstructionsText;
            }
            else if (KeyValidationResult.IsMail)
            {
                Text = _keyValidationTextProvider.KeyInstructionsText;
            }
            else if (KeyValidationResult.IsKeyExpired)
            {
                Text = _keyValidationTextProvider.KeyHasExpiredText;
            }
            else if (KeyValidationResult.IsKeyBlackListed)
            {
                Text = _keyValidationTextProvider.IllegalKeyText;
            }
            else if (KeyValidationResult.IsKeyActivatedOnOtherPc)
            {
                Text = _keyValidationTextProvider.HasAlreadyBeenActivatedText;
            }
            else
            {
                Text = KeyValidationResult.IsKeyValid
                    ? _keyValidationTextProvider.ThankYouText
                    : _keyValidationTextProvider.UnsuccessfulCaseHandlingInstructionsText;
            }
        }

        private void UpdateGetFreeKeyVisibility()
        {
            // Offers a free key only for a blacklisted key that has not expired, and only when the
            // referral system was enabled at construction.
            GetFreeKeyVisibility = KeyValidationResult.IsKeyBlackListed && !KeyValidationResult.IsKeyExpired && _isReferralSystemEnabled;
        }
    }
}
