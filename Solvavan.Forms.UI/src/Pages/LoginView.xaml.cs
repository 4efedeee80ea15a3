/*
 * Login page code that marks one of two buttons active, moves focus to the next field on the
 * return key, and shakes the sign-in entries. The constructor wires these after the XAML loads,
 * and OnAppearing makes Android resize the window for the soft keyboard.
 */
using System;
using Solvavan.Core.ViewModels;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Solvavan.Forms.UI.Pages
{    
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class LoginView : MvxContentPageBaseMusic<LoginViewModel>
    {
        public LoginView ()
        {
            // Must run first, since the named controls used below are created here.
            InitializeComponent ();
            
            signUpButton.Clicked += SignUpButton_Clicked;
            signInButton.Clicked += SignInButton_Clicked;

            loginEmailEntry.ReturnCommand = new Command(() => loginPasswordEntry.Focus());
            signUpEmailEntry.ReturnCommand = new Command(() => signUpPasswordEntry.Focus());
            signUpPasswordEntry.ReturnCommand = new Command(() => signUpConfirmPasswordEntry.Focus());
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This is an app-wide setting, so it is applied again each time the page appears.
            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>()
                .UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }
        
        void SignInButton_Clicked(object sender, System.EventArgs e)
        {
            signUpButton.IsActive = false;
            signInButton.IsActive = true;
        }

        void SignUpButton_Clicked(object sender, System.EventArgs e)
        {
            signUpButton.IsActive = true;
            signInButton.IsActive = false;
        }

        private async void EGradient45Button_Clicked(object sender, System.EventArgs e)
        {
            // Each step lasts 50 ms, so the six steps take about 300 ms while the swing shrinks
            // from 15 to 10 to 5 units.
            uint timeout = 50;

            await signInEntries.TranslateTo(-15, 0, timeout);
            await signInEntries.TranslateTo(15, 0, timeout);
            await signInEntries.TranslateTo(-10, 0, timeout);
            await signInEntries.TranslateTo(10, 0, timeout);
            await signInEntries.TranslateTo(-5, 0, timeout);
            await signInEntries.TranslateTo(5, 0, timeout);
            
            // The last step leaves the entries 5 units right, so this puts them back at rest.
            signInEntries.TranslationX = 0;
        }
    }
}
