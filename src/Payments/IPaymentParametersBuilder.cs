namespace Monetization.Payments
{
    /// <summary>
    /// Extra named parameters the host adds to the payments that follow, until they are removed.
    /// </summary>
    public interface IPaymentParametersBuilder : IExtendablePaymentParametersBuilder
    {
        void RemoveAdditionalParameter(string name);

        bool IsExistsAdditionalParameter(string name);
    }
}
