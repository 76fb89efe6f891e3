using System;

namespace Monetization.Packs
{
    /// <summary>
    /// Carries the key typed, accepted or installed.
    /// </summary>
    public class KeyChangedEventArgs : EventArgs
    {
        public KeyChangedEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
