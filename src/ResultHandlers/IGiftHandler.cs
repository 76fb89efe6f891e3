/*
 * Reacts to the gift screen being shown and continued. Unlike the barrier handler, it has no close
 * callback.
 */
namespace Monetization.ResultHandlers
{
    public interface IGiftHandler
    {
        void HandleContinue();

        void HandleShown();
    }
}
