/*
 * Reacts to the barrier screen being shown, accepted or closed.
 */
namespace Monetization.ResultHandlers
{
    public interface IBarrierHandler : ICloseHandler
    {
        void HandleAccept();

        void HandleShown();
    }
}
