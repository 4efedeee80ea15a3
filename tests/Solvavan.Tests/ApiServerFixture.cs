using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ApiServer;
using Microsoft.AspNetCore.Builder;
using MvvmCross.IoC;
using PrivateApi.Domain.DTOs.InstanceState;
using Solvavan.Core;
using Solvavan.Core.Services;
using Solvavan.Core.Songs;
using Xunit;

namespace Solvavan.Tests
{
    /// <summary>
    /// The backend stand-in started in-process on a free loopback port, with short token lives
    /// and every played song counted.
    /// </summary>
    public class ApiServerFixture : IDisposable
    {
        public const int TokenLifetimeSeconds = 2;
        private readonly WebApplication server;
        public string Address { get; }
        public string SettingsFile { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");

        public ApiServerFixture()
        {
            (server, Address) = Start("--TokenLifetimeSeconds", TokenLifetimeSeconds.ToString(), "--MinListenSeconds", "0");
        }

        /// <summary>Starts a server with the settings given, answering at the address returned.</summary>
        public static (WebApplication Server, string Address) Start(params string[] settings)
        {
            var server = Server.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default", "Warning" }.Concat(settings).ToArray());
            server.StartAsync().GetAwaiter().GetResult();
            return (server, server.Urls.First() + "/");
        }

        /// <summary>Points the app at the server and gives the IoC the phone's services.</summary>
        public ApiService NewApiService(TestDevice device)
        {
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", Address);
            Environment.SetEnvironmentVariable("SOLVAVAN_SETTINGS_FILE", SettingsFile);
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IDevicePropertiesService>(device);
            ioc.RegisterSingleton<IJobService>(new TestJobs());
            return new ApiService { NeedSendGeoInfo = false };
        }

        /// <summary>Forgets the last user, signs up a new one and binds the device to it.</summary>
        public static async Task<string> SignUp(ApiService api, TestDevice device)
        {
            api.Clear();
            device.Id = Guid.NewGuid().ToString("N");
            var email = device.Id + "@test.io";
            Assert.True((await api.RegisterUserAsync(email, "secret")).Success());
            Assert.True((await api.AuthenticateDeviceAsync(device.Id)).Success());
            return email;
        }

        /// <summary>Reports that the device finished playing the song, as many times as given.</summary>
        public static async Task<decimal> Listen(ApiService api, PlayerType platform, string track, string artist, int times = 1)
        {
            decimal balance = 0;
            for (var i = 0; i < times; i++)
            {
                var song = new TestSong { Type = platform, Track = track, Artist = artist };
                balance = (await api.SendStateAsync(null, song)).Value.TotalBalance;
            }
            return balance;
        }

        public void Dispose()
        {
            server.StopAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", null);
            Environment.SetEnvironmentVariable("SOLVAVAN_SETTINGS_FILE", null);
            File.Delete(SettingsFile);
        }

        public class TestSong : Song
        {
        }

        public class TestDevice : IDevicePropertiesService
        {
            public string Id { get; set; }
            public string GetDeviceId() => Id;
            public DeviceInfoDTO GetDeviceInfo() => new DeviceInfoDTO { DeviceId = Id };
            public string GetPropsAll() => "";
            public int GetCameraCount() => 1;
            public string GetCameraIds() => "0";
            public SensorData GetSensorsData() => new SensorData { SensorsCount = "0", SensorsEventCount = "0" };
            public string GoogleAuthClientId => "test-client";
            public string GoogleAuthRedirectUrl => "test:/redirect";
        }

        private class TestJobs : IJobService
        {
            public void OpenMarketSelf() { }
            public void EnjoyRequestSetAside(int days, bool lastChance = false, bool hideForever = false) { }
            public bool EnjoyRequestCheck() => false;
            public void Share(string title, string text) { }
            public void CopyToClipboard(string label, string value) { }
            public Tuple<bool, string> CheckApp(string package) => Tuple.Create(false, "");
        }
    }
}
