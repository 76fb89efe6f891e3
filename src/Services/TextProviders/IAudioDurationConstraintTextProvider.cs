/*
 * Holds the audio duration limit notice texts, all of them settable. There is a header, a body in
 * three parts with a bold middle part, and a button label.
 */
namespace Monetization.Services.TextProviders
{
    public interface IAudioDurationConstraintTextProvider
    {
        string AudioDurationConstraintHeader { get; set; }

        string AudioDurationConstraintBodyText_1 { get; set; }

        string AudioDurationConstraintBodyText_2_bold { get; set; }

        string AudioDurationConstraintBodyText_3 { get; set; }

        string AudioDurationConstraintBodyButton { get; set; }
    }
}
