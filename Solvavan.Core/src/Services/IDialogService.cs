/*
 * Core code asks for dialogs through this contract, passing only plain strings such as a hint id,
 * raw JSON or a locale.
 */
namespace Solvavan.Core.Services
{
    public interface IDialogService
    {
        void ShowChangePasswordDialog();

        void ShowInputReferrerDialog();

        void ShowHintDialog(string id);

        void ShowVPNDialog();

        void ShowAlertDialog(string message);

        void ShowServerDialog(string dataJson);

        void ShowChangeLanguageDialog(string choosedLocale);
    }
}
