// Stand-in for the MvvmCross package: the app class that registers the start view model, and
// the start itself.
namespace MvvmCross.ViewModels
{
    using System.Threading.Tasks;
    using MvvmCross.Navigation;

    public class MvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Makes TViewModel the first page; a later call replaces an earlier one.
        /// </summary>
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
        }
    }

    public interface IMvxAppStart
    {
        Task StartAsync();
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        public Task StartAsync()
        {
            return Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TViewModel>();
        }
    }
}
