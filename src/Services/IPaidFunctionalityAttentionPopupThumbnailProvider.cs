/*
 * Supplies the attention popup's thumbnail as a System.Drawing image.
 */
using System.Drawing;

namespace Monetization.Services
{
    public interface IPaidFunctionalityAttentionPopupThumbnailProvider
    {
        Image Thumbnail { get; }
    }
}
