using System;
using Common.Tools;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    /// <summary>
    /// The contextual commerce store of the current environment: the live store in production,
    /// the test store otherwise.
    /// </summary>
    public class DirectContextualCommerceUriProvider : IUriProvider
    {
        private const string ProductionStoreUri = "https://store.videotools.example/";
        private const string TestStoreUri = "https://test-store.videotools.example/";

        private readonly IEnvironmentProvider _environmentProvider;

        public DirectContextualCommerceUriProvider(IEnvironmentProvider environmentProvider)
        {
            _environmentProvider = environmentProvider;
        }

        public Uri GetUri()
        {
            return new Uri(_environmentProvider.GetEnvironment() == ApplicationEnvironment.Production
                ? ProductionStoreUri
                : TestStoreUri);
        }
    }
}
