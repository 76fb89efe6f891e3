/*
 * Holds the text and state for a single exit offer with two payment buttons and a key entry link.
 * All text is copied from the text provider once, in the constructor. A payment button sets IsBusy
 * and raises its event with the offer, leaving the payment itself to subscribers. IsBusy is
 * cleared again when the view is hidden through IsVisible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Commands;
using Monetization.Payments;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.Model;

namespace Monetization.ViewModels
{
  public class ExitOfferViewModel : ViewModelBase, ISingleOfferViewModel
  {
    public event Action<IOffer> OnPayPalButtonClicked;
    public event Action<IOffer> OnFastSpringButtonClicked;
    public event Action OnAlreadyHaveKeyButtonClicked;

    private bool _isVisible;
    private bool _isBusy;

    public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

    public ExitOfferViewModel(
      IOffer offer, 
      IExitOfferTextProvider exitOfferTextProvider)
    {
      Offer = offer;
      PayPalButtonText = exitOfferTextProvider.PayPalButtonText;
      FastspringButtonText = exitOfferTextProvider.FastspringButtonText;
      OfferHeader = exitOfferTextProvider.OfferHeader;
      OfferSubheaderPart1 = exitOfferTextProvider.OfferSubheaderPart1;
      OfferSubheaderPart2 = exitOfferTextProvider.OfferSubheaderPart2;
      OfferSubheaderPart3 = exitOfferTextProvider.OfferSubheaderPart3;
      OfferFeatures = exitOfferTextProvider.OfferFeatures;
      OfferFooterHeader = exitOfferTextProvider.OfferFooterHeader;
    }

    public bool IsVisible
    {
      get { return _isVisible; }
      set
      {
        _isVisible = value;
        // Hiding the offer also ends the busy state, so a payment started here does not leave the
        // view busy the next time it is shown.
        if (!_isVisible)
        {
          IsBusy = false;
        }
        OnPropertyChanged("IsVisible");
      }
    }
    
    public bool IsBusy
    {
      get { return _isBusy; }
      set
      {
        _isBusy = value;
        OnPropertyChanged("IsBusy");
      }
    }

    public ICommand PayPalCommand
    {
      // A new command object is built on each read instead of being cached.
      get { return new DelegateCommand(PayPalCommandExecute); }
    }
    
    public ICommand FastSpringCommand
    {
      get { return new DelegateCommand(FastSpringCommandExecute); }
    }

    public ICommand AlreadyHaveKeyCommand
    {
      get { return new DelegateCommand(AlreadyHaveKeyCommandExecute); }
    }

    public string OfferHeader { get; }

    public string OfferSubheaderPart1 { get; }

    public string OfferSubheaderPart2 { get; }

    public string OfferSubheaderPart3 { get; }

    public List<string> OfferFeatures { get; }

    public string OfferFooterHeader { get;  }

    public string PayPalButtonText { get;  }

    public string FastspringButtonText { get;  }

    public IOffer Offer { get; }

    private void PayPalCommandExecute()
    {
      // IsBusy is set before the event fires, so handlers already see the view as busy.
      IsBusy = true;

      OnPayPalButtonClicked?.Invoke(Offer);
    }
    
    private void FastSpringCommandExecute()
    {
      IsBusy = true;

      OnFastSpringButtonClicked?.Invoke(Offer);
    }

    private void AlreadyHaveKeyCommandExecute()
    {
      // Unlike the payment commands, this command does not set IsBusy.
      OnAlreadyHaveKeyButtonClicked?.Invoke();
    }
  }
}
