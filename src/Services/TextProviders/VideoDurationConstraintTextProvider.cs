/*
 * Provides read-only texts for the video duration constraint dialog, fetched from resources on
 * every read. Unlike the audio counterpart, it has no setters and takes no snapshot at
 * construction, and its property names drop the underscores used by the resource keys.
 */
namespace Monetization.Services.TextProviders
{
	using Resources;

	public class VideoDurationConstraintTextProvider : IVideoDurationConstraintTextProvider
	{
		public string VideoDurationConstraintHeader
		{
			get
			{
				return Monetization.FVDPremiumPackVideoDurationConstraintHeader;
			}
		}

		public string VideoDurationConstraintBodyText1
		{
			get
			{
				return Monetization.FVDPremiumPackVideoDurationConstraintBodyText_1;
			}
		}

		public string VideoDurationConstraintBodyText2Bold
		{
			get
			{
				return Monetization.FVDPremiumPackVideoDurationConstraintBodyText_2_bold;
			}
		}

		public string VideoDurationConstraintBodyText3
		{
			get
			{
				return Monetization.FVDPremiumPackVideoDurationConstraintBodyText_3;
			}
		}

		public string VideoDurationConstraintBodyButton
		{
			get
			{
				return Monetization.FVDPremiumPackVideoDurationConstraintBodyButton;
			}
		}
	}
}
