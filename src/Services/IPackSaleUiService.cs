/*
 * Drives the pack sale screens. The offer and enter key handlers are passed once in
 * InitializeViewModels, and the Show and Close methods then move between screens.
 */
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPackSaleUiService
    {
        void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler);

        /// <summary>
        /// The barrier and gift screens get their view model and handler on each call. The matching
        /// Close methods take that same view model back.
        /// </summary>
        void ShowBarrier(IBarrierViewModel barierViewModel, IBarrierHandler handler);

        void ShowGift(IGiftViewModel giftViewModel, IGiftHandler handler);

        void ShowOffer();

        void ShowDiscountOffer();

        void ShowEnterKey();

        void ShowEnterKeyInstalled(string key);

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void CloseBarrier(IBarrierViewModel barrierViewModel);

        void CloseGift(IGiftViewModel giftViewModel);

        void ShowSuccessDialog();

        void CloseEnterKey();

        void ExecuteInDisabledKeyEnterContext(System.Action action);
    }
}
