/*
 * Fills the duration barrier's header, three body texts and button text from the video text
 * provider; the accept and close commands come entirely from the base class.
 */
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The video duration barrier.
    /// </summary>
    public class VideoDurationConstraintPopupViewModel : DurationConstraintPopupViewModel
    {
        public VideoDurationConstraintPopupViewModel(IVideoDurationConstraintTextProvider textProvider)
            : base(textProvider.VideoDurationConstraintHeader, textProvider.VideoDurationConstraintBodyText1,
                textProvider.VideoDurationConstraintBodyText2Bold, textProvider.VideoDurationConstraintBodyText3,
                textProvider.VideoDurationConstraintBodyButton)
        {
        }
    }
}
