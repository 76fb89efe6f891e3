/*
 * Holds packs keyed by type. GetPack takes only the type argument and returns the stored pack as
 * IPack.
 */
using Monetization.Packs;

namespace Monetization.Services
{
    public interface IPackRegistry
    {
        void AddPack<T>(T pack) where T : IPack;

        IPack GetPack<T>() where T : IPack;
    }
}
