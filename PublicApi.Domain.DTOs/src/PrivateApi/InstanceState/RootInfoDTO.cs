namespace PrivateApi.Domain.DTOs.InstanceState
{
    public class RootInfoDTO
    {
        public bool HasR { get; set; }
        public string MessageR { get; set; }
    }
}
