/*
 * Builds the view models the exit-offer UI service asks for, passing each one the text providers
 * and settings given at construction. Each call returns a new instance, so a page can be recreated
 * later.
 */
namespace Monetization.Services.KingLevel
{
	using System.Collections.Generic;
	using System.Linq;

	using Payments;

	using TextProviders;
	using ViewModels;

	public class KingLevelExitOfferSaleViewModelsFactory : IExitOfferSaleViewModelsFactory
	{
		private readonly IKeyValidationTextProvider _keyValidationTextProvider;

		private readonly TextProviders.KingLevel.IKingLevelFormTextProvider _kingLevelFormTextProvider;

		private readonly IEnumerable<IOffer> _offers;

		private readonly bool _isReferralSystemEnabled;

		public KingLevelExitOfferSaleViewModelsFactory(
			IKeyValidationTextProvider keyValidationTextProvider,
			TextProviders.KingLevel.IKingLevelFormTextProvider kingLevelFormTextProvider,
			IEnumerable<IOffer> offers, bool isReferralSystemEnabled)
		{
			_keyValidationTextProvider = keyValidationTextProvider;
			_kingLevelFormTextProvider = kingLevelFormTextProvider;
			_offers = offers;
			_isReferralSystemEnabled = isReferralSystemEnabled;
		}

		/// <summary>
		/// The container header is the purchase header from the king level form text.
		/// </summary>
		public IKingLevelStateViewModel CreatePackContainerViewModel()
		{
			return new KingLevelStateViewModel(_kingLevelFormTextProvider.PurchaseHeader);
		}

		public IEnterKeyViewModel CreateEnterKeyViewModel()
		{
			// The referral flag is passed unchanged to every enter-key view model created.
			return new EnterKeyViewModel(_keyValidationTextProvider, _isReferralSystemEnabled);
		}

		public ISingleOfferViewModel CreateOfferViewModel()
		{
			// Only the first offer is used. First() throws InvalidOperationException when offers
			// is empty, and the enumerable is enumerated again on each call.
			return new KingLevelOfferViewModel(_offers.First(), _kingLevelFormTextProvider);
		}
	}
}
