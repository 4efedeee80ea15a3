/*
 * Code-behind for a settings page shown without navigation history; it runs the view model's
 * language-change command when the picker selects a language whose locale differs from the current
 * one.
 */
using System;
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentationAttribute(NoHistory = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Acts only when the sender is a Picker.
        /// </summary>
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = sender as Picker;
                if (picker != null)
                {
                    // SelectedIndex indexes AvailableLanguages directly, so the picker items must
                    // follow the same order; reselecting the current locale runs nothing.
                    if (ViewModel.AvailableLanguages[picker.SelectedIndex].Locale != ViewModel.CurrentLocale)
                    {
                        ViewModel.ChangeLanguageCommand.Execute();
                    };
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
