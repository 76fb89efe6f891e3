/*
 * Drives a card checkout form that pays for one offer through Stripe. PayCommand clears old
 * highlights and checks for empty fields and a valid email. It then builds a customer from the
 * card data, the session id and the geo-IP country and awaits IStripePayments.Pay. State starts at
 * Enter, moves to Loading, then to Success or Fail. On success the view waits about three seconds
 * and closes the window. On failure it flags the field named by the result status and keeps the
 * decline text. ClosePopupCommand returns to Enter with the typed data kept.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Commands;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.Utils;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Monetization.Services.TextProviders.Stripe;

namespace Monetization.ViewModels
{
  public class StripeShoppingCartViewModel : ViewModelBase
  {
    private readonly INavigator _navigator;
    private readonly StripeLegalDocumentsOpener _legalDocumentsOpener;
    private readonly IStripePayments _stripePayments;
    private readonly IOffer _offer;
    private readonly string _paymentSessionId;
    private readonly GeoIpDataGetter _geoIpDataGetter;

    private ICommand _closeCommand;
    private ICommand _payCommand;
    private ICommand _closePopupCommand;
    private ICommand _inputFieldGotFocusCommand;
    private ICommand _termsOfUseClickCommand;

    private StripeShoppingCartState _state;
    private string _month;
    private string _cardNumber;
    private string _year;
    private string _cvc;
    private string _email;
    private string _stripeErrorMessage;
    private bool _isCardNumberValid;
    private bool _isMonthValid;
    private bool _isYearValid;
    private bool _isCvcValid;
    private bool _isEmailValid;

    public StripeShoppingCartViewModel(
      INavigator navigator,
      StripeLegalDocumentsOpener legalDocumentsOpener,
      IStripePayments stripePayments,
      IStripeCheckoutTextProvider stripeCheckoutTextProvider,
      IOffer offer,
      string paymentSessionId,
      GeoIpDataGetter geoIpDataGetter)
    {
      _navigator = navigator;
      _legalDocumentsOpener = legalDocumentsOpener;
      _stripePayments = stripePayments;
      _offer = offer;
      _paymentSessionId = paymentSessionId;
      _geoIpDataGetter = geoIpDataGetter;

      State = StripeShoppingCartState.Enter;
      TextProvider = stripeCheckoutTextProvider;
      // The price is the currency code followed by the amount with two decimals and a dot in any
      // culture, so 19.9 shows as the code then 19.90.
      Price = $"{offer.Currency.ToCurrencyCode()} {offer.Price.ToString("0.00", CultureInfo.InvariantCulture)}";
      if (offer is SubscriptionOffer subscriptionOffer)
      {
        var price = $"{subscriptionOffer.Currency.ToCurrencyCode()} {subscriptionOffer.RenewalPrice.ToString("0.00", CultureInfo.InvariantCulture)}";

        // For subscriptions, the footer template gets %price% from the renewal price and %date%
        // from the renewal date as a short date in the UI culture. A null footer leaves the text
        // null.
        SubscriptionRenewInformation = stripeCheckoutTextProvider.CheckoutFooter?.
            Replace("%price%", price).
            Replace("%date%", GetSubscriptionRenewDate(subscriptionOffer).ToString("d", CultureInfo.CurrentUICulture));
      }
      // Without this call the bool flags would start false, and every field would show as invalid
      // before the user types anything.
      RemoveInvalidFieldsHighlighting();
    }

    /// <summary>
    /// Adds one billing period to the current local time, so a weekly offer bought now renews in
    /// seven days. Any type not listed gives the current time.
    /// </summary>
    private DateTime GetSubscriptionRenewDate(SubscriptionOffer subscriptionOffer)
    {
      switch (subscriptionOffer.Type)
      {
        case OfferType.AnnualSubscription:
          return DateTime.Now.AddYears(1);
              
        case OfferType.MonthlySubscription:
          return DateTime.Now.AddMonths(1);

        case OfferType.HalfYearSubscription:
          return DateTime.Now.AddMonths(6);

        case OfferType.WeeklySubscription:
          return DateTime.Now.AddDays(7);
      }

      return DateTime.Now;
    }

    public ICommand CloseCommand
    {
      get { return _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand)); }
    }

    public ICommand ClosePopupCommand
    {
      get { return _closePopupCommand ?? (_closePopupCommand = new DelegateCommand(ClosePopupCommandExecute)); }
    }

    public ICommand PayCommand
    {
      get { return _payCommand ?? (_payCommand = new DelegateCommand(ExecutePayCommand)); }
    }

    public ICommand InputFieldGotFocusCommand
    {
      // Focusing any input clears all highlights, not only the highlight of the focused field.
      get { return _inputFieldGotFocusCommand ?? (_inputFieldGotFocusCommand = new DelegateCommand(RemoveInvalidFieldsHighlighting)); }
    }

    public ICommand TermsOfUseClickCommand 
      => _termsOfUseClickCommand ?? 
         (_termsOfUseClickCommand = new DelegateCommand(_legalDocumentsOpener.OpenTermsOfUse));

    public bool IsSubscriptionInfoVisible => _offer.Type.IsSubscription();

    public string PackImagePath
    {
      get
      {
        // Any pack other than Gold and SuperSpeed uses the default image.
        switch (_offer.Pack)
        {
          case PackType.Gold:
            return "../../Images/Offers/gold.png";

          case PackType.SuperSpeed:
            return "../../Images/Offers/superspeed.png";

          default:
            return "../../Images/Offers/default.png";
        }
      }
    }

    public string CardNumber
    {
      get { return _cardNumber; }
      set
      {
        _cardNumber = value;
        OnPropertyChanged("CardNumber");
      }
    }

    public string Month
    {
      get { return _month; }
      set
      {
        _month = value;
        OnPropertyChanged("Month");
      }
    }

    public string Year
    {
      get { return _year; }
      set
      {
        _year = value;
        OnPropertyChanged("Year");
      }
    }

    public string CVC
    {
      get { return _cvc; }
      set
      {
        _cvc = value;
        OnPropertyChanged("CVC");
      }
    }

    public string Email
    {
      get { return _email; }
      set
      {
        // The email is stored trimmed, so leading or trailing spaces never reach the validator or
        // the payment. A null value stays null.
        _email = value?.Trim();
        OnPropertyChanged("Email");
      }
    }

    public bool IsCardNumberValid
    {
      get { return _isCardNumberValid; }
      set
      {
        _isCardNumberValid = value; 
        OnPropertyChanged("IsCardNumberValid");
      }
    }

    public bool IsMonthValid
    {
      get { return _isMonthValid; }
      set
      {
        _isMonthValid = value;
        OnPropertyChanged("IsMonthValid");
      }
    }

    public bool IsYearValid
    {
      get { return _isYearValid; }
      set
      {
        _isYearValid = value;
        OnPropertyChanged("IsYearValid");
      }
    }

    public bool IsCvcValid
    {
      get { return _isCvcValid; }
      set
      {
        _isCvcValid = value;
        OnPropertyChanged("IsCvcValid");
      }
    }

    public bool IsEmailValid
    {
      get { return _isEmailValid; }
      set
      {
        _isEmailValid = value;
        OnPropertyChanged("IsEmailValid");
      }
    }

    public string Price { get; }

    public string SubscriptionRenewInformation { get; }

    public IStripeCheckoutTextProvider TextProvider { get; }

    public string StripeErrorMessage
    {
      get { return _stripeErrorMessage; }
      set
      {
        // An equal value is ignored and raises no change notification; State works the same way.
        if (_stripeErrorMessage == value)
        {
          return;
        }

        _stripeErrorMessage = value;
        OnPropertyChanged("StripeErrorMessage");
      }
    }

    public StripeShoppingCartState State
    {
      get { return _state; }
      set
      {
        if (_state == value)
        {
          return;
        }

        _state = value;
        OnPropertyChanged("State");
      }
    }
    private void ExecuteCloseCommand()
    {
      _navigator.CloseByInstance(this);
    }

    private void ClosePopupCommandExecute()
    {
      // Goes back from the result popup to the entry form, and the typed card data stays as it
      // was.
      State = StripeShoppingCartState.Enter;
    }

    private async void ExecutePayCommand()
    {
      // Highlights from the last try are cleared first, so only the problems of this attempt are
      // shown.
      RemoveInvalidFieldsHighlighting();
      if (!CardPreCheckPassed())
      {
        return;
      }

      // Loading is set only after the local checks pass, so an empty field never starts a request.
      State = StripeShoppingCartState.Loading;

      var card = new CardInfo
      {
        CVC = CVC,
        Month = Month,
        Year = Year,
        Number = CardNumber
      };

      var customer = new Customer
      {
        Card = card,
        Country = _geoIpDataGetter.CurrentCountry,
        Email = Email,
        ParamId = _paymentSessionId
      };

      var result = await _stripePayments.Pay(_offer, customer);
      if (result.Status == StripeOperationStatus.Success)
      {
        State = StripeShoppingCartState.Success;
        // Waits three seconds on a pool thread, so the success state stays visible without
        // blocking the UI, and then closes the window.
        await Task.Factory.StartNew(() => System.Threading.Thread.Sleep(3000));
        ExecuteCloseCommand();
      }
      else
      {
        State = StripeShoppingCartState.Fail;
        HighlightInvalidFields(result.Status);
        // Only a decline carries text from the result. Any other failure sets the message to null,
        // which clears the text from a previous try.
        StripeErrorMessage = result.Status == StripeOperationStatus.Decline ? result.Diagnostics : null;
      }
    }

    /// <summary>
    /// Each check runs even after an earlier one fails, so every empty field is flagged at once.
    /// The chained assignment sets both the field flag and the result to false. Card fields are
    /// checked only for emptiness; format errors come back later as payment statuses, which
    /// HighlightInvalidFields maps to fields.
    /// </summary>
    private bool CardPreCheckPassed()
    {
      var passed = true;

      if (string.IsNullOrEmpty(CardNumber))
      {
        passed = IsCardNumberValid =false;
      }
      if (string.IsNullOrEmpty(Month))
      {
        passed = IsMonthValid = false;
      }
      if (string.IsNullOrEmpty(Year))
      {
        passed =IsYearValid= false;
      }
      if (string.IsNullOrEmpty(CVC))
      {
        passed = IsCvcValid = false;
      }

      if (!EmailValidator.IsEmailValid(Email))
        passed = IsEmailValid = false;

      return passed;
    }

    /// <summary>
    /// Maps a failed status to one field. Statuses not listed, such as a decline, leave every field
    /// unflagged, and no status marks the email.
    /// </summary>
    private void HighlightInvalidFields(StripeOperationStatus resultStatus)
    {
      switch (resultStatus)
      {
        case StripeOperationStatus.CardNumberError:
          IsCardNumberValid = false;
          break;

        case StripeOperationStatus.CardMonthError:
          IsMonthValid = false;
          break;

        case StripeOperationStatus.CardYearError:
          IsYearValid = false;
          break;

        case StripeOperationStatus.CardCvcError:
          IsCvcValid = false;
          break;
      }
    }

    private void RemoveInvalidFieldsHighlighting()
    {
      IsCardNumberValid = true;
      IsMonthValid = true;
      IsYearValid = true;
      IsCvcValid = true;
      IsEmailValid = true;
    }
  }
}
