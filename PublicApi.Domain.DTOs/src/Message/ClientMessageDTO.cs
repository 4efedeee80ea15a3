/*
 * Pairs a numeric message code with its text.
 */
namespace PublicApi.Domain.DTOs.Message
{
    public class ClientMessageDTO
    {
        public int MessageCode { get; set; }
        public string MessageText { get; set; }
    }
}
