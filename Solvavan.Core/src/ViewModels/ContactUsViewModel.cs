/*
 * Backs the contact page. Its only action opens the device's mail client through a mailto URI, and
 * its initialization adds nothing beyond the base view model.
 */
using MvvmCross.ViewModels;
using System;
using PublicApi.Domain.DTOs.Achievement;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Commands;
using Solvavan.Core.Services;
using Xamarin.Forms;

namespace Solvavan.Core.ViewModels
{
    public class ContactUsViewModel : BaseContentViewModel
    {
        public ContactUsViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            ISharedDataService sharedDataService)
            : base(logProvider, navigationService, sharedDataService)
        {
        }

        #region bindingfields
        IMvxAsyncCommand mailCommand;
        /// <summary>
        /// Created on first read and cached. Device.OpenUri hands the mailto URI to the platform.
        /// Any exception is swallowed, so a failed attempt gives the user no feedback.
        /// </summary>
        public IMvxAsyncCommand MailCommand
        {
            get
            {
                if (mailCommand == null)
                {
                    mailCommand = new MvxAsyncCommand(async () => 
                    {
                        try
                        {
                            Device.OpenUri(new Uri("mailto:support@app.example"));
                        }
                        catch { }
                    });
                }
                return mailCommand;
            }
        }
        #endregion

        #region InitSection

        public override async Task Initialize()
        {
            await base.Initialize();
        }

        #endregion

    }
}
