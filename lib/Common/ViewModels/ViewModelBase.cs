using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Common.ViewModels
{
    /// <summary>
    /// A view model that notifies property changes.
    /// </summary>
    public interface IViewModelBase : INotifyPropertyChanged
    {
    }

    /// <summary>
    /// Base of view models: raises PropertyChanged for a property name.
    /// </summary>
    public abstract class ViewModelBase : IViewModelBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
