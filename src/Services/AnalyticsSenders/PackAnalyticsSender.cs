/*
 * Fans each analytics call out to every sender registered with it. Offer and discount senders are
 * kept in separate lists, so each event kind reaches only its own list. Build it with Create and
 * chained With calls before sending; a sender wanted for both kinds must be added to both lists.
 */
using System.Collections.Generic;
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public class PackAnalyticsSender : IOfferAnalyticsSender, IDiscountOfferAnalyticsSender
    {
        private readonly List<IOfferAnalyticsSender> _offerAnalyticsSenders;
        private readonly List<IDiscountOfferAnalyticsSender> _discountOfferAnalyticsSenders;

        /// <summary>
        /// The private constructor makes Create the only way to get an instance.
        /// </summary>
        private PackAnalyticsSender()
        {
            _offerAnalyticsSenders = new List<IOfferAnalyticsSender>();
            _discountOfferAnalyticsSenders = new List<IDiscountOfferAnalyticsSender>();
        }

        public static PackAnalyticsSender Create()
        {
            return new PackAnalyticsSender();
        }

        /// <summary>
        /// A sender added twice receives each event twice, and a null one makes the next send
        /// throw.
        /// </summary>
        public PackAnalyticsSender WithOfferAnalyticsSender(IOfferAnalyticsSender sender)
        {
            _offerAnalyticsSenders.Add(sender);
            return this;
        }

        public PackAnalyticsSender WithDiscountOfferAnalyticsSender(IDiscountOfferAnalyticsSender sender)
        {
            _discountOfferAnalyticsSenders.Add(sender);
            return this;
        }

        public void SendShowOfferEvent(string packName, string source = null)
        {
            // List.ForEach calls senders in the order they were added; an exception from one stops
            // those after it.
            _offerAnalyticsSenders.ForEach(sender => sender.SendShowOfferEvent(packName, source));
        }

        public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null)
        {
            _offerAnalyticsSenders.ForEach(sender => sender.SendPaySelectedEvent(offer, paymentSystem, source));
        }

        public void SendShowDiscountOfferEvent(string packName)
        {
            _discountOfferAnalyticsSenders.ForEach(sender => sender.SendShowDiscountOfferEvent(packName));
        }

        public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem)
        {
            _discountOfferAnalyticsSenders.ForEach(sender => sender.SendPaySelectedDiscountEvent(offer, paymentSystem));
        }
    }
}
