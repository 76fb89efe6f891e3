/*
 * Backs a notice that a media format is blocked and offers to unlock it. The constructor fixes all
 * display text once, so the text does not change if PurchaseFormSource is set later. The two
 * commands are created on first read and cached. They only raise AcceptOfferPressed or
 * ClosePressed, and the subscribers decide what happens next.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Common.ViewModels;
using Monetization.Resources;
using Monetization.Wizards;

namespace Monetization.ViewModels
{
  public static class BlockedFormatExtension
  {
    /// <summary>
    /// Maps the purchase source to the format name shown to the user. FromAvi gives "AVI", FromDvd
    /// gives "DVD", and every other value falls through to "MP4".
    /// </summary>
    public static string BlockedFormatToString(this PopularFormatsPurchaseFormSource format)
    {
      switch (format)
      {
        case PopularFormatsPurchaseFormSource.FromAvi:
          return "AVI";
        case PopularFormatsPurchaseFormSource.FromDvd:
          return "DVD";
      }
      return "MP4";
    }
  }
  public class BlockFormatNotificationViewModel : Common.ViewModels.ViewModelBase, IBarrierViewModel
  {
    private DelegateCommand _popupClosedCommand;
    private DelegateCommand _unblockPopularFormatsCommand;

    public event Action AcceptOfferPressed;
    public event Action ClosePressed;

    public BlockFormatNotificationViewModel(PopularFormatsPurchaseFormSource purchaseFormSource)
    {
      PurchaseFormSource = purchaseFormSource;
      BlockedFormatWindowTitleText = Resources.Monetization.BlockedFormatWindowTitleText;
      // The format name fills the resource template's placeholder, so a FromDvd source puts "DVD"
      // into the text.
      BlockedFormatText = string.Format(Resources.Monetization.BlockedFormatText, PurchaseFormSource.BlockedFormatToString());
      GetGoldButtonText = Resources.Monetization.GetMp3ButtonText;
    }

    public ICommand PopupClosedCommand
    {
      get
      {
        return _popupClosedCommand ??
               (_popupClosedCommand = new DelegateCommand(ExecutePopupClosedCommand));
      }
    }

    public ICommand UnblockPopularFormatsCommand
    {
      get
      {
        return _unblockPopularFormatsCommand ??
               (_unblockPopularFormatsCommand = new DelegateCommand(ExecuteUnblockPopularFormatsCommand));
      }
    }

    private void ExecuteUnblockPopularFormatsCommand()
    {
      AcceptOfferPressed?.Invoke();
    }

    private void ExecutePopupClosedCommand()
    {
      ClosePressed?.Invoke();
    }

    public string BlockedFormatWindowTitleText { get; }
    public string BlockedFormatText { get; }
    public PopularFormatsPurchaseFormSource PurchaseFormSource { get; set; }
    public string GetGoldButtonText { get; }
  }
}
