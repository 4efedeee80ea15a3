/*
 * Handles email sign-up, email sign-in and Google sign-in, each followed by a device
 * authentication step before moving to the home screen. The three commands check the Email,
 * Password and ConfirmPassword fields, call the API, and on success run CheckAuthenticatedDevice.
 * Only when that returns true do they navigate to HomeViewModel. IsWaiting is raised before the
 * first API call and lowered on every exit path. Failures reach the user as toasts for the
 * credential calls and as an alert dialog or toast for the device step, using localized strings
 * looked up by key.
 */
using System;
using System.Threading.Tasks;
using Solvavan.Core.Model.Google;
using Solvavan.Core.Services;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using PrivateApi.Client;
using PublicApi.Client;

namespace Solvavan.Core.ViewModels
{
    public class LoginViewModel : MvxNavigationViewModel
    {
        /// <summary>
        /// Form fields set through the properties below. ConfirmPassword is read only by
        /// SignUpCommand.
        /// </summary>
        private string userName, email, password, confirmPassword;
        
        private bool isWaiting;

        private ILocalizationService LocalizationService { get; set; }
        public IApiService ApiService { get; private set; }
        private IMessageService MessageService { get; set; }
        private IDevicePropertiesService DevicePropertiesService { get; set; }
        private IDialogService DialogService { get; set; }

        public LoginViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IMessageService messageService,
            IApiService apiService, ILocalizationService localizationService, IDevicePropertiesService devicePropertiesService, IDialogService dialogService)
            : base(logProvider, navigationService)
        {
            LocalizationService = localizationService;
            MessageService = messageService;
            ApiService = apiService;
            DevicePropertiesService = devicePropertiesService;
            DialogService = dialogService;
        }


        public override async Task Initialize()
        {
            await base.Initialize();
        }


