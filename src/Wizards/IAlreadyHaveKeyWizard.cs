/*
 * Adds Start to the already-have-key result handler, so one object both starts the flow and
 * receives its actions.
 */
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IAlreadyHaveKeyWizard : IAlreadyHaveKeyResultHandler
    {
        void Start();
    }
}
