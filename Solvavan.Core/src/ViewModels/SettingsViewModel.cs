/*
 * Lists the languages the localization service supports, preselects the one matching the current
 * culture, and passes the chosen locale to a dialog when the user confirms. The list and the
 * current locale are read once in the constructor, so they do not refresh while the view model
 * lives. ChangeLanguageCommand passes SelectedLanguage.Locale to the dialog service.
 */
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Solvavan.Core.ViewModels
{
    public class SettingsViewModel : BaseContentViewModel
    {
        private List<ILanguageItem> supportedLanguages;

        /// <summary>
        /// Culture name captured at construction, for example "en-US", and compared exactly with
        /// each item's Locale.
        /// </summary>
        public string CurrentLocale;

        private ObservableCollection<ILanguageItem> availableLanguages;

        private ILanguageItem selectedLanguage;

        private IMvxCommand changeLanguageCommand;

        protected IDialogService DialogService { get; set; }

        protected ILocalizationService LocalizationService { get; set; }

        public SettingsViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            ISharedDataService sharedDataService,
            IDialogService dialogService,
            ILocalizationService localizationService
            )
           : base(logProvider, navigationService, sharedDataService)
        {
            DialogService = dialogService;
            LocalizationService = localizationService;

            supportedLanguages = LocalizationService.GetSupportedLocales();
            CurrentLocale = LocalizationService.CurrentCulture.Name;

            AvailableLanguages = new ObservableCollection<ILanguageItem>(supportedLanguages);
            // The match is exact: a culture named "en-US" does not select an item whose locale is
            // "en", which leaves SelectedLanguage null.
            SelectedLanguage = supportedLanguages.FirstOrDefault(x => x.Locale == CurrentLocale);
        }

        public ObservableCollection<ILanguageItem> AvailableLanguages
        {
            get
            {
                return availableLanguages;
            }
            set
            {
                SetProperty(ref availableLanguages, value, nameof(AvailableLanguages));
            }
        }


        public ILanguageItem SelectedLanguage
        {
            get
            {
                return selectedLanguage;
            }
            set
            {
                SetProperty(ref selectedLanguage, value, nameof(SelectedLanguage));
            }
        }

        public IMvxCommand ChangeLanguageCommand
        {
            get
            {
                if (changeLanguageCommand == null)
                {
                    changeLanguageCommand = new MvxCommand(() =>
                    {
                        // With no selection, reading Locale throws, and the empty catch ends the
                        // command without showing a dialog.
                        try
                        {
                            DialogService.ShowChangeLanguageDialog(SelectedLanguage.Locale);
                        }
                        catch { }
                    });
                }
                return changeLanguageCommand;
            }
        }

    }
}
