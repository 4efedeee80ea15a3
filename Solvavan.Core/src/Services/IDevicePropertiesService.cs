/*
 * Contract for reading device identity, properties, camera and sensor details, plus the Google
 * sign-in client settings supplied by the platform side.
 */
using Solvavan.Core.Analytics;

namespace Solvavan.Core.Services
{
    using PrivateApi.Domain.DTOs.InstanceState;

    public interface IDevicePropertiesService
    {
        string GetDeviceId();

        DeviceInfoDTO GetDeviceInfo();

        string GetPropsAll();
        int GetCameraCount();

        string GetCameraIds();

        SensorData GetSensorsData();

        string GoogleAuthClientId { get; }

        string GoogleAuthRedirectUrl { get; }
    }
}
