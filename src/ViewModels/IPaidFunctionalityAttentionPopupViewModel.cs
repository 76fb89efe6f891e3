/*
 * Describes the attention popup's view model: three commands, continue and close events, and the
 * text, thumbnail and startup location it is shown with.
 */
using Monetization.Services;
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public interface IPaidFunctionalityAttentionPopupViewModel
    {
        event Action ContinueButtonClicked;

        event Action CloseButtonClicked;

        /// <summary>
        /// ShowOfferCommand has no matching event here, unlike continue and close.
        /// </summary>
        ICommand ShowOfferCommand { get; }
        
        ICommand ContinueCommand { get; }

        ICommand CloseCommand { get; }

        IPaidFunctionalityAttentionPopupTextProvider TextProvider { get; }

        IPaidFunctionalityAttentionPopupThumbnailProvider ThumbnailProvider { get; }

        PaidFunctionalityAttentionPopupStartupLocation StartupLocation { get; }
    }
}
