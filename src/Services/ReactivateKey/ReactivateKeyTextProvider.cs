/*
 * Serves the reactivation dialog and button texts straight from DravotoCommon resources, reading
 * them on every property access instead of caching.
 */
using Common;

namespace Monetization.Services.ReactivateKey
{
    public class ReactivateKeyTextProvider : IReactivateKeyTextProvider
    {
        public string ReactivationButtonText
        {
            get { return DravotoCommon.ReactivateButton; }
        }

        public string ReactivationSuccessTitleText
        {
            get { return DravotoCommon.ReactivateSuccessTitle; }
        }

        public string ReactivationSuccessText
        {
            get { return DravotoCommon.ReactivateSuccessText; }
        }

        public string ReactivationFailedTitleText
        {
            get { return DravotoCommon.ReactivateFailedTitle; }
        }

        /// <summary>
        /// ReactivateKeyService uses this as a format string and puts the next activation date in
        /// its {0}.
        /// </summary>
        public string ReactivationFailedText
        {
            get { return DravotoCommon.ReactivateFailedText; }
        }
    }
}
