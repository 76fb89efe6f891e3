namespace Common.DravotoDialogs
{
    /// <summary>
    /// Shows a message dialog with a title, a text and an icon.
    /// </summary>
    public interface IDravotoDialogShower
    {
        void Show(string title, string text, DravotoDialogIcon icon);
    }

    /// <summary>
    /// Shows a notification dialog whose texts were given when it was created.
    /// </summary>
    public interface INotifyDialogShower
    {
        void Show();
    }

    /// <summary>
    /// The icon of a dialog. <see cref="Info"/> is another name for <see cref="Information"/>.
    /// </summary>
    public enum DravotoDialogIcon
    {
        Information,
        Info = Information,
        Error
    }
}
