using System;

namespace Common.Interfaces
{
    /// <summary>
    /// The current local time, as a property.
    /// </summary>
    public interface IDateTimeProvider
    {
        DateTime Now { get; }
    }

    /// <summary>
    /// The current local time, as a method.
    /// </summary>
    public interface ICurrentTimeProvider
    {
        DateTime GetCurrentDateTime();
    }

    /// <summary>
    /// Runs an action on the application's UI thread with the given priority.
    /// </summary>
    public interface IThreadDispatcher
    {
        void Invoke(ThreadDispatcherPriority priority, Action action);
    }

    /// <summary>
    /// Dispatcher priorities; the values equal those of WPF's DispatcherPriority, so a host can
    /// cast between the two.
    /// </summary>
    public enum ThreadDispatcherPriority
    {
        Background = 4,
        Input = 5,
        Loaded = 6,
        Render = 7,
        DataBind = 8,
        Normal = 9,
        Send = 10
    }
}
