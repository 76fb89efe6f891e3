/*
 * Exposes four shared Stripe checkout text sets for the super speed pack: one week, one month,
 * unlimited and sale, with no exit offer. Each nested class overrides the title, description and
 * footer of the base class, and all four return the same super speed features description. The
 * static instances are created once, at type initialization, and reused by every caller.
 */
namespace Monetization.Services.TextProviders.Stripe
{
	using Resources;

	public static class StripeCheckoutSuperSpeedPackTextProviders
	{
		public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();

		public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

		public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

		public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

		public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
		{
			public override string Title
			{
				get
				{
					return Monetization.StripeCheckoutSuperSpeedOneWeekTitle;
				}
			}

			public override string Description
			{
				get
				{
					return Monetization.StripeCheckoutSuperSpeedFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
					// This renewal label is the same resource the gold pack's one-week provider
					// uses.
					return Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
				}
			}
		}

		public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
		{
			public override string Title
			{
				get
				{
					return Monetization.StripeCheckoutSuperSpeedOneMonthTitle;
				}
			}

			public override string Description
			{
				get
				{
					return Monetization.StripeCheckoutSuperSpeedFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
					// The monthly renewal label is likewise shared with the gold pack's one-month
					// provider.
					return Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
				}
			}
		}

		public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
		{
			public override string Title
			{
				get
				{
					return Monetization.StripeCheckoutSuperSpeedUnlimitedTitle;
				}
			}

			public override string Description
			{
				get
				{
					return Monetization.StripeCheckoutSuperSpeedFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
					// The unlimited set has no renewal text, so its footer is an empty string.
					return string.Empty;
				}
			}
		}

		public class SaleTextProvider : StripeCheckoutTextProviderBase
		{
			public override string Title
			{
				get
				{
					return Monetization.StripeCheckoutSuperSpeedSaleTitle;
				}
			}

			public override string Description
			{
				get
				{
					return Monetization.StripeCheckoutSuperSpeedFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
					// The sale set also returns an empty footer.
					return string.Empty;
				}
			}
		}
	}
}
