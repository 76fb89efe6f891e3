/*
 * Adds a settable visibility flag; the container view models' SwitchTo methods take this type.
 */
using Common.ViewModels;

namespace Monetization.ViewModels
{
    public interface IViewModelWithVisibility : IViewModelBase
    {
        bool IsVisible { get; set; }
    }
}
