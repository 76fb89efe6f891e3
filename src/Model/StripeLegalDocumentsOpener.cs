/*
 * Opens the fixed terms-of-use web page through the injected URL opener, building a new Uri on
 * each call.
 */
using System;
using Common.Tools.Web;

namespace Monetization.Model
{
    public class StripeLegalDocumentsOpener
    {
        private const string TermsOfUseUrl = "https://www.videotools.example/terms_of_use/";

        private readonly IUrlOpener _urlOpener;

        public StripeLegalDocumentsOpener(IUrlOpener urlOpener)
        {
            _urlOpener = urlOpener;
        }

        public void OpenTermsOfUse()
        {
            _urlOpener.OpenUrl(new Uri(TermsOfUseUrl));
        }
    }
}
