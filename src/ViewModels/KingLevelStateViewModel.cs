using System;
using System.Collections.Generic;
using System.Linq;
using Common.Services.Error;
using System.Windows.Input;
using Common.Commands;

namespace Monetization.ViewModels
{
  /// <summary>
  /// Hosts an offer and a key entry view, with exactly one shown at a time through SwitchTo. It is
  /// the container of both the king level (exit offer) and the super sale.
  /// </summary>
  public class KingLevelStateViewModel : ViewModelBase, IKingLevelStateViewModel, ISuperSalePackStateViewModel
  {
    public KingLevelStateViewModel(string title)
    {
      Title = title;
    }

    public event Action OnCloseClicked;

    public string Title { get; }

    public ISingleOfferViewModel OfferViewModel { get; set; }

    public IEnterKeyViewModel EnterKeyViewModel { get; set; }

    public ICommand CloseCommand
    {
      get
      {
        return new DelegateCommand(() =>
        {
          OnCloseClicked?.Invoke();
        });
      }
    }

    private IEnumerable<IViewModelWithVisibility> GetContentViewModels()
    {
      return new IViewModelWithVisibility[]
      {
        OfferViewModel,
        EnterKeyViewModel
      };
    }

    public void SwitchTo(IViewModelWithVisibility viewModel)
    {
      // Either child may be null; HideViewModels skips nulls, but a null target fails the Contains
      // check and throws.
      var contentViewModels = GetContentViewModels().ToArray();
      if (!contentViewModels.Contains(viewModel))
      {
        throw new ArgumentException("This view model does not contain view model to switch");
      }

      HideViewModels(contentViewModels);
      viewModel.IsVisible = true;

      // Title is raised again so the bound header refreshes after the content changes.
      OnPropertyChanged("Title");
    }

    private void HideViewModels(IEnumerable<IViewModelWithVisibility> viewModels)
    {
      foreach (var vm in viewModels)
      {
        if (vm != null)
          vm.IsVisible = false;
      }
    }
  }
}
