/*
 * Exposes the super sale wizard's UI service as an ISuperSalePackUiServiceSpy.
 */
using Monetization.Services.SuperSale;

namespace Monetization.Wizards
{
    public interface ISuperSalePackSellingWizardSpy
    {
        ISuperSalePackUiServiceSpy PackSaleUiService { get; }
    }
}
