using System.Collections.Generic;

namespace Analytics
{
    /// <summary>
    /// Receives the analytics events of the library; the host sends them to its analytics server.
    /// </summary>
    public interface IAnalytics
    {
        void HandleEvent(IEvent e);
    }

    /// <summary>
    /// An analytics event: its name and the values it was built with, keyed by parameter name.
    /// </summary>
    public interface IEvent
    {
        string Name { get; }

        IReadOnlyDictionary<string, object> Parameters { get; }
    }
}
