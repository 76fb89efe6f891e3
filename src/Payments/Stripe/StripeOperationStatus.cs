namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// Outcome of a card payment: success, a decline, or the card field the billing service
    /// rejected.
    /// </summary>
    public enum StripeOperationStatus
    {
        Success,
        Decline,
        CardNumberError,
        CardMonthError,
        CardYearError,
        CardCvcError
    }
}
