// Stand-in for the MvvmCross package: the log provider that every view model receives.
namespace MvvmCross.Logging
{
    public interface IMvxLogProvider
    {
    }

    public class MvxNullLogProvider : IMvxLogProvider
    {
    }
}
