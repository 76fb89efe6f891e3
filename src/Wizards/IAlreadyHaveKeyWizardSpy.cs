/*
 * Exposes the already-have-key wizard's UI service as an IAlreadyHaveKeyUiServiceSpy.
 */
using Monetization.Services;

namespace Monetization.Wizards
{
    public interface IAlreadyHaveKeyWizardSpy
    {
        IAlreadyHaveKeyUiServiceSpy AlreadyHaveKeyUiService { get; }
    }
}
