/*
 * Fixed-value implementations of the pricing, currency, environment, analytics and executor
 * interfaces, used to build offers and services without host configuration. The assembly attribute
 * runs the tests in this assembly one at a time.
 */
using System;
using System.Collections.Generic;
using Analytics;
using Common.Tools;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Xunit;

// Split tests and feature toggles are process-wide: tests that switch them must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Monetization.Tests
{
    /// <summary>
    /// Prices a host would configure: one object serves the subscription, crossed-out, discount
    /// and single prices, as the wizard factories expect.
    /// </summary>
    public class TestPrices : ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider, IDiscountPriceProvider,
        IUnlimitedPriceProvider, IPackTwoPricesProvider
    {
        /// <summary>
        /// The short period costs 0.95 first and then 4.95; the long period costs 1.95 first and
        /// then 9.95, over a length of 1 in unit "M".
        /// </summary>
        public double GetShortPeriodPrice() => 4.95;
        public double GetInitialShortPeriodPrice() => 0.95;
        public double GetLongPeriodPrice() => 9.95;
        public double GetInitialLongPeriodPrice() => 1.95;
        public double GetUnlimitedPeriodPrice() => 39.95;
        public int GetLongPeriodLength() => 1;
        public string GetLongPeriodUnit() => "M";
        public double GetCrossedOutShortPeriodPrice() => 9.95;
        public double GetCrossedOutLongPeriodPrice() => 19.95;
        public double GetCrossedOutUnlimitedPeriodPrice() => 79.95;
        public double GetDiscountPrice() => 19.95;
        /// <summary>
        /// The pair 19.95 and 50 also appears in UiServiceTests, which builds its discount offer by
        /// hand from the same numbers.
        /// </summary>
        public int GetDiscount() => 50;
        public double GetUnlimitedPrice() => 29.95;
        public double GetOneYearPrice() => 14.95;
    }

    public class FixedCurrency : IOfferCurrencyProvider
    {
        private readonly Currency _currency;

        /// <summary>
        /// USD is the default, and the cart tests rely on it for their "USD 0.95" price text.
        /// </summary>
        public FixedCurrency(Currency currency = Currency.Usd)
        {
            _currency = currency;
        }

        public Currency GetCurrency() => _currency;
    }

    public class FixedEnvironment : IEnvironmentProvider
    {
        /// <summary>
        /// Settable so a test can switch environments; it starts at Production.
        /// </summary>
        public ApplicationEnvironment Environment { get; set; } = ApplicationEnvironment.Production;

        public ApplicationEnvironment GetEnvironment() => Environment;
    }

    public class RecordingAnalytics : IAnalytics
    {
        /// <summary>
        /// Stores events in the order HandleEvent receives them.
        /// </summary>
        public List<IEvent> Events { get; } = new List<IEvent>();

        public void HandleEvent(IEvent analyticsEvent) => Events.Add(analyticsEvent);
    }

    public class SyncExecutor : IExecutor
    {
        /// <summary>
        /// Runs the action inline on the caller's thread, so any work handed to this executor has
        /// finished when Execute returns.
        /// </summary>
        public void Execute(Action action) => action();
    }
}
