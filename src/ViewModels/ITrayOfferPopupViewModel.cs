/*
 * Raises property change notices, plus events for closing the tray offer or speeding up. The
 * waiting time is settable.
 */
using System;
using System.ComponentModel;

namespace Monetization.ViewModels
{
    public interface ITrayOfferPopupViewModel : INotifyPropertyChanged
    {
        TimeSpan WaitingTime { get; set; }

        event Action OfferClosed;

        event Action SpeedUp;
    }
}
