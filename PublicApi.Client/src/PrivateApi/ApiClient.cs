using System.Threading.Tasks;
using PublicApi.Client;

namespace PrivateApi.Client
{
    /// <summary>
    /// Client for the device-level calls. It sends through PublicApiClient, with the device's
    /// auth code as its bearer token and no refresh token, so an expired code is not refreshed.
    /// </summary>
    public class ApiClient
    {
        private readonly PublicApiClient _client;

        public ApiClient(string authCode)
        {
            _client = new PublicApiClient(authCode, null);
        }

        public async Task<Response<T>> SendRequest<T>(string resource, string method = "GET", object requestBody = null)
        {
            var res = await _client.SendRequest<T>(resource, method, requestBody, false).ConfigureAwait(false);
            return new Response<T>
            {
                Value = res.Value,
                HttpStatus = res.HttpStatus,
                ResponseStatus = res.ResponseStatus,
                ResponseCode = res.ResponseCode,
                ResponseMessage = res.ResponseMessage
            };
        }

        public class Response<T> : PublicApiClient.Response<T>
        {
        }
    }
}
