using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Analytics.Events
{
    /// <summary>
    /// Base of the event classes. The name is the class name without its "Event" suffix; the
    /// parameters are the constructor arguments, keyed by the constructor parameter names and kept
    /// in the order given.
    /// </summary>
    public abstract class AnalyticsEvent : IEvent
    {
        private const string EventSuffix = "Event";

        private readonly IList<KeyValuePair<string, object>> _orderedParameters;

        protected AnalyticsEvent(params (string Name, object Value)[] parameters)
        {
            _orderedParameters = parameters
                .Select(p => new KeyValuePair<string, object>(p.Name, p.Value))
                .ToList();
            Parameters = new ReadOnlyDictionary<string, object>(
                _orderedParameters.ToDictionary(p => p.Key, p => p.Value));

            string typeName = GetType().Name;
            Name = typeName.Length > EventSuffix.Length && typeName.EndsWith(EventSuffix, StringComparison.Ordinal)
                ? typeName.Substring(0, typeName.Length - EventSuffix.Length)
                : typeName;
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, object> Parameters { get; }

        /// <summary>
        /// The name followed by the parameters, e.g. <c>ShowPackOffer(pack=Gold Pack)</c>.
        /// </summary>
        public override string ToString()
        {
            return Name + "(" + string.Join(", ", _orderedParameters.Select(p => p.Key + "=" + p.Value)) + ")";
        }
    }
}
