// Stand-in for the analytics service, which receives the program's usage events. This stand-in
// sends nothing anywhere: it keeps each event and prints its name and values.
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;

namespace Stubs
{
    /// <summary>
    /// Records each analytics event and prints it as its name and values.
    /// </summary>
    public class PrintingAnalytics : IAnalytics
    {
        public List<IEvent> Events { get; } = new List<IEvent>();

        public void HandleEvent(IEvent e)
        {
            Events.Add(e);
            Console.WriteLine("  [analytics] " + e.Name + "(" + string.Join(", ", e.Parameters.Select(p => p.Key + "=" + p.Value)) + ")");
        }
    }
}
