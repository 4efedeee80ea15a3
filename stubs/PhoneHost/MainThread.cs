// Phone stand-in: the phone's UI thread. One dedicated thread runs queued work in order; it is
// MvvmCross's main-thread dispatcher and, as on a phone, the synchronization context that awaits
// on it come back to.
namespace PhoneHost
{
    using System;
    using System.Collections.Concurrent;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using MvvmCross.Base;

    public class MainThread : SynchronizationContext, IMvxMainThreadDispatcher, IDisposable
    {
        private readonly BlockingCollection<Tuple<Action, bool>> queue = new BlockingCollection<Tuple<Action, bool>>();
        private readonly Action onActivity;
        private readonly Thread thread;
        private int pending;

        public MainThread(Action onActivity)
        {
            this.onActivity = onActivity;
            this.thread = new Thread(this.Run) { IsBackground = true, Name = "main" };
            this.thread.Start();
        }

        public bool IsOnMainThread => Thread.CurrentThread == this.thread;

        /// <summary>
        /// Nothing is queued or running.
        /// </summary>
        public bool IsIdle => Volatile.Read(ref this.pending) == 0;

        public void ExecuteOnMainThread(Action action)
        {
            if (this.IsOnMainThread)
            {
                action();
            }
            else
            {
                this.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Queues the action. Timer and animation ticks pass quiet = true, so they do not keep the
        /// screen from settling.
        /// </summary>
        public void BeginInvoke(Action action, bool quiet = false)
        {
            if (this.queue.IsAddingCompleted)
            {
                return;
            }

            Interlocked.Increment(ref this.pending);
            if (!quiet)
            {
                this.onActivity();
            }

            this.queue.Add(Tuple.Create(action, quiet));
        }

        public void Invoke(Action action, int timeout = Timeout.Infinite)
        {
            this.Invoke(
                () =>
                {
                    action();
                    return true;
                },
                timeout);
        }

        /// <summary>
        /// Runs the function on this thread and waits for its result, or throws a TimeoutException
        /// when the thread does not get to it in time.
        /// </summary>
        public T Invoke<T>(Func<T> function, int timeout = Timeout.Infinite)
        {
            if (this.IsOnMainThread)
            {
                return function();
            }

            var result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            this.BeginInvoke(() =>
            {
                try
                {
                    result = function();
                }
                catch (Exception exception)
                {
                    error = exception;
                }
                finally
                {
                    done.Set();
                }
            });
            if (!done.Wait(timeout))
            {
                throw new TimeoutException("The main thread does not answer");
            }

            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }

            return result;
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            this.BeginInvoke(() => callback(state));
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            this.Invoke(() => callback(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public void Dispose()
        {
            this.queue.CompleteAdding();
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var work in this.queue.GetConsumingEnumerable())
            {
                try
                {
                    work.Item1();
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine($"[phone] {exception}");
                }

                if (!work.Item2)
                {
                    this.onActivity();
                }

                Interlocked.Decrement(ref this.pending);
            }
        }
    }
}
