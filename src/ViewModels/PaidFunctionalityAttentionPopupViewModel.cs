/*
 * Backs an attention popup about a paid feature, with buttons to see the offer, continue or close.
 * The texts, the thumbnail and the startup location come straight from the injected values. Each
 * button sends its analytics event and closes the popup through the presenter. Showing the offer
 * runs the injected callback after the close, while continue and close raise their events first.
 * The commands are cached after first use.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Common.Models;
using Monetization.Services;

namespace Monetization.ViewModels
{
  public class PaidFunctionalityAttentionPopupViewModel : ViewModelBase, IPaidFunctionalityAttentionPopupViewModel
  {
    private readonly IPresenter _presenter;
    private readonly IPaidFunctionalityAttentionPopupAnalyticsSender _analyticsSender;
    private readonly Action _showOffer;

    private ICommand _showOfferCommand;
    private ICommand _continueCommand;
    private ICommand _closeCommand;
    
    public PaidFunctionalityAttentionPopupViewModel(
      IPresenter presenter,
      IPaidFunctionalityAttentionPopupTextProvider textProvider,
      IPaidFunctionalityAttentionPopupThumbnailProvider thumbnailProvider,
      IPaidFunctionalityAttentionPopupAnalyticsSender analyticsSender,
      PaidFunctionalityAttentionPopupStartupLocation startupLocation,
      Action showOffer)
    {
      _presenter = presenter;
      _analyticsSender = analyticsSender;
      _showOffer = showOffer;

      TextProvider = textProvider;
      ThumbnailProvider = thumbnailProvider;
      StartupLocation = startupLocation;

      // Each PopupShown raised by the presenter sends the show event, so showing the same
      // presenter twice reports it twice. The handler is never removed here.
      _presenter.PopupShown += (sender, args) => _analyticsSender.SendShowPopupEvent();
    }
    
    public IPaidFunctionalityAttentionPopupTextProvider TextProvider { get; }

    public IPaidFunctionalityAttentionPopupThumbnailProvider ThumbnailProvider { get; }

    public PaidFunctionalityAttentionPopupStartupLocation StartupLocation { get; }

    public event Action ContinueButtonClicked;
    public event Action CloseButtonClicked;

    public ICommand ShowOfferCommand
    {
      get 
        => _showOfferCommand ?? 
           (_showOfferCommand = new DelegateCommand(ExecuteShowOfferCommand));
    }

    public ICommand ContinueCommand
    {
      get 
        => _continueCommand ?? 
           (_continueCommand = new DelegateCommand(ExecuteContinueCommand));
    }

    public ICommand CloseCommand
    {
      get 
        => _closeCommand ?? 
           (_closeCommand = new DelegateCommand(ExecuteCloseCommand));
    }

    private void ExecuteShowOfferCommand()
    {
      _analyticsSender.SendRemoveBrandingClickEvent();
      // The popup is closed first, so it is already gone when the offer callback runs.
      _presenter.Close();
      _showOffer();
    }

    private void ExecuteContinueCommand()
    {
      // Subscribers hear the click before the analytics event is sent and before the popup closes.
      ContinueButtonClicked?.Invoke();
      _analyticsSender.SendContinueClickEvent();
      _presenter.Close();
    }

    private void ExecuteCloseCommand()
    {
      CloseButtonClicked?.Invoke();
      _analyticsSender.SendClosePopupEvent();
      _presenter.Close();
    }
  }
}
