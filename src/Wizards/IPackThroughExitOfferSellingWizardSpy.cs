/*
 * Exposes the exit-offer wizard's UI service as an IExitOfferSaleUiServiceSpy, under the property
 * name PackSaleUiService.
 */
using Monetization.Services.KingLevel;

namespace Monetization.Wizards
{
    public interface IPackThroughExitOfferSellingWizardSpy
    {
        IExitOfferSaleUiServiceSpy PackSaleUiService { get; }
    }
}
