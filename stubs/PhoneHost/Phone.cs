// Phone stand-in: the phone itself. It sets up what a phone head sets up (the Forms platform, the
// MvvmCross container, navigation and presenter, the phone's services), starts the app, and then
// takes the user's commands on its main thread and answers each with the screen as text, once the
// app has settled. Program.Main and the tests both drive the app through this class.
namespace PhoneHost
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.Metrics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using MvvmCross;
    using MvvmCross.Base;
    using MvvmCross.Forms.Presenters;
    using MvvmCross.IoC;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using MvvmCross.Presenters;
    using MvvmCross.ViewModels;
    using Solvavan.Core.Services;
    using Solvavan.Forms.UI;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public class Phone : IMvxFormsViewPresenter, IDisposable
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);
        private static readonly TimeSpan Longest = TimeSpan.FromSeconds(10);

        private readonly MainThread main;
        private readonly Screen screen = new Screen();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly MeterListener http = new MeterListener();
        private readonly List<string> notes = new List<string>();
        private readonly List<Prompt> prompts = new List<Prompt>();
        private PlayerPlatformService player;
        private long lastActivity;
        private long requests;

        public Phone()
        {
            this.main = new MainThread(this.Touch);
            Device.PlatformServices = new PlatformServices(this, this.main);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", this.OnAlert);

            // HTTP requests in flight keep the screen from settling.
            this.http.InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                {
                    listener.EnableMeasurementEvents(instrument);
                }
            };
            this.http.SetMeasurementEventCallback<long>((instrument, change, tags, state) =>
            {
                Interlocked.Add(ref this.requests, change);
                this.Touch();
            });
            this.http.Start();
        }

        public Application FormsApplication { get; private set; }

        /// <summary>
        /// Starts the app and returns its first screen.
        /// </summary>
        public string Start()
        {
            this.Restart();
            return this.Show();
        }

        /// <summary>
        /// Runs one command of the text screen and returns the screen that follows it.
        /// </summary>
        public string Do(string command)
        {
            var line = command.Trim();
            Prompt prompt;
            lock (this.prompts)
            {
                prompt = this.prompts.FirstOrDefault();
            }

            if (prompt != null)
            {
                this.Answer(prompt, line);
            }
            else
            {
                this.OnMain(() => this.Run(line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)));
            }

            return this.Show();
        }

        /// <summary>
        /// Shows the screen until it holds the text, at most for the timeout, and returns it.
        /// </summary>
        public string WaitFor(string text, TimeSpan timeout)
        {
            var end = this.clock.Elapsed + timeout;
            var shown = this.Show(false);
            while (!shown.Contains(text) && this.clock.Elapsed < end)
            {
                Thread.Sleep(100);
                shown = this.Show(false);
            }

            return this.Show();
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");
            this.http.Dispose();
            this.main.Dispose();
        }

        /// <summary>
        /// Shows a line with the next screen: a toast, a dialog, or what another app would do.
        /// </summary>
        internal void Note(string text)
        {
            lock (this.notes)
            {
                this.notes.Add(text);
            }

            this.Touch();
        }

        /// <summary>
        /// Opens a dialog that the next input line answers. A yes/no dialog takes only those two
        /// words; an empty answer to any other closes it without calling it back.
        /// </summary>
        internal void Ask(string question, bool yesNo, Action<string> answer)
        {
            lock (this.prompts)
            {
                this.prompts.Add(new Prompt { Question = question, YesNo = yesNo, Answer = answer });
            }

            this.Touch();
        }

        /// <summary>
        /// Starts the app anew, as after the app process is restarted: a fresh container, services
        /// and Forms application.
        /// </summary>
        internal void Restart()
        {
            this.main.BeginInvoke(() =>
            {
                var ioc = MvxIoCProvider.Initialize();
                ioc.RegisterSingleton<IMvxLogProvider>(new MvxNullLogProvider());
                ioc.RegisterSingleton<IMvxMainThreadDispatcher>(this.main);
                ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
                this.FormsApplication = new FormsApp();
                this.FormsApplication.PageAppearing += (sender, page) =>
                {
                    // A phone's renderer gives the page the screen's size.
                    page.IsPlatformEnabled = true;
                    page.Layout(new Rectangle(0, 0, 360, 640));
                };
                ioc.RegisterSingleton<IMvxViewPresenter>(new CustomFormsPresenter(this));
                ioc.RegisterSingleton<IMessageService>(new MessageService(this));
                ioc.RegisterSingleton<IDialogService>(new DialogService(this));
                ioc.RegisterSingleton<IJobService>(new JobService(this));
                ioc.RegisterSingleton<IDevicePropertiesService>(new DevicePropertiesService());
                ioc.RegisterSingleton<IPlayerPlatformService>(this.player = new PlayerPlatformService(this));
                ioc.RegisterSingleton<IMemoryService>(new MemoryService());
                ioc.RegisterSingleton<ILocalizationService>(new PhoneLocalizationService());
                new Solvavan.Core.App().Initialize();
                ioc.Resolve<IMvxAppStart>().StartAsync().ContinueWith(
                    t => Console.Error.WriteLine($"[phone] the start failed: {t.Exception}"),
                    TaskContinuationOptions.OnlyOnFaulted);
            });
        }

        private void Touch()
        {
            Interlocked.Exchange(ref this.lastActivity, this.clock.ElapsedTicks);
        }

        /// <summary>
        /// Waits until the app has settled, then returns the screen with the notes and the open
        /// dialog; consume = false keeps the notes for the next screen.
        /// </summary>
        private string Show(bool consume = true)
        {
            var start = this.clock.Elapsed;
            while (this.clock.Elapsed - start < Longest
                && (!this.main.IsIdle || Interlocked.Read(ref this.requests) > 0 || ThreadPool.PendingWorkItemCount > 0
                    || this.clock.ElapsedTicks - Interlocked.Read(ref this.lastActivity) < Quiet.TotalSeconds * Stopwatch.Frequency))
            {
                Thread.Sleep(20);
            }

            var text = string.Empty;
            this.OnMain(() => text = this.screen.Render(this.TopPage()));
            lock (this.notes)
            {
                text += string.Concat(this.notes.Select(n => "* " + n + Environment.NewLine));
                if (consume)
                {
                    this.notes.Clear();
                }
            }

            lock (this.prompts)
            {
                return this.prompts.Count == 0 ? text : text + "? " + this.prompts[0].Question + Environment.NewLine;
            }
        }

        /// <summary>
        /// Runs the user's action on the main thread; what it throws, or a main thread that hangs,
        /// is shown instead of ending the phone.
        /// </summary>
        private void OnMain(Action action)
        {
            try
            {
                this.main.Invoke(action, (int)Longest.TotalMilliseconds);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine($"[phone] {exception}");
                this.Note("error: " + exception.Message);
            }
        }

        private Page TopPage()
        {
            var page = this.FormsApplication?.MainPage;
            if (page?.Navigation.ModalStack.Count > 0)
            {
                page = page.Navigation.ModalStack.Last();
            }

            return page is NavigationPage navigation ? navigation.CurrentPage : page;
        }

        private void Run(string[] words)
        {
            var target = words.Length > 1 && int.TryParse(words[1], out var number) ? this.screen.Target(number) : null;
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "tap" when target != null:
                    Screen.Tap(target);
                    break;
                case "type" when target is InputView input:
                    input.Text = words.Length > 2 ? words[2] : string.Empty;
                    break;
                case "enter" when target is Entry entry:
                    entry.SendCompleted();
                    break;
                case "pick" when target is Picker picker && words.Length > 2 && int.TryParse(words[2], out var index):
                    picker.SelectedIndex = index;
                    break;
                case "back":
                    this.Back();
                    break;
                case "next":
                    this.player.Next();
                    break;
                case "tap":
                case "type":
                case "enter":
                case "pick":
                    this.Note($"no element {string.Join(" ", words.Skip(1))} to {words[0]} on this screen");
                    break;
                case "yes":
                case "no":
                    this.Note("no dialog is open");
                    break;
                default:
                    this.Note("commands: tap N, type N text, enter N, pick N index, back, next, yes, no, quit");
                    break;
            }
        }

        /// <summary>
        /// The back key goes to the top page; if it does not take it, a pushed page is closed, and
        /// on a root page the app would close.
        /// </summary>
        private void Back()
        {
            var page = this.TopPage();
            if (page == null || page.SendBackButtonPressed())
            {
                return;
            }

            if (page.Navigation.NavigationStack.Count > 1 && page.BindingContext is IMvxViewModel viewModel)
            {
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(viewModel);
            }
            else
            {
                this.Note("back: the app would close");
            }
        }

        private void Answer(Prompt prompt, string line)
        {
            if (prompt.YesNo && line != "yes" && line != "no")
            {
                this.Note("answer yes or no");
                return;
            }

            lock (this.prompts)
            {
                this.prompts.Remove(prompt);
            }

            if (prompt.YesNo || line.Length > 0)
            {
                this.OnMain(() => prompt.Answer(line));
            }
        }

        /// <summary>
        /// A page's DisplayAlert: printed, and answered by yes (accept) or no (cancel).
        /// </summary>
        private void OnAlert(Page page, AlertArguments alert)
        {
            var buttons = alert.Accept == null ? $"[yes/no: {alert.Cancel}]" : $"[yes: {alert.Accept}] [no: {alert.Cancel}]";
            this.Note($"alert: {alert.Title}: {alert.Message}");
            this.Ask(buttons, true, answer => alert.SetResult(answer == "yes" && alert.Accept != null));
        }

        private class Prompt
        {
            public string Question { get; set; }

            public bool YesNo { get; set; }

            public Action<string> Answer { get; set; }
        }
    }
}
