namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// The buyer of a card payment; ParamId is the payment session id.
    /// </summary>
    public class Customer
    {
        public CardInfo Card { get; set; }

        public string Country { get; set; }

        public string Email { get; set; }

        public string ParamId { get; set; }
    }
}