        /// <summary>
        /// Static, so it receives every service it needs as a parameter and holds no view model
        /// state. It runs on the thread pool. It returns true when the device was already
        /// authenticated or when authentication succeeds. It returns false with no message when the
        /// device ID is null or empty. It returns false after showing a dialog or toast when the
        /// API rejects the device. Any exception thrown inside shows the unknown-error toast and
        /// yields false.
        /// </summary>
        public static async Task<bool> CheckAuthenticatedDevice(
           IApiService apiService, IDevicePropertiesService devicePropertiesService,
           ILocalizationService localizationService,
           IMessageService messageService, IDialogService dialogService)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    // An already authenticated device skips the request entirely.
                    if (!apiService.IsAuthenticatedDevice())
                    {
                        var deviceID = devicePropertiesService.GetDeviceId();
                        // An empty ID skips authentication and falls through to the final false,
                        // with nothing shown to the user.
                        if (!string.IsNullOrEmpty(deviceID))
                        {
                            var response = await apiService.AuthenticateDeviceAsync(deviceID).ConfigureAwait(false);
                            if (response.Success())
                                return true;
                            else
                            {
                                var reason = response.GetErrorReason();
                                if (!string.IsNullOrEmpty(reason))
                                {
                                    // For code 1701 the server message is parsed for an email
                                    // address. The localized text plus that address then replaces
                                    // the server's reason.
                                    if (response.ResponseCode == 1701)
                                    {
                                        try
                                        {
                                            if (response.ResponseCode == 1701)
                                            {
                                                string email = "";
                                                // Takes the text from the first '{' to the last '}'
                                                // inclusive and strips braces and spaces. It splits
                                                // the result on commas and spaces, then splits each
                                                // piece on '=' and keeps the value whose key is
                                                // "email". Example: a message ending "{email=x,
                                                // id=7}" gives the pieces "email=x" and "id=7", so
                                                // email becomes "x". With no '{', IndexOf returns -1
                                                // and Substring throws. The inner catch swallows
                                                // that, and the server's reason is shown unchanged.
                                                // With no email key, email stays empty.
                                                var start = response.ResponseMessage.IndexOf('{');
                                                var end = response.ResponseMessage.LastIndexOf('}');
                                                var t = response.ResponseMessage.Substring(start, end - start + 1);
                                                foreach (var c in t.Trim(new char[] { '{', '}', ' ' })
                                                    .Split(new char[] { ',', ' ' },
                                                    StringSplitOptions.RemoveEmptyEntries))
                                                {
                                                    var pair = c.Split(new char[] { '=', ' ' },
                                                        StringSplitOptions.RemoveEmptyEntries);
                                                    if (pair[0] == "email")
                                                        email = pair[1];
                                                }
                                                reason = localizationService.GetString("ApiErrorDeviceAlreadyRegistered") + " " + email;
                                            }

                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                    // The alert shows either the server's reason or the rewritten
                                    // 1701 text.
                                    dialogService.ShowAlertDialog(reason);

                                }
                                else
                                {
                                    // When there is no reason at all, a generic long toast is
                                    // shown instead of a dialog.
                                    messageService.ShowToastLong(localizationService.GetString("HomeApiDeviceError"));
                                }

                                return false;

                            }
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    messageService.ShowToastLong(localizationService.GetString("ApiUnknownError"));
                }
                return false;

            }).ConfigureAwait(false);
        }

        

        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value); }
        }
        public string Email
        {
            get { return email; }
            set { SetProperty(ref email, value); }
        }
        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }
        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set { SetProperty(ref confirmPassword, value); }
        }

        /// <summary>
        /// Busy flag. Each command sets it true before awaiting the API and false before navigating
        /// or after reporting a failure.
        /// </summary>
        public bool IsWaiting
        {
            get { return isWaiting; }
            set { SetProperty(ref isWaiting, value); }
        }


        private IMvxAsyncCommand signUpCommand;

        /// <summary>
        /// Each command is created on first read and cached in its backing field, so every read
        /// returns the same instance.
        /// </summary>
        public IMvxAsyncCommand SignUpCommand => signUpCommand
        ?? (signUpCommand = new MvxAsyncCommand(
             async () =>
             {
                 // Registration needs a non-empty email and password plus a matching confirmation.
                 // Otherwise the else branch reports which check failed.
                 if (!string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password) && Password == ConfirmPassword)
                 {
                     IsWaiting = true;
                     var response = await ApiService.RegisterUserAsync(Email, Password);
                     if (response.Success())
                     {
                         // The device step runs only after a successful registration. It shows its
                         // own messages, so a false result here only clears the busy flag.
                         bool isDeviceAuthenticated = await CheckAuthenticatedDevice(ApiService, DevicePropertiesService, LocalizationService, MessageService, DialogService).ConfigureAwait(false);
                         if (isDeviceAuthenticated)
                         {
                             IsWaiting = false;
                             //goto home page
                             await NavigationService.Navigate<HomeViewModel>();
                         }
                         else
                         {
                             IsWaiting = false;
                         }
                     }
                     else
                     {
                         var reason = response.GetErrorReason();
                         if (!string.IsNullOrEmpty(reason))
                         {
                             // Code 1414 swaps the server's text for a localized message. Any
                             // other non-empty reason is shown exactly as sent.
                             if (response.ResponseCode == 1414)
                                 MessageService.ShowToast(LocalizationService.GetString("ApiUserAlreadyExists"));
                             else
                                 MessageService.ShowToast(reason);
                         }
                         else
                         {
                             // A response with no reason at all gets the generic server-connection
                             // toast.
                             MessageService.ShowToastLong(LocalizationService.GetString("HomeConnectionServerError"));
                         }
                         IsWaiting = false;
                     }
                 }
                 else
                 {
                     // The mismatch check runs first, so an empty email with differing passwords
                     // shows only the mismatch toast. A null Password and an empty ConfirmPassword
                     // count as different, because string equality treats null and empty as
                     // unequal.
                     if (Password != ConfirmPassword)
                     {
                         MessageService.ShowToast(LocalizationService.GetString("LoginPasswordNotEqual"));
                     }
                     else if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Password))
                     {
                         MessageService.ShowToast(LocalizationService.GetString("LoginEmailAndOrPassEmpty"));
                     }
                 }

             }));

        private IMvxAsyncCommand signInCommand;
        public IMvxAsyncCommand SignInCommand => signInCommand
        ?? (signInCommand = new MvxAsyncCommand(
             async () =>
             {
                 // Follows the sign-up flow without the confirmation check and without the 1414
                 // special case, so every non-empty reason is shown as the server sent it.
                 if (!string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password))
                 {
                     IsWaiting = true;
                     var response = await ApiService.RegisterUserAsync(Email, Password);
                     if (response.Success())
                     {
                         bool isDeviceAuthenticated = await CheckAuthenticatedDevice(ApiService, DevicePropertiesService, LocalizationService, MessageService, DialogService).ConfigureAwait(false);
                         if (isDeviceAuthenticated)
                         {
                             IsWaiting = false;
                             //goto home page
                             await NavigationService.Navigate<HomeViewModel>();
                         }
                         else
                         {
                             IsWaiting = false;
                         }
                     }
                     else
                     {
                         var reason = response.GetErrorReason();
                         if (!string.IsNullOrEmpty(reason))
                         {

                             MessageService.ShowToast(reason);
                         }
                         else
                         {
                             MessageService.ShowToastLong(LocalizationService.GetString("HomeConnectionServerError"));
                         }
                         IsWaiting = false;
                     }
                 }
                 else
                 {
                     if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Password))
                     {
                         MessageService.ShowToast(LocalizationService.GetString("LoginEmailAndOrPassEmpty"));
                     }

                 }

             }));

        private IMvxAsyncCommand signWithGoogleCommand;
        public IMvxAsyncCommand SignWithGoogleCommand => signWithGoogleCommand
        ?? (signWithGoogleCommand = new MvxAsyncCommand(
             async () =>
             {
                 try
                 {
                     IsWaiting = true;
                     // A GoogleAuthenticateException thrown by this call or the next is answered
                     // by the localized AuthGoogleCanceled toast in the catch below.
                     var gToken = await ApiService.RegisterUserWithGoogle_GetToken();
                     // The token is sent through the single-argument RegisterUserAsync overload
                     // rather than the email and password one.
                     var response = await ApiService.RegisterUserAsync(gToken);
                     if (response.Success())
                     {
                         if (await CheckAuthenticatedDevice(ApiService, DevicePropertiesService, LocalizationService, MessageService, DialogService).ConfigureAwait(false))
                         {
                             IsWaiting = false;
                             //goto home page
                             await NavigationService.Navigate<HomeViewModel>();
                         }
                         else
                         {
                             IsWaiting = false;
                         }
                     }
                     else
                     {
                         // Unlike the email commands, a failure with an empty reason shows no
                         // message here.
                         var reason = response.GetErrorReason();
                         if (!string.IsNullOrEmpty(reason))
                         {
                             MessageService.ShowToast(reason);

                         }
                     }

                 }
                 catch (GoogleAuthenticateException)
                 {
                     MessageService.ShowToast(LocalizationService.GetString("AuthGoogleCanceled"));
                 }
                 catch (Exception)
                 {
                     MessageService.ShowToastLong(LocalizationService.GetString("ApiUnknownError"));
                 }
                 // Runs after success, failure and every caught exception, so the busy flag is
                 // cleared even on paths that did not reset it themselves.
                 IsWaiting = false;


             }));

        private IMvxAsyncCommand forgotPasswordCommand;
        public IMvxAsyncCommand ForgotPasswordCommand => forgotPasswordCommand
        ?? (forgotPasswordCommand = new MvxAsyncCommand(
             async () =>
             {


             }));

        

    }
}
