/*
 * Exposes a pack sale wizard's UI service as an IPackSaleUiServiceSpy.
 */
using Monetization.Services;

namespace Monetization.Wizards
{
    public interface IPackSellingWizardSpy
    {
        IPackSaleUiServiceSpy PackSaleUiService { get; }
    }
}
