/*
 * Carries two sensor readings, both as strings, as returned by
 * IDevicePropertiesService.GetSensorsData.
 */
namespace Solvavan.Core.Services
{
    public class SensorData
    {
        public SensorData()
        {

        }

        public string SensorsEventCount {
            get;
            set;
        }
        public string SensorsCount {
            get;
            set;
        }
    }
}
