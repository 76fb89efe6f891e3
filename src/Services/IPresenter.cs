using System;

namespace Monetization.Services
{
    /// <summary>
    /// Shows a popup and closes it.
    /// </summary>
    public interface IPresenter
    {
        event EventHandler PopupShown;

        void Close();
    }
}
