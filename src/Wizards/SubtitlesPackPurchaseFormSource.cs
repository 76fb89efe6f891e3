/*
 * Names the five subtitles purchase form sources given to the subtitles factory and the manager's
 * start method.
 */
namespace Monetization.Wizards
{
    public enum SubtitlesPackPurchaseFormSource
    {
        FromMenu,
        FromAds,
        FromEditor,
        FromConversion,
        FromMainWindow
    }
}
