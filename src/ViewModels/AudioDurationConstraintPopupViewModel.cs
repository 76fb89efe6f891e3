/*
 * Builds the duration barrier from the audio texts, read once when the popup is created.
 */
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The audio duration barrier.
    /// </summary>
    public class AudioDurationConstraintPopupViewModel : DurationConstraintPopupViewModel
    {
        /// <summary>
        /// Passes the header, the three body parts and the button text, in that order, to the base
        /// popup.
        /// </summary>
        public AudioDurationConstraintPopupViewModel(IAudioDurationConstraintTextProvider textProvider)
            : base(textProvider.AudioDurationConstraintHeader, textProvider.AudioDurationConstraintBodyText_1,
                textProvider.AudioDurationConstraintBodyText_2_bold, textProvider.AudioDurationConstraintBodyText_3,
                textProvider.AudioDurationConstraintBodyButton)
        {
        }
    }
}
