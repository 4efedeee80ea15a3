// Stand-in for the MvvmCross package: change notification for view models and bound items,
// and the observable collection.
namespace MvvmCross.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using MvvmCross.Base;

    public class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs from the stored one.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            this.RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Raises on the host's main thread when a dispatcher is registered and this is another
        /// thread; otherwise raises at once.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var args = new PropertyChangedEventArgs(propertyName);
            var ioc = Mvx.IoCProvider;
            if (ioc != null && ioc.CanResolve<IMvxMainThreadDispatcher>())
            {
                var dispatcher = ioc.Resolve<IMvxMainThreadDispatcher>();
                if (!dispatcher.IsOnMainThread)
                {
                    dispatcher.ExecuteOnMainThread(() => this.PropertyChanged?.Invoke(this, args));
                    return;
                }
            }

            this.PropertyChanged?.Invoke(this, args);
        }
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }
    }
}
