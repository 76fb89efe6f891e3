/*
 * Supplies the video duration limit notice: a header, three body parts with the second one bold,
 * and a button. Unlike the audio texts, these are read-only.
 */
namespace Monetization.Services.TextProviders
{
    public interface IVideoDurationConstraintTextProvider
    {
        string VideoDurationConstraintHeader { get; }

        string VideoDurationConstraintBodyText1 { get; }

        string VideoDurationConstraintBodyText2Bold { get; }

        string VideoDurationConstraintBodyText3 { get; }

        string VideoDurationConstraintBodyButton { get; }
    }
}
