/*
 * Shows short and long toasts and posts notifications keyed by an int id, with optional expanded
 * text.
 */
namespace Solvavan.Core.Services
{
    public interface IMessageService
    {
        void ShowToast(string message);

        void ShowToastLong(string message);

        void AddNotification(int id, string title, string shortMessage, string largeMessage = null, string summary = null);
    }
}
