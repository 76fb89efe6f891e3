/*
 * Describes the already-have-key dialog's view model. It holds the key, the text, the validation
 * result and read-only checkmark and cross flags. It also has enter, accept, close and reactivate
 * commands, and events that pass the key string out.
 */
using System;
using System.Windows.Input;
using Common.Tools;
using Common.ViewModels;

namespace Monetization.ViewModels
{
    public interface IAlreadyHaveKeyViewModel : IViewModelBase
    {
        string Key { get; set; }
        string Text { get; set; }
        bool IsEnterKeyFieldDisabled { get; set; }
        KeyValidationResult KeyValidationResult { get; set; }

        bool IsCheckmarkVisible { get; }
        bool IsCrossVisible { get; }

        ICommand EnterKeyCommand { get; }
        ICommand AcceptCommand { get; }
        ICommand CloseCommand { get; }
        ICommand ReactivateKeyCommand { get; }

        event Action<string> OnAcceptButtonClicked;
        event Action<string> OnKeyPropertyChanged;
        event Action<string> OnReactivateLinkClicked;
        /// <summary>
        /// OnCancel carries no key, unlike the other three events.
        /// </summary>
        event Action OnCancel;
    }
}
