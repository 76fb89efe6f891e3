namespace Monetization.Payments
{
    /// <summary>
    /// Adds a named parameter to the payments that follow.
    /// </summary>
    public interface IExtendablePaymentParametersBuilder
    {
        void SetAdditionalParameter(string name, string value);
    }
}
