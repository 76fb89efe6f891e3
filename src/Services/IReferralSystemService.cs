/*
 * Opens the referral page; it takes no argument and returns nothing.
 */
namespace Monetization.Services
{
    public interface IReferralSystemService
    {
        void NavigateToReferralPage();
    }
}
