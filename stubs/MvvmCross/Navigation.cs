// Stand-in for the MvvmCross package: navigation between view models. It builds and prepares the
// view model, starts its Initialize and hands it to the registered presenter, which shows its page.
namespace MvvmCross.Navigation
{
    using System;
    using System.Threading.Tasks;
    using MvvmCross.Presenters;
    using MvvmCross.ViewModels;

    public interface IMvxNavigationService
    {
        Task Navigate<TViewModel>() where TViewModel : IMvxViewModel;

        Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;

        Task<bool> Close(IMvxViewModel viewModel);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        public async Task Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Prepare();
            await Show(viewModel);
        }

        public async Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Prepare(param);
            await Show(viewModel);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            return Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Close(viewModel);
        }

        private static Task Show(IMvxViewModel viewModel)
        {
            // Initialize runs on its own: the page is shown without waiting for it, and its
            // failures are logged, not passed to the caller.
            try
            {
                viewModel.Initialize()?.ContinueWith(
                    t => Log(viewModel, t.Exception.InnerException ?? t.Exception),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception exception)
            {
                Log(viewModel, exception);
            }

            return Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Show(viewModel);
        }

        private static void Log(IMvxViewModel viewModel, Exception exception)
        {
            Console.Error.WriteLine($"[MvvmCross] {viewModel.GetType().Name}.Initialize failed: {exception}");
        }
    }
}

namespace MvvmCross.Presenters
{
    using System.Threading.Tasks;
    using MvvmCross.ViewModels;

    public interface IMvxViewPresenter
    {
        Task Show(IMvxViewModel viewModel);

        Task<bool> Close(IMvxViewModel viewModel);
    }
}
