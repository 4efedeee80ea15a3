// Stand-in for the MvvmCross.Forms package: the page that carries a view model as its binding
// context and tells it when it appears and disappears.
namespace MvvmCross.Forms.Views
{
    using MvvmCross.ViewModels;
    using Xamarin.Forms;

    public interface IMvxPage
    {
        IMvxViewModel ViewModel { get; set; }
    }

    public class MvxContentPage<TViewModel> : ContentPage, IMvxPage where TViewModel : class, IMvxViewModel
    {
        private TViewModel viewModel;

        public TViewModel ViewModel
        {
            get
            {
                return this.viewModel;
            }

            set
            {
                this.viewModel = value;
                this.BindingContext = value;
            }
        }

        IMvxViewModel IMvxPage.ViewModel
        {
            get { return this.ViewModel; }
            set { this.ViewModel = (TViewModel)value; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.ViewModel?.ViewAppearing();
            this.ViewModel?.ViewAppeared();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.ViewModel?.ViewDisappearing();
            this.ViewModel?.ViewDisappeared();
        }
    }
}
