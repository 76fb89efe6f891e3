namespace Common.Services
{
    /// <summary>
    /// Shows the view of a view model and closes it again by the view model instance.
    /// </summary>
    public interface INavigator
    {
        void NavigateTo(object viewModel);

        void CloseByInstance(object viewModel);
    }

    /// <summary>
    /// Takes a licence key that the user entered.
    /// </summary>
    public interface ILicenseKeySetter
    {
        void SetLicenseKey(string key);
    }
}
