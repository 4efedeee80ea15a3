// Stand-in for the MvvmCross package: commands that the pages bind to. Parameters are converted
// to the command's type; async commands run without blocking the caller, never run twice at once,
// and log their failures instead of throwing.
namespace MvvmCross.Commands
{
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    public interface IMvxCommand : ICommand
    {
        void Execute();

        void RaiseCanExecuteChanged();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// null gives default(T); an enum or other value becomes its text for a string command; a
        /// string becomes an enum value; anything else goes through Convert.ChangeType.
        /// </summary>
        protected static T ConvertParameter<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }

            if (value is T typed)
            {
                return typed;
            }

            if (typeof(T) == typeof(string))
            {
                return (T)(object)value.ToString();
            }

            if (typeof(T).IsEnum && value is string text)
            {
                return (T)Enum.Parse(typeof(T), text);
            }

            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private int running;

        protected bool IsRunning => Volatile.Read(ref this.running) != 0;

        protected async Task RunAsync(Func<Task> body)
        {
            if (Interlocked.CompareExchange(ref this.running, 1, 0) != 0)
            {
                return;
            }

            this.RaiseCanExecuteChanged();
            try
            {
                await body();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine($"[MvvmCross] command failed: {exception}");
            }
            finally
            {
                Volatile.Write(ref this.running, 0);
                this.RaiseCanExecuteChanged();
            }
        }
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute();
        }

        public void Execute(object parameter)
        {
            if (this.CanExecute(parameter))
            {
                this.execute();
            }
        }

        public void Execute()
        {
            this.Execute(null);
        }
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(ConvertParameter<T>(parameter));
        }

        public void Execute(object parameter)
        {
            this.Execute(ConvertParameter<T>(parameter));
        }

        public void Execute(T parameter)
        {
            if (this.canExecute == null || this.canExecute(parameter))
            {
                this.execute(parameter);
            }
        }

        public void Execute()
        {
            this.Execute(default(T));
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> execute;
        private readonly Func<bool> canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return !this.IsRunning && (this.canExecute == null || this.canExecute());
        }

        public void Execute(object parameter)
        {
            var ignored = this.ExecuteAsync(parameter);
        }

        public void Execute()
        {
            this.Execute(null);
        }

        public Task ExecuteAsync(object parameter = null)
        {
            return this.canExecute == null || this.canExecute() ? this.RunAsync(this.execute) : Task.CompletedTask;
        }
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> execute;
        private readonly Func<T, bool> canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return !this.IsRunning && (this.canExecute == null || this.canExecute(ConvertParameter<T>(parameter)));
        }

        public void Execute(object parameter)
        {
            this.Execute(ConvertParameter<T>(parameter));
        }

        public void Execute(T parameter)
        {
            var ignored = this.ExecuteAsync(parameter);
        }

        public void Execute()
        {
            this.Execute(default(T));
        }

        public Task ExecuteAsync(T parameter)
        {
            return this.canExecute == null || this.canExecute(parameter) ? this.RunAsync(() => this.execute(parameter)) : Task.CompletedTask;
        }
    }
}
