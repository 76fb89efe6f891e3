using Analytics;

namespace Monetization.Services
{
    /// <summary>
    /// Creates the king level analytics events of one program.
    /// </summary>
    public interface IExitOfferEventsFactory
    {
        IEvent CreateKingLevelOpenedEvent();

        IEvent CreateKingLevelClosedEvent();

        IEvent CreateKingLevelPayPalUnlimitedClickEvent();

        IEvent CreateKingLevelFastSpringUnlimitedClickEvent();
    }
}
