/*
 * Holds the four button captions a dialog shower uses, fixed at construction.
 */
namespace Common.DravotoDialogs
{
    /// <summary>
    /// The captions of the dialog buttons.
    /// </summary>
    public class DravotoDialogButtonTextProvider
    {
        /// <summary>
        /// Arguments are stored as given; DravotoDialogShower reads only Ok.
        /// </summary>
        public DravotoDialogButtonTextProvider(string ok, string yes, string cancel, string no)
        {
            Ok = ok;
            Yes = yes;
            Cancel = cancel;
            No = no;
        }

        public string Ok { get; }

        public string Yes { get; }

        public string Cancel { get; }

        public string No { get; }
    }
}
