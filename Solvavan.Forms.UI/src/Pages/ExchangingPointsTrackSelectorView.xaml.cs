/*
 * Page that asks the user to confirm a points exchange for a chosen track before handing the track
 * to the view model. The constructor loads the XAML and then creates SelectCommand. Invoking that
 * command with an item shows a localized yes/cancel alert built from the view model's tariff and
 * the track. Only a yes answer runs TrackClickCommand.
 */
using System;

using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvvmCross.Forms.Presenters.Attributes.MvxContentPagePresentationAttribute(WrapInNavigationPage = true, NoHistory = false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExchangingPointsTrackSelectorView : MvxContentPageBaseMusic<Solvavan.Core.ViewModels.ExchangingPointsTrackSelectorViewModel>
    {
        public ExchangingPointsTrackSelectorView()
		{
			InitializeComponent();

            SelectCommand = new Xamarin.Forms.Command(ItemClick);
        }

        public System.Windows.Input.ICommand SelectCommand { get; }

        private async void ItemClick(object item)
        {
            try
            {
                var track = item as PublicApi.Domain.DTOs.Music.ArtistStreamedTrackDTO;

                var localizationService = MvvmCross.Mvx.IoCProvider.Resolve<Solvavan.Core.Services.ILocalizationService>();

                // The message format gets three arguments in order: the tariff's points with no
                // decimals (149.6 becomes "150"), its listening count, and the track's streaming
                // platform title.
                if (await DisplayAlert(
                    localizationService.GetString("ExchangePointsConfirmDialogTitle"),
                    string.Format(localizationService.GetString("ExchangePointsConfirmDialogMessage"), ViewModel.Tariff.Points.ToString("F0"), ViewModel.Tariff.ListeningCount, track.StreamingPlatformTitle), localizationService.GetString("ExchangePointsConfirmDialogBtnYes"), localizationService.GetString("BtnActionCancel")))
                {
                    // The untyped item itself is forwarded to the view model command, not the cast
                    // track.
                    await ViewModel.TrackClickCommand.ExecuteAsync(item);
                }
            }
            catch
            {
            }
        }
    }
}
