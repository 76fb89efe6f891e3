/*
 * Receives the key dialog's user actions: key edits, accept, reactivate and cancel.
 */
namespace Monetization.ResultHandlers
{
    public interface IAlreadyHaveKeyResultHandler
    {
        void HandleKeyChanged(string key);

        void HandleEnteredKeyAccept(string key);

        void HandleCancel();

        void HandleReactivateKey(string key);
    }
}
