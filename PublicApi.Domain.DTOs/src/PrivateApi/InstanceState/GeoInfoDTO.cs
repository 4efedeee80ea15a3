namespace PrivateApi.Domain.DTOs.InstanceState
{
    public class GeoInfoDTO
    {
        public string FraudScore { get; set; }
        public string Isp { get; set; }
        public string Organization { get; set; }
        public string Services { get; set; }
        public string Type { get; set; }
    }
}
