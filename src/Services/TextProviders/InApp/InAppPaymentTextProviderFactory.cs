/*
 * Maps a pack type to the in-app payment text provider that supplies its title, creating a new
 * provider on every call.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using System;

	using Payments;

	public class InAppPaymentTextProviderFactory : IInAppPaymentTextProviderFactory
	{
		public IInAppPaymentTextProvider GetTextProvider(PackType packType)
		{
			switch (packType)
			{
				// UNKNOWN falls back to the king level provider. Any PackType value not listed
				// here reaches the default case and throws NotSupportedException.
				case PackType.KingLevelPack:
				case PackType.UNKNOWN:
					return new KingLevelInAppPaymentTextProvider();
				case PackType.SuperSpeedSale:
					return new SuperSalePackInAppPaymentTextProvider();
				// PremiumPack is served by the gold pack provider.
				case PackType.PremiumPack:
					return new GoldPackInAppPaymentTextProvider();
				case PackType.RemoveBrandingPack:
					return new RemoveBrandingInAppPaymentTextProvider();
				case PackType.SubtitlesPack:
					return new SubtitlePackInAppPaymentTextProvider();
				case PackType.SuperSpeedPack:
					return new SuperSpeedPackInAppPaymentTextProvider();
				case PackType.WebPack:
					return new WebPackInAppPaymentTextProvider();
				case PackType.Mp3Pack:
					return new Mp3PackInAppPaymentTextProvider();
				case PackType.MegaPack:
					return new MegaPackInAppPaymentTextProvider();
				default:
					throw new NotSupportedException();
			}
		}
	}
}
