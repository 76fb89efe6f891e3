using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Analytics.Events
{
    /// <summary>
    /// Base of the event classes. The name is the class name without its "Event" suffix; the
    /// parameters are the constructor arguments, keyed by the constructor parameter names.
    /// </summary>
    public abstract class AnalyticsEvent : IEvent
    {
        private const string EventSuffix = "Event";

        protected AnalyticsEvent(params (string Name, object Value)[] parameters)
        {
            Parameters = new ReadOnlyDictionary<string, object>(parameters.ToDictionary(p => p.Name, p => p.Value));

            string typeName = GetType().Name;
            Name = typeName.Length > EventSuffix.Length && typeName.EndsWith(EventSuffix, StringComparison.Ordinal)
                ? typeName.Substring(0, typeName.Length - EventSuffix.Length)
                : typeName;
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, object> Parameters { get; }
    }
}
