using System;

using System.Windows;

using Common.Tools;

namespace Monetization.Packs
{
    /// <summary>
    /// Runs actions on the WPF dispatcher thread without blocking the caller, so state machine
    /// events never reach handlers synchronously.
    /// </summary>
    public class AsyncExecutor : IExecutor
    {
        #region Implementation of IExecutor

        public void Execute(Action action)
        {
            // BeginInvoke queues the delegate on a thread pool thread, which then blocks on
            // Dispatcher.Invoke; this needs Application.Current to be set. EndInvoke in the
            // callback rethrows a failure there instead of keeping it unobserved.
            Action<object> @delegate = p => Application.Current.Dispatcher.Invoke(action);
            @delegate.BeginInvoke(null, @delegate.EndInvoke, null);
        }

        public void Execute(Action<object> action, object parameter)
        {
            Action<object> @delegate = p => Application.Current.Dispatcher.Invoke(action, p);
            @delegate.BeginInvoke(parameter, @delegate.EndInvoke, null);
        }

        #endregion
    }
}
