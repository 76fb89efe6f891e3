/*
 * Holds the five texts of the audio duration constraint dialog, copied from resource strings once,
 * at construction. Each property has a public setter, so callers can overwrite any text afterwards
 * without affecting the resources or other instances.
 */
namespace Monetization.Services.TextProviders
{
	using Resources;

	public class AudioDurationConstraintTextProvider : IAudioDurationConstraintTextProvider
	{
		public string AudioDurationConstraintHeader
		{
			get; set;
		}

		public string AudioDurationConstraintBodyText_1
		{
			get; set;
		}

		public string AudioDurationConstraintBodyText_2_bold
		{
			get; set;
		}

		public string AudioDurationConstraintBodyText_3
		{
			get; set;
		}

		public string AudioDurationConstraintBodyButton
		{
			get; set;
		}

		public AudioDurationConstraintTextProvider()
		{
			AudioDurationConstraintHeader = Monetization.FACInfinitePackAudioDurationConstraintHeader;
			AudioDurationConstraintBodyText_1 = Monetization.FACInfinitePackAudioDurationConstraintBodyText_1;
			AudioDurationConstraintBodyText_2_bold = Monetization.FACInfinitePackAudioDurationConstraintBodyText_2_bold;
			AudioDurationConstraintBodyText_3 = Monetization.FACInfinitePackAudioDurationConstraintBodyText_3;
			AudioDurationConstraintBodyButton = Monetization.FACInfinitePackAudioDurationConstraintBodyButton;
		}
	}
}
