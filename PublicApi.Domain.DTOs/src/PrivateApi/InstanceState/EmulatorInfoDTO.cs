namespace PrivateApi.Domain.DTOs.InstanceState
{
    public class EmulatorInfoDTO
    {
        public string CameraCount { get; set; }
        public string AdbProperties { get; set; }
        public string SensorsCount { get; set; }
        public string SensorsEventCount { get; set; }
        public string Renderer { get; set; }
    }
}
