/*
 * Describes the enter key screen's view model. Like the already-have-key view model, it holds the
 * key, the text, the validation result and the indicator flags. It adds visibility, a get free key
 * command and an AllowPressKey flag.
 */
using Common.Tools;
using System;
using System.Windows.Input;
using Common.ViewModels;

namespace Monetization.ViewModels
{
    public interface IEnterKeyViewModel : IViewModelWithVisibility
    {
        string Key { get; set; }
        string Text { get; set; }
        bool IsEnterKeyFieldDisabled { get; set; }
        KeyValidationResult KeyValidationResult { get; set; }
        bool IsCheckmarkVisible { get; }
        bool IsCrossVisible { get; }
        ICommand EnterKeyCommand { get; }
        ICommand ReactivateKeyCommand { get; }
        ICommand GetFreeKeyCommand { get; }
        bool AllowPressKey { get; set; }

        /// <summary>
        /// Only OnAcceptButtonClicked passes the key string. The other events are EventHandler
        /// events that carry no key.
        /// </summary>
        event Action<string> OnAcceptButtonClicked;
        event EventHandler OnEnterKeyButtonClicked;
        event EventHandler OnGetKeyLinkClicked;
        event EventHandler OnReactivateKeyClicked;
        event EventHandler OnGetFreeKeyClicked;
    }
}
