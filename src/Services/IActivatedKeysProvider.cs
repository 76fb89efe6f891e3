/*
 * Returns the keys recorded as activated, as a sequence.
 */
using System.Collections.Generic;

namespace Monetization.Services
{
    public interface IActivatedKeysProvider
    {
        IEnumerable<string> GetActivatedKeys();
    }
}
