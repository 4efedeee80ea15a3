/*
 * Collects device and network signals into DTOs. GetGeoInfo gets the public IP from a JSON echo
 * service and passes it to CharacteristicsIP.Check. GetRootInfo runs the package and file checks
 * in CheckRoot once and caches the result in a static field. GetEmuInfo gathers camera, property and
 * sensor data from IDevicePropertiesService on a background task and caches it the same way. Both
 * cached values last for the life of the process.
 */
using Solvavan.Core.Services;
using MvvmCross;
using Newtonsoft.Json;
using PrivateApi.Domain.DTOs.InstanceState;
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Solvavan.Core.Utils
{
    class PropertiesFactory
    {
        /// <summary>
        /// Shape of the IP echo JSON; only ip is used.
        /// </summary>
        private class MyIpProp
        {
            public MyIpProp() { }

            public string ip { get; set; }
            public string country { get; set; }
            public string cc { get; set; }
        }

        static RootInfoDTO RootInfo = null;

        static EmulatorInfoDTO EmuInfo = null;

        public static GeoInfoDTO GetGeoInfo()
        {
            // If the lookup or the parse fails, ip stays empty and Check still runs with it.
            var ip = "";
            try
            {
                var url = "https://api.myip.com/";

                using (WebClient wc = new WebClient() { Encoding = Encoding.UTF8 })
                {
                    wc.Headers["User-Agent"] = "Mozila/5.0";
                    var json = wc.DownloadString(url);
                    ip = JsonConvert.DeserializeObject<MyIpProp>(json).ip;
                }
            }
            catch { }

            var characteristics = CharacteristicsIP.Check(ip);

            // FraudScore is rebuilt from the integer, so a non-numeric score text is sent as "0".
            return new GeoInfoDTO()
            {
                FraudScore = characteristics.FraudScoreInt.ToString(),
                Isp = characteristics.ISP,
                Organization = characteristics.Organization,
                Services = characteristics.Services,
                Type = characteristics.Type,
            };
        }

        public static RootInfoDTO GetRootInfo()
        {
            // Later calls return the cached object without running the checks again.
            if (RootInfo != null)
            {
                return RootInfo;
            }

            RootInfo = new RootInfoDTO();

            Tuple<bool, string> rootCheck = CheckRoot();
            RootInfo.HasR = rootCheck.Item1;
            RootInfo.MessageR = rootCheck.Item2;

            return RootInfo;
        }

        /// <summary>
        /// The first call starts collection in the background and returns null at once. Later calls
        /// keep returning null until the task has stored its result, and then return the cached
        /// object. If the task throws, nothing is stored and the next call starts a new attempt.
        /// </summary>
        public static EmulatorInfoDTO GetEmuInfo()
        {
            if (EmuInfo != null)
            {
                return EmuInfo;
            }

            Task.Run(() =>
            {
                try
                {
                    var info = new EmulatorInfoDTO();

                    var propertiesService = Mvx.IoCProvider.Resolve<IDevicePropertiesService>();

                    info.CameraCount = propertiesService.GetCameraCount() + "";

                    info.AdbProperties = propertiesService.GetPropsAll();

                    SensorData sensorData = propertiesService.GetSensorsData();
                    info.SensorsCount = sensorData.SensorsCount;
                    info.SensorsEventCount = sensorData.SensorsEventCount;
                    // Renderer is always sent as an empty string.
                    info.Renderer = "";

                    EmuInfo = info;
                }
                catch
                {
                }
            });

            return null;
        }

        /// <summary>
        /// Returns a flag that is true when any check is positive, together with the detail text of
        /// every check, joined in order.
        /// </summary>
        static Tuple<bool, string> CheckRoot()
        {
            var res = "";
            var packages = new[]
            {
            "com.kingroot.kinguser",
            "tech.kingofroo",
            // su
            "com.noshufou.android.su",
            "com.noshufou.android.su.elite",
            "eu.chainfire.supersu",
            "com.koushikdutta.superuser",
            "com.thirdparty.superuser",
            "com.yellowes.su",
            "com.topjohnwu.magisk"};

            var resultRoot = false;

            var paths = new[]
            {
                "/sbin/",
                "/system/bin/",
                "/system/xbin/",
                "/data/local/xbin/",
                "/data/local/bin/",
                "/system/sd/xbin/",
                "/system/bin/failsafe/",
                "/data/local/",
                "/su/bin/",
                "/system/bin/.ext/",
                "/system/usr/we-need-root/",
                "/cache/",
                "/data/",
                "/dev/"
            };

            // Each package name is passed to IJobService.CheckApp, and the flag and text it
            // returns are added to the result.
            var service = Mvx.IoCProvider.Resolve<IJobService>();

            foreach (var item in packages)
            {
                Tuple<bool, string> r = service.CheckApp(item);
                res += r.Item2;
                if (r.Item1)
                    resultRoot = true;
            }
            // Each of the 14 directories is probed for three file names, which makes 42
            // File.Exists checks in all.
            foreach (var curPath in paths)
            {
                Tuple<bool, string> r = CheckExist(curPath + "su");
                res += r.Item2;
                Tuple<bool, string> r1 = CheckExist(curPath + "busybox");
                res += r1.Item2;
                Tuple<bool, string> r2 = CheckExist(curPath + "magisk");
                res += r2.Item2;
                if (r.Item1 || r1.Item1 || r2.Item1)
                    resultRoot = true;
            }
            return new Tuple<bool, string>(resultRoot, res);
        }

        /// <summary>
        /// A found file is reported as its path wrapped in underscores, for example "_/cache/su_".
        /// A missing file, or an exception from File.Exists, gives false and empty text.
        /// </summary>
        static Tuple<bool, string> CheckExist(string path)
        {
            try
            {
                if (System.IO.File.Exists(path))
                    return new Tuple<bool, string>(true, "_" + path + "_");
            }
            catch (Exception) { }
            return new Tuple<bool, string>(false, "");
        }
    }
}
