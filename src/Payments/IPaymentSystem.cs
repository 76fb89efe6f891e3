namespace Monetization.Payments
{
    /// <summary>
    /// Opens the checkout of one payment system for a payment; it grants nothing by itself.
    /// </summary>
    public interface IPaymentSystem
    {
        void Pay(IPaymentInfo paymentInfo);
    }
}
