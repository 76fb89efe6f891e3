using System.Globalization;
using System.Resources;

namespace Common
{
    /// <summary>
    /// The common strings of the Dravoto applications, read from DravotoCommon.resx (written in
    /// the style of a ResXFileCodeGenerator class).
    /// </summary>
    public static class DravotoCommon
    {
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The resource manager of the embedded resource Common.DravotoCommon.resources.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    _resourceManager = new ResourceManager("Common.DravotoCommon", typeof(DravotoCommon).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// The culture to look the strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Looks up a string like "Cancel".
        /// </summary>
        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", Culture); }
        }

        /// <summary>
        /// Looks up a string like "Start using it".
        /// </summary>
        public static string MegaPackInstalledSuccessButton
        {
            get { return ResourceManager.GetString("MegaPackInstalledSuccessButton", Culture); }
        }

        /// <summary>
        /// Looks up a string like "No".
        /// </summary>
        public static string No
        {
            get { return ResourceManager.GetString("No", Culture); }
        }

        /// <summary>
        /// Looks up a string like "OK".
        /// </summary>
        public static string OK
        {
            get { return ResourceManager.GetString("OK", Culture); }
        }

        /// <summary>
        /// Looks up a string like "Reactivate key".
        /// </summary>
        public static string ReactivateButton
        {
            get { return ResourceManager.GetString("ReactivateButton", Culture); }
        }

        /// <summary>
        /// Looks up a string like "This key cannot be reactivated yet. You can reactivate it on {0}.".
        /// </summary>
        public static string ReactivateFailedText
        {
            get { return ResourceManager.GetString("ReactivateFailedText", Culture); }
        }

        /// <summary>
        /// Looks up a string like "Reactivation failed".
        /// </summary>
        public static string ReactivateFailedTitle
        {
            get { return ResourceManager.GetString("ReactivateFailedTitle", Culture); }
        }

        /// <summary>
        /// Looks up a string like "Your key has been reactivated on this computer.".
        /// </summary>
        public static string ReactivateSuccessText
        {
            get { return ResourceManager.GetString("ReactivateSuccessText", Culture); }
        }

        /// <summary>
        /// Looks up a string like "Key reactivated".
        /// </summary>
        public static string ReactivateSuccessTitle
        {
            get { return ResourceManager.GetString("ReactivateSuccessTitle", Culture); }
        }

        /// <summary>
        /// Looks up a string like "Yes".
        /// </summary>
        public static string Yes
        {
            get { return ResourceManager.GetString("Yes", Culture); }
        }
    }
}
