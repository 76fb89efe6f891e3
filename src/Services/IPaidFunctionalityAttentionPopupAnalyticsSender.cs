/*
 * Reports the attention popup's analytics: shown, closed, and clicks on remove branding or
 * continue.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPaidFunctionalityAttentionPopupAnalyticsSender
    {
        void SendShowPopupEvent();

        void SendClosePopupEvent();

        void SendRemoveBrandingClickEvent();

        void SendContinueClickEvent();
    }
}
