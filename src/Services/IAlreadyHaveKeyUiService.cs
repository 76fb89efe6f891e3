/*
 * Drives the already-have-key dialog. It receives the texts and the result handler up front, then
 * shows or closes the dialog and passes validation results into it.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.Services.TextProviders;

namespace Monetization.Services
{
    public interface IAlreadyHaveKeyUiService
    {
        void InitializeViewModel(IAlreadyHaveKeyTextProvider textProvider, IAlreadyHaveKeyResultHandler resultHandler);
        void ShowEnterKey();
        void CloseEnterKey();
        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);
    }
}
