namespace PrivateApi.Domain.DTOs.InstanceState
{
    /// <summary>
    /// Answer to a device authentication: the code the device sends with its later requests.
    /// </summary>
    public class InstanceAuthResponseDTO
    {
        public string AuthCode { get; set; }
    }
}
