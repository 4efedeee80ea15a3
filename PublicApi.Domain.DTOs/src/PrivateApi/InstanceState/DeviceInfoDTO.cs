namespace PrivateApi.Domain.DTOs.InstanceState
{
    public class DeviceInfoDTO
    {
        public string DeviceId { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string OsVersion { get; set; }
    }
}
