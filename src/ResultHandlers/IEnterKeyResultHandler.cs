/*
 * Receives the enter key screen's actions. Every callback except HandleGetKeyLink and HandleClose
 * receives the key string.
 */
namespace Monetization.ResultHandlers
{
    public interface IEnterKeyResultHandler : ICloseHandler
    {
        void HandleKeyChanged(string key);

        void HandleEnteredKeyAccept(string key);

        void HandleGetKeyLink();

        void HandleReactivateKeyLink(string key);

        void HandleGetFreeKeyLink(string key);
    }
}
