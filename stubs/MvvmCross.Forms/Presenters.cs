// Stand-in for the MvvmCross.Forms package: the presenter that shows the page of a view model.
// XxxViewModel is shown by the page type XxxView. A NoHistory page (or one without the attribute)
// becomes the root of a new navigation stack; a WrapInNavigationPage page is pushed onto the
// current one. Page work runs on the host's main thread when a dispatcher is registered.
namespace MvvmCross.Forms.Presenters.Attributes
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxContentPagePresentationAttribute : Attribute
    {
        public bool NoHistory { get; set; }

        public bool WrapInNavigationPage { get; set; }
    }
}

namespace MvvmCross.Forms.Presenters
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using MvvmCross.Base;
    using MvvmCross.Forms.Presenters.Attributes;
    using MvvmCross.Forms.Views;
    using MvvmCross.Presenters;
    using MvvmCross.ViewModels;
    using Xamarin.Forms;

    public interface IMvxFormsViewPresenter
    {
        Application FormsApplication { get; }
    }

    public class MvxFormsPagePresenter : IMvxViewPresenter
    {
        private readonly IMvxFormsViewPresenter platformPresenter;

        public MvxFormsPagePresenter(IMvxFormsViewPresenter platformPresenter)
        {
            this.platformPresenter = platformPresenter;
        }

        private Application FormsApplication => this.platformPresenter.FormsApplication;

        public virtual Task Show(IMvxViewModel viewModel)
        {
            return RunOnMainThread(async () =>
            {
                var page = (Page)Activator.CreateInstance(this.FindPageType(viewModel));
                if (page is IMvxPage mvxPage)
                {
                    mvxPage.ViewModel = viewModel;
                }

                var attribute = page.GetType().GetCustomAttributes<MvxContentPagePresentationAttribute>(true).FirstOrDefault();
                var navigation = this.FormsApplication.MainPage as NavigationPage;
                (navigation?.CurrentPage ?? this.FormsApplication.MainPage)?.SendDisappearing();
                if (attribute != null && attribute.WrapInNavigationPage && !attribute.NoHistory && navigation != null)
                {
                    await navigation.PushAsync(page, false);
                }
                else
                {
                    this.FormsApplication.MainPage = new NavigationPage(page);
                }

                page.SendAppearing();
                return true;
            });
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            return RunOnMainThread(async () =>
            {
                var navigation = this.FormsApplication.MainPage as NavigationPage;
                var top = navigation?.CurrentPage;
                if (!(top is IMvxPage mvxPage) || mvxPage.ViewModel != viewModel || navigation.Navigation.NavigationStack.Count < 2)
                {
                    return false;
                }

                top.SendDisappearing();
                await navigation.PopAsync(false);
                navigation.CurrentPage.SendAppearing();
                return true;
            });
        }

        private static Task<T> RunOnMainThread<T>(Func<Task<T>> work)
        {
            var ioc = Mvx.IoCProvider;
            if (ioc == null || !ioc.CanResolve<IMvxMainThreadDispatcher>())
            {
                return work();
            }

            var dispatcher = ioc.Resolve<IMvxMainThreadDispatcher>();
            if (dispatcher.IsOnMainThread)
            {
                return work();
            }

            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            dispatcher.ExecuteOnMainThread(async () =>
            {
                try
                {
                    done.SetResult(await work());
                }
                catch (Exception exception)
                {
                    done.SetException(exception);
                }
            });
            return done.Task;
        }

        /// <summary>
        /// The ContentPage type named like the view model with "ViewModel" replaced by "View",
        /// looked for in the application's assembly first, then in every loaded assembly.
        /// </summary>
        private Type FindPageType(IMvxViewModel viewModel)
        {
            var name = viewModel.GetType().Name.Replace("ViewModel", "View");
            var assemblies = new[] { this.FormsApplication.GetType().Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies());
            var pageType = assemblies.SelectMany(TypesOf).FirstOrDefault(t => t.Name == name && typeof(ContentPage).IsAssignableFrom(t));
            if (pageType == null)
            {
                throw new InvalidOperationException($"No page {name} is found for {viewModel.GetType().FullName}");
            }

            return pageType;
        }

        private static Type[] TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
