/*
 * Receives the offer screen's actions. Both payment callbacks receive the IOffer the user picked.
 */
using Monetization.Payments;
using Monetization.Services;

namespace Monetization.ResultHandlers
{
	public interface IOfferResultHandler : ICloseHandler
    {
        void HandleAlreadyHaveKey();

        void HandlePayWithPayPal(IOffer offer);

        void HandlePayWithFastSpring(IOffer offer);
    }
}
