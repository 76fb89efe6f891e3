/*
 * Backs a popup that lets the user either continue or convert the full video. Both choices record
 * the answer in ConvertFullVideoButtonClicked and then ask the navigator to close this instance.
 * The commands are created on first read and cached.
 */
using System.Windows.Input;
using Common.Commands;
using Common.Services;
using Common.ViewModels;
using Monetization.Wizards;

namespace Monetization.ViewModels
{
  public class HalfVideoAttentionPopupViewModel : ViewModelBase
  {
    private readonly INavigator _navigator;

    private ICommand _continueCommand;
    private ICommand _convertFullVideoCommand;
    private ICommand _windowLoadedCommand;

    public HalfVideoAttentionPopupViewModel(INavigator navigator)
    {
      _navigator = navigator;
    }

    public ICommand ContinueCommand
    {
      get 
        => _continueCommand ?? 
           (_continueCommand = new DelegateCommand(ExecuteContinueCommand));
    }

    public ICommand ConvertFullVideoCommand
    {
      get
        => _convertFullVideoCommand ??
           (_convertFullVideoCommand = new DelegateCommand(ExecuteConvertFullVideoCommand));
    }

    public ICommand WindowLoadedCommand
    {
      get
        => _windowLoadedCommand ??
           (_windowLoadedCommand = new DelegateCommand(ExecuteWindowLoadedCommand));
    }

    public bool ConvertFullVideoButtonClicked { get; set; }

    private void ExecuteWindowLoadedCommand()
    {
    }

    private void ExecuteConvertFullVideoCommand()
    {
      // The flag is set before closing, so the choice is already stored when the navigator closes
      // the popup.
      ConvertFullVideoButtonClicked = true;
      _navigator.CloseByInstance(this);
    }

    private void ExecuteContinueCommand()
    {
      ConvertFullVideoButtonClicked = false;
      _navigator.CloseByInstance(this);
    }
  }
}
