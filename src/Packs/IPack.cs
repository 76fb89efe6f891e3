using System;
using Common.Tools.License;

namespace Monetization.Packs
{
    /// <summary>
    /// A pack the user can buy: activated with a key, installed while that key is usable here.
    /// </summary>
    public interface IPack
    {
        void Activate(string key);

        bool IsInstalled { get; }

        ILicense GetLicense();

        event Action<IPack> Activated;
    }
}
