/*
 * Gathers the sale wizards behind one contract: twelve wizard properties, one Start method named
 * after each of them, and seven completion events for subscribers. The Start methods for gold,
 * remove-branding, subtitles and both mega pack flows take a purchase form source, and the others
 * take none.
 */
using Monetization.Wizards.GoldPack;
using System;
namespace Monetization.Wizards
{
    public interface ISellingWizardsManager
    {
        IGoldPackSellingWizard GoldPackSellingWizard { get; }
        IRemoveBrandingPackSellingWizard RemoveBrandingPackSellingWizard { get; }
        ISubtitlesPackSellingWizard SubtitlesPackSellingWizard { get; }
        ISuperSpeedPackSellingWizard SuperSpeedPackSellingWizard { get; }
        IWebPackSellingWizard WebPackSellingWizard { get; }
        IMp3PackSellingWizard Mp3PackSellingWizard { get; }
        IMegaPackSellingWizard MegaPackSellingWizard { get; }
        /// <summary>
        /// Has the same IMegaPackSellingWizard type as MegaPackSellingWizard, so both mega pack
        /// flows follow one contract under two properties.
        /// </summary>
        IMegaPackSellingWizard MegaPackEverywhereSellingWizard { get; }
        ISuperSalePackSellingWizard SuperSalePackSellingWizard { get; }
        /// <summary>
        /// Typed as the one-click checkout contract, so it handles only already-have-key results
        /// rather than offer, close and entered-key results.
        /// </summary>
        IOneClickToCheckoutSellingWizard SuperSalePackOneClickToCheckoutSellingWizard { get; }
        IPackThroughExitOfferSellingWizard GoldPackThroughExitOfferSellingWizard { get; }
        IAlreadyHaveKeyWizard AlreadyHaveKeyWizard { get; }

        void StartGoldPackSellingWizard(GoldPackPurchaseFormSource source);
        void StartRemoveBrandingPackSellingWizard(RemoveBrandingPackPurchaseFormSource source);
        void StartSubtitlesPackSellingWizard(SubtitlesPackPurchaseFormSource source);
        void StartSuperSpeedPackSellingWizard();
        void StartWebPackSellingWizard();
        void StartMp3PackSellingWizard();
        void StartMegaPackSellingWizard(MegaPackPurchaseFormSource source);
        void StartMegaPackEverywhereSellingWizard(MegaPackPurchaseFormSource source);
        void StartSuperSalePackSellingWizard();
        void StartSuperSalePackOneClickToCheckoutSellingWizard();
        void StartGoldPackThroughExitOfferSellingWizard();
        void StartAlreadyHaveKeyWizard();

        event Action GoldPackSellingWizardCompleted;
        /// <summary>
        /// Carries the remove-branding form source, with the same payload type as
        /// IRemoveBrandingPackSellingWizard.Completed.
        /// </summary>
        event Action<RemoveBrandingPackPurchaseFormSource> RemoveBrandingPackSellingWizardCompleted;
        event Action SuperSpeedPackSellingWizardCompleted;
        event Action MegaPackSellingWizardCompleted;
        event Action MegaPackEverywhereSellingWizardCompleted;
        event Action GoldPackThroughExitOfferSellingWizardCompleted;
        /// <summary>
        /// Carries a PopularFormatsPurchaseFormSource value: FromAvi, FromMp4 or FromDvd.
        /// </summary>
        event Action<PopularFormatsPurchaseFormSource> PopularFormatsSellingWizardCompleted;
    }
}
