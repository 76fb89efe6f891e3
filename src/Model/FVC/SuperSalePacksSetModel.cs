/*
 * Chooses which super-sale pack bundle to offer from the validity of three licenses, and prices
 * it. SuperSalePacksSet queries the license managers again on every read, and Price reads it in
 * turn, so both follow license changes; DiscountPrice is taken once from the price provider at
 * construction.
 */
using Common.Tools.License;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Model.FVC
{
    public class SuperSalePacksSetModel
    {
        private readonly ILicenseManager _goldPackLicenseManager;
        private readonly ILicenseManager _subtitlesPackLicenseManager;
        private readonly ILicenseManager _removeBrandingLicenseManager;

        public SuperSalePacksSetModel(ILicenseManager goldPackLicenseManager, ILicenseManager subtitlesPackLicenseManager, ILicenseManager removeBrandingLicenseManager,
            IUnlimitedPriceProvider superSalePriceProvider)
        {
            _goldPackLicenseManager = goldPackLicenseManager;
            _subtitlesPackLicenseManager = subtitlesPackLicenseManager;
            _removeBrandingLicenseManager = removeBrandingLicenseManager;
            DiscountPrice = superSalePriceProvider.GetUnlimitedPrice();
        }

        /// <summary>
        /// PremiumSubtitles costs 38; every other set costs 57.
        /// </summary>
        public int Price => SuperSalePacksSet == SuperSalePacksSet.PremiumSubtitles ? 38 : 57;

        public double DiscountPrice { get; }

        public SuperSalePacksSet SuperSalePacksSet
        {
            get
            {
                // Read as (gold, subtitles, branding) validity: (no, no, yes) gives
                // GoldSubtitlesPremium; (no, yes, any) gives GoldBrandingPremium; (yes, no, any)
                // gives PremiumSubtitles; (yes, yes, no) gives GoldBrandingPremium; (yes, yes,
                // yes) gives GoldSubtitlesPremium. Branches are tried in order, so each license
                // check may run several times per read.
                if (!_goldPackLicenseManager.EnsureLicenseIsValid() && !_subtitlesPackLicenseManager.EnsureLicenseIsValid() &&
                    _removeBrandingLicenseManager.EnsureLicenseIsValid())
                {
                    return SuperSalePacksSet.GoldSubtitlesPremium;
                }
                else if (!_goldPackLicenseManager.EnsureLicenseIsValid() && _subtitlesPackLicenseManager.EnsureLicenseIsValid())
                {
                    return SuperSalePacksSet.GoldBrandingPremium;
                }
                else if (_goldPackLicenseManager.EnsureLicenseIsValid() && !_subtitlesPackLicenseManager.EnsureLicenseIsValid())
                {
                    return SuperSalePacksSet.PremiumSubtitles;
                }
                else if (_goldPackLicenseManager.EnsureLicenseIsValid() && _subtitlesPackLicenseManager.EnsureLicenseIsValid()
                    && !_removeBrandingLicenseManager.EnsureLicenseIsValid())
                {
                    return SuperSalePacksSet.GoldBrandingPremium;
                }
                else if (_goldPackLicenseManager.EnsureLicenseIsValid() && _subtitlesPackLicenseManager.EnsureLicenseIsValid() &&
                         _removeBrandingLicenseManager.EnsureLicenseIsValid())
                {
                    return SuperSalePacksSet.GoldSubtitlesPremium;
                }

                // Reached only when no license is valid, the (no, no, no) case.
                return SuperSalePacksSet.GoldSubtitlesPremium;
            }
        }
    }
}
