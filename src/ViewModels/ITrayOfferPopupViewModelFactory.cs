/*
 * Creates a tray offer popup view model.
 */
namespace Monetization.ViewModels
{
    public interface ITrayOfferPopupViewModelFactory
    {
        ITrayOfferPopupViewModel CreateInstance();
    }
}
