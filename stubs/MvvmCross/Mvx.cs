// Stand-in for the MvvmCross package: the static entry point to the app's IoC container.
namespace MvvmCross
{
    using MvvmCross.IoC;

    public static class Mvx
    {
        // Set by MvxIoCProvider.Initialize().
        public static IMvxIoCProvider IoCProvider { get; internal set; }
    }
}
