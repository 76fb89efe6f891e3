using System;

namespace Common.Tools.Web
{
    /// <summary>
    /// Opens a URL, e.g. in the default browser.
    /// </summary>
    public interface IUrlOpener
    {
        void OpenUrl(Uri url);
    }
}
