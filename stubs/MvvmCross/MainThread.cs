// Stand-in for the MvvmCross package: the UI-thread dispatcher that the host supplies.
namespace MvvmCross.Base
{
    using System;

    public interface IMvxMainThreadDispatcher
    {
        bool IsOnMainThread { get; }

        void ExecuteOnMainThread(Action action);
    }
}
