using System;
using System.Collections.Generic;

namespace SplitTesting
{
    /// <summary>
    /// The split tests this user takes part in, each with the group the user was put in. The host
    /// adds them; a test that was not added has no group.
    /// </summary>
    public static class SplitTests
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<Type, string> _groups = new Dictionary<Type, string>();

        /// <summary>
        /// Puts the user in a group of the test <typeparamref name="TSplitTest"/>, replacing any
        /// earlier group.
        /// </summary>
        public static void AddSplitTest<TSplitTest>(string group)
        {
            lock (_lock)
            {
                _groups[typeof(TSplitTest)] = group;
            }
        }

        /// <summary>
        /// Takes the user out of the test <typeparamref name="TSplitTest"/>.
        /// </summary>
        public static void RemoveSplitTest<TSplitTest>()
        {
            lock (_lock)
            {
                _groups.Remove(typeof(TSplitTest));
            }
        }

        public static bool WasAdded<TSplitTest>()
        {
            lock (_lock)
            {
                return _groups.ContainsKey(typeof(TSplitTest));
            }
        }

        /// <summary>
        /// The user's group in the test, or null if the test was not added.
        /// </summary>
        public static string GetSplitTestGroupFor<TSplitTest>()
        {
            lock (_lock)
            {
                string group;
                return _groups.TryGetValue(typeof(TSplitTest), out group) ? group : null;
            }
        }
    }
}
