using System;
using System.Collections.Generic;

namespace Toggling
{
    /// <summary>
    /// Switches for features that are not finished: each is off until the host enables it.
    /// </summary>
    public static class IncompleteFeatures
    {
        private static readonly object _lock = new object();
        private static readonly HashSet<Type> _enabledFeatures = new HashSet<Type>();

        public static bool IsEnabled<TFeature>()
        {
            lock (_lock)
            {
                return _enabledFeatures.Contains(typeof(TFeature));
            }
        }

        public static void Enable<TFeature>()
        {
            lock (_lock)
            {
                _enabledFeatures.Add(typeof(TFeature));
            }
        }

        public static void Disable<TFeature>()
        {
            lock (_lock)
            {
                _enabledFeatures.Remove(typeof(TFeature));
            }
        }
    }

    /// <summary>
    /// The feature switch for paying by card through the Stripe shopping cart.
    /// </summary>
    public sealed class StripeShoppingCartFeature
    {
        private StripeShoppingCartFeature()
        {
        }
    }
}
