namespace Monetization.Services.KingLevel
{
	using System.Collections.Generic;
	using System.Linq;

	using Payments;

	using TextProviders;
	using TextProviders.KingLevel;
	using ViewModels;

	/// <summary>
	/// Builds the view models of the exit-offer screens: like
	/// KingLevelExitOfferSaleViewModelsFactory, but the offer view is an ExitOfferViewModel and the
	/// key entry has no referral link.
	/// </summary>
	public class ExitOfferViewModelsFactory : IExitOfferSaleViewModelsFactory
	{
		private readonly IKeyValidationTextProvider _keyValidationTextProvider;

		private readonly IExitOfferTextProvider _exitOfferTextProvider;

		private readonly IEnumerable<IOffer> _offers;

		public ExitOfferViewModelsFactory(
			IKeyValidationTextProvider keyValidationTextProvider,
			IExitOfferTextProvider exitOfferTextProvider,
			IEnumerable<IOffer> offers)
		{
			_keyValidationTextProvider = keyValidationTextProvider;
			_exitOfferTextProvider = exitOfferTextProvider;
			_offers = offers;
		}

		public IKingLevelStateViewModel CreatePackContainerViewModel()
		{
			return new KingLevelStateViewModel(_exitOfferTextProvider.PurchaseHeader);
		}

		/// <summary>
		/// A new instance on each call, as ShowEnterKeyInstalled expects.
		/// </summary>
		public IEnterKeyViewModel CreateEnterKeyViewModel()
		{
			return new EnterKeyViewModel(_keyValidationTextProvider);
		}

		/// <summary>
		/// Only the first offer is shown; an empty list throws.
		/// </summary>
		public ISingleOfferViewModel CreateOfferViewModel()
		{
			return new ExitOfferViewModel(_offers.First(), _exitOfferTextProvider);
		}
	}
}
