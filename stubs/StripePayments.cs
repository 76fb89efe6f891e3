// Stand-in for the Stripe billing service (compiled into src/Monetization.csproj, which names the
// class). It checks the card fields as the billing service would, then declines: no card is ever
// charged and no payment ever succeeds here.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// Billing stand-in: answers a card field error or a decline, never a success.
    /// </summary>
    public class StripePayments : IStripePayments
    {
        public Task<StripePaymentResult> Pay(IOffer offer, Customer customer)
        {
            var card = customer.Card;
            int month, year;
            StripeOperationStatus status;
            if (!IsLuhnValid(card.Number))
            {
                status = StripeOperationStatus.CardNumberError;
            }
            else if (!int.TryParse(card.Month, out month) || month < 1 || month > 12)
            {
                status = StripeOperationStatus.CardMonthError;
            }
            else if (!int.TryParse(card.Year, out year) || (year < 100 ? 2000 + year : year) < DateTime.Today.Year)
            {
                status = StripeOperationStatus.CardYearError;
            }
            else if (card.CVC == null || !card.CVC.All(char.IsDigit) || card.CVC.Length < 3 || card.CVC.Length > 4)
            {
                status = StripeOperationStatus.CardCvcError;
            }
            else
            {
                return Task.FromResult(new StripePaymentResult(StripeOperationStatus.Decline,
                    $"Card payments are not available in this build: {offer.Currency.ToCurrencyCode()} {offer.Price:0.00} was not charged."));
            }
            return Task.FromResult(new StripePaymentResult(status, null));
        }

        private static bool IsLuhnValid(string number)
        {
            var digits = (number ?? string.Empty).Where(c => c != ' ').ToArray();
            if (digits.Length < 12 || !digits.All(char.IsDigit))
            {
                return false;
            }
            var sum = digits.Reverse().Select((c, i) =>
            {
                var d = c - '0';
                return i % 2 == 1 ? (d * 2 > 9 ? d * 2 - 9 : d * 2) : d;
            }).Sum();
            return sum % 10 == 0;
        }
    }
}
