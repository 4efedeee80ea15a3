// Phone stand-in: the services that a phone head hands in to the app, played plainly. Toasts,
// dialogs and what would open another app are printed on the text screen; a dialog that needs an
// answer asks for it there and makes its call through the app's own services. The player plays
// the opened playlist and, as a platform's music service does, reports its songs to the backend.
namespace PhoneHost
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading.Tasks;
    using MvvmCross;
    using Newtonsoft.Json.Linq;
    using Plugin.Settings;
    using PrivateApi.Domain.DTOs.InstanceState;
    using PrivateApi.Domain.DTOs.Playlist;
    using PrivateApi.Domain.DTOs.Track;
    using PublicApi.Client;
    using Solvavan.Core;
    using Solvavan.Core.Services;
    using Solvavan.Core.Songs;
    using Solvavan.Core.ViewModels;
    using Solvavan.Forms.UI.Services;

    internal class MessageService : IMessageService
    {
        private readonly Phone phone;

        public MessageService(Phone phone)
        {
            this.phone = phone;
        }

        public void ShowToast(string message)
        {
            this.phone.Note("toast: " + message);
        }

        public void ShowToastLong(string message)
        {
            this.phone.Note("toast: " + message);
        }

        public void AddNotification(int id, string title, string shortMessage, string largeMessage = null, string summary = null)
        {
            this.phone.Note($"notification {id}: {title}: {largeMessage ?? shortMessage}");
        }
    }

    internal class DialogService : IDialogService
    {
        private readonly Phone phone;

        public DialogService(Phone phone)
        {
            this.phone = phone;
        }

        private static IApiService Api => Mvx.IoCProvider.Resolve<IApiService>();

        public void ShowChangePasswordDialog()
        {
            this.phone.Note("dialog: change password (an empty answer cancels)");
            this.phone.Ask("New password:", false, password =>
                this.phone.Ask("Repeat the new password:", false, repeat =>
                    this.Report(Api.ChangePasswordAsync(password, repeat), _ => "Password changed")));
        }

        public void ShowInputReferrerDialog()
        {
            this.phone.Note("dialog: who invited you? (an empty answer asks again later, 'never' stops asking)");
            this.phone.Ask("Referrer code:", false, code =>
            {
                if (code == "never")
                {
                    HomeViewModel.HideForeverInputReferrerDialog();
                }
                else
                {
                    this.Report(Api.SetReferrerAsync(code), referrer => "Referrer: " + referrer?.Username);
                }
            });
        }

        public void ShowHintDialog(string id)
        {
            var data = Mvx.IoCProvider.Resolve<ISharedDataService>().SharedData;
            var hint = data.HintItems.FirstOrDefault(h => h.PreferenceName == id);
            if (hint != null)
            {
                this.phone.Note("hint: " + hint.Text);
                this.phone.Ask("Stop showing this hint? (yes/no)", true, answer =>
                {
                    if (answer == "yes")
                    {
                        hint.Enabled = false;
                        data.UpdateHintsUI();
                    }
                });
            }
        }

        public void ShowVPNDialog()
        {
            this.phone.Note("dialog: " + Mvx.IoCProvider.Resolve<ILocalizationService>().GetString("YouAreUsingVPN"));
        }

        public void ShowAlertDialog(string message)
        {
            this.phone.Note("dialog: " + message);
        }

        public void ShowServerDialog(string dataJson)
        {
            var data = JObject.Parse(dataJson);
            this.phone.Note($"dialog: {data.Value<string>("ClientMessage")} {data.Value<string>("NewVersionUrl")}".TrimEnd());
        }

        public void ShowChangeLanguageDialog(string choosedLocale)
        {
            this.phone.Ask($"Change the language to {choosedLocale}? The app restarts. (yes/no)", true, answer =>
            {
                if (answer == "yes")
                {
                    CrossSettings.Current.AddOrUpdateValue(LocalizationService.PrefLocaleStringUserSelected, choosedLocale);
                    this.phone.Restart();
                }
            });
        }

        /// <summary>
        /// An empty answer cancels; otherwise the call's outcome is shown as a toast.
        /// </summary>
        private void Report<T>(Task<PublicApiClient.Response<T>> call, Func<T, string> success)
        {
            call.ContinueWith(t => this.phone.Note("toast: " + (t.IsFaulted ? t.Exception.GetBaseException().Message
                : t.Result.Success() ? success(t.Result.Value) : t.Result.GetErrorReason() ?? "Error " + t.Result.HttpStatus)));
        }
    }

    internal class JobService : IJobService
    {
        private const string EnjoyNextKey = "enjoy_request_next";
        private const string EnjoyLastChanceKey = "enjoy_request_last_chance";
        private readonly Phone phone;

        public JobService(Phone phone)
        {
            this.phone = phone;
        }

        public string Clipboard { get; private set; }

        public void OpenMarketSelf()
        {
            this.phone.Note("opens the app's store page");
        }

        /// <summary>
        /// The request comes back after the given days; hideForever stops it, and lastChance lets
        /// it come back once more only.
        /// </summary>
        public void EnjoyRequestSetAside(int days, bool lastChance = false, bool hideForever = false)
        {
            var next = hideForever ? DateTime.MaxValue : DateTime.UtcNow.AddDays(days);
            CrossSettings.Current.AddOrUpdateValue(EnjoyNextKey, next.ToString("o", CultureInfo.InvariantCulture));
            CrossSettings.Current.AddOrUpdateValue(EnjoyLastChanceKey, lastChance);
        }

        public bool EnjoyRequestCheck()
        {
            var next = CrossSettings.Current.GetValueOrDefault(EnjoyNextKey, null);
            var due = next == null || DateTime.UtcNow >= DateTime.Parse(next, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (due && CrossSettings.Current.GetValueOrDefault(EnjoyLastChanceKey, false))
            {
                this.EnjoyRequestSetAside(0, false, true);
            }

            return due;
        }

        public void Share(string title, string text)
        {
            this.phone.Note($"shares {title}: {text}");
        }

        public void CopyToClipboard(string label, string value)
        {
            this.Clipboard = value;
            this.phone.Note($"copied {label}: {value}");
        }

        public Tuple<bool, string> CheckApp(string package)
        {
            return Tuple.Create(false, string.Empty);
        }
    }

    internal class DevicePropertiesService : IDevicePropertiesService
    {
        public string GoogleAuthClientId => "solvavan-phone.apps.googleusercontent.com";

        public string GoogleAuthRedirectUrl => "com.solvavan.phone:/oauth2redirect";

        /// <summary>
        /// SOLVAVAN_DEVICE_ID, or else 16 hex digits derived from the machine and user names.
        /// </summary>
        public string GetDeviceId()
        {
            var id = Environment.GetEnvironmentVariable("SOLVAVAN_DEVICE_ID");
            if (!string.IsNullOrEmpty(id))
            {
                return id;
            }

            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return string.Concat(hash.Take(8).Select(b => b.ToString("x2")));
            }
        }

        public DeviceInfoDTO GetDeviceInfo()
        {
            return new DeviceInfoDTO { DeviceId = this.GetDeviceId(), Manufacturer = "Solvavan", Model = "Phone stand-in", OsVersion = Environment.OSVersion.VersionString };
        }

        public string GetPropsAll()
        {
            return string.Empty;
        }

        public int GetCameraCount()
        {
            return 0;
        }

        public string GetCameraIds()
        {
            return string.Empty;
        }

        public SensorData GetSensorsData()
        {
            return new SensorData { SensorsCount = "0", SensorsEventCount = "0" };
        }
    }

    internal class PlayerPlatformService : IPlayerPlatformService
    {
        private readonly Phone phone;
        private readonly object gate = new object();
        private List<TrackDTO> tracks = new List<TrackDTO>();
        private int index;
        private PlayerSong current;

        public PlayerPlatformService(Phone phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// Ready unless the setting "player_ready_" + the player's name is false.
        /// </summary>
        public bool CheckPlayerReady(PlayerType player)
        {
            return CrossSettings.Current.GetValueOrDefault("player_ready_" + player, true);
        }

        private static IApiService Api => Mvx.IoCProvider.Resolve<IApiService>();

        public void OpenSettingsNotificationListener()
        {
            this.phone.Note("opens the notification access settings");
        }

        public void OpenSettingsNotificationForPlayer(PlayerType type)
        {
            this.phone.Note($"opens the notification settings of {type}");
        }

        /// <summary>
        /// The player starts the playlist's first track.
        /// </summary>
        public void OpenPlaylistInMusicService(PlayerType type, PlaylistStreamDataDTO playlist)
        {
            this.phone.Note($"{type} plays {playlist.Genre} playlist {playlist.Uri} ({playlist.Tracks?.Count ?? 0} tracks)");
            lock (this.gate)
            {
                this.tracks = playlist.Tracks ?? new List<TrackDTO>();
                this.index = 0;
                this.Play(type, null);
            }
        }

        /// <summary>
        /// The phone's "next": the song that plays ends and the playlist's next track plays; after
        /// the last one, the playlist ends.
        /// </summary>
        public void Next()
        {
            lock (this.gate)
            {
                var previous = this.current;
                if (previous == null)
                {
                    this.phone.Note("next: nothing plays");
                    return;
                }

                previous.End();
                this.index++;
                this.Play(previous.Type, previous);
            }
        }

        public void StartMusicService(PlayerType type)
        {
            this.phone.Note($"starts {type}");
        }

        /// <summary>
        /// Plays the track at the index, if there is one, as the platform's music service sees
        /// it: asks the backend whether it counts, shows it as now playing and uploads the state
        /// with the song that ended.
        /// </summary>
        private void Play(PlayerType type, Song previous)
        {
            var track = this.index < this.tracks.Count ? this.tracks[this.index] : null;
            this.current = track == null ? null : new PlayerSong(type, track);
            if (track != null)
            {
                var check = Api.CheckOurSongAsync(track.Title, track.Artist, track.AlbumTitle).GetAwaiter().GetResult();
                this.current.Status = check.Success() && check.Value != null ? Song.SongStatus.OurSong : Song.SongStatus.NotOurSong;
            }

            var data = Mvx.IoCProvider.Resolve<ISharedDataService>().SharedData;
            foreach (var item in data.SoundServiceItems)
            {
                item.IsActive = track != null && item.Type == type;
            }

            data.PlayingArtist = this.current?.Artist;
            data.PlayingTrack = this.current?.Track;
            data.IsPlayingOurSong = this.current?.Status == Song.SongStatus.OurSong;
            data.IsPlayingService = track != null;
            data.IsEnabledBalanceAnimation = data.IsPlayingOurSong;

            var state = Api.SendStateAsync(this.current, previous).GetAwaiter().GetResult();
            if (state.Success() && state.Value != null)
            {
                data.Balance = state.Value.TotalBalance;
                data.SynchronizeAnimatedBalance();
            }
            else
            {
                this.phone.Note("the state upload failed: " + (state.GetErrorReason() ?? "error " + state.HttpStatus));
            }
        }
    }

    /// <summary>
    /// A track of the opened playlist as the phone's player plays it, timed by its stopwatch.
    /// </summary>
    internal class PlayerSong : Song
    {
        public PlayerSong(PlayerType type, TrackDTO track)
        {
            this.Type = type;
            this.Track = track.Title;
            this.Artist = track.Artist;
            this.Album = track.AlbumTitle;
            this.Duration = 180000;
            this.Playing = true;
            this.SW.Start();
        }

        public void End()
        {
            this.SW.Stop();
            this.Playing = false;
        }
    }

    internal class MemoryService : IMemoryService
    {
        public IStorageState GetStorageState()
        {
            var state = new StorageState();
            state.UpdateData();
            return state;
        }
    }

    /// <summary>
    /// The phone's storage is the drive that holds the temp folder.
    /// </summary>
    internal class StorageState : IStorageState
    {
        public string UsedLocations { get; private set; }

        public long BlockSize => 4096;

        public long UsedBlocks => this.TotalBlocks - this.AvailableBlocks;

        public long AvailableBlocks { get; private set; }

        public long TotalBlocks { get; private set; }

        public double UsedBytes => (double)this.UsedBlocks * this.BlockSize;

        public double UsedKilobytes => this.UsedBytes / 1024;

        public double UsedMegabytes => this.UsedKilobytes / 1024;

        public double UsedGigabytes => this.UsedMegabytes / 1024;

        public double AvailableBytes => (double)this.AvailableBlocks * this.BlockSize;

        public double AvailableKilobytes => this.AvailableBytes / 1024;

        public double AvailableMegabytes => this.AvailableKilobytes / 1024;

        public double AvailableGigabytes => this.AvailableMegabytes / 1024;

        public double TotalBytes => (double)this.TotalBlocks * this.BlockSize;

        public double TotalKilobytes => this.TotalBytes / 1024;

        public double TotalMegabytes => this.TotalKilobytes / 1024;

        public double TotalGigabytes => this.TotalMegabytes / 1024;

        public double PercentUsed => this.TotalBlocks == 0 ? 0 : 100.0 * this.UsedBlocks / this.TotalBlocks;

        public bool UpdateData()
        {
            var drive = new DriveInfo(Path.GetPathRoot(Path.GetTempPath()));
            this.UsedLocations = drive.Name;
            this.TotalBlocks = drive.TotalSize / this.BlockSize;
            this.AvailableBlocks = drive.AvailableFreeSpace / this.BlockSize;
            return true;
        }
    }

    /// <summary>
    /// The texts' language: the locale the user chose, stored in settings, else English.
    /// </summary>
    internal class PhoneLocalizationService : LocalizationService
    {
        private CultureInfo culture;

        public PhoneLocalizationService()
        {
            this.Update();
        }

        public override CultureInfo CurrentCulture => this.culture;

        public override void Update()
        {
            this.culture = new CultureInfo(CrossSettings.Current.GetValueOrDefault(PrefLocaleStringUserSelected, LocaleStringDefault));
        }

        public override void Clear()
        {
            CrossSettings.Current.Remove(PrefLocaleStringUserSelected);
            this.Update();
        }
    }
}
