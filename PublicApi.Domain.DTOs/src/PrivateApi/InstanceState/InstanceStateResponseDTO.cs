namespace PrivateApi.Domain.DTOs.InstanceState
{
    /// <summary>
    /// Answer to a state upload: the balance the server holds after it.
    /// </summary>
    public class InstanceStateResponseDTO
    {
        public decimal TotalBalance { get; set; }
    }
}
