/*
 * Exposes five shared Stripe checkout text sets for the gold pack, one per plan or offer kind.
 * Each is a nested subclass of the base class that supplies only the title, description and
 * footer. The static instances are created once, at type initialization, and reused by every
 * caller. The one-week and one-month sets show a renewal footer, while unlimited, sale and exit
 * return an empty footer. Every set except exit shares the same gold pack features description.
 */
namespace Monetization.Services.TextProviders.Stripe
{
	using Resources;

	public static class StripeCheckoutGoldPackTextProviders
	{
		public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();

		public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();

		public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

		public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

		/// <summary>
		/// Only the gold pack family has an exit entry, and it alone uses the exit-offer features
		/// text.
		/// </summary>
		public static IStripeCheckoutTextProvider Exit { get; } = new ExitTextProvider();

		public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
		{
			public override string Title
			{
				get
				{
					return Monetization.StripeCheckoutGoldPackOneWeekTitle;
				}
			}

			public override string Description
			{
				get
				{
					return Monetization.StripeCheckoutGoldPackFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
					// The week and month renewal labels are the same resources that the super
					// speed pack's matching providers use.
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
					return Monetization.StripeCheckoutGoldPackOneMonthTitle;
				}
			}

			public override string Description
			{
				get
				{
					return Monetization.StripeCheckoutGoldPackFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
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
					return Monetization.StripeCheckoutGoldPackUnlimitedTitle;
				}
			}

			public override string Description
			{
				get
				{
					return Monetization.StripeCheckoutGoldPackFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
					// Unlimited returns an empty footer rather than a renewal label; sale and exit
					// do the same.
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
					return Monetization.StripeCheckoutGoldPackSaleTitle;
				}
			}

			public override string Description
			{
				get
				{
					return Monetization.StripeCheckoutGoldPackFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
					return string.Empty;
				}
			}
		}

		public class ExitTextProvider : StripeCheckoutTextProviderBase
		{
			public override string Title
			{
				get
				{
					return Monetization.StripeCheckoutGoldPackExitOfferTitle;
				}
			}

			public override string Description
			{
				get
				{
					// The only gold provider whose description differs from the shared features
					// text.
					return Monetization.StripeCheckoutGoldPackExitOfferFeatures;
				}
			}

			public override string CheckoutFooter
			{
				get
				{
					return string.Empty;
				}
			}
		}
	}
}
