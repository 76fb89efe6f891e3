namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// The card as typed in the checkout form.
    /// </summary>
    public class CardInfo
    {
        public string Number { get; set; }

        public string Month { get; set; }

        public string Year { get; set; }

        public string CVC { get; set; }
    }
}
