using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Text;
using System.Web;
using PublicApi.Domain.DTOs.Authentication;

namespace PublicApi.Client
{
    public class PublicApiClient
    {
        private HttpClient _httpClient;
        private static string BASE_API_URI => Environment.GetEnvironmentVariable("SOLVAVAN_API_URI") ?? Up("gssor9..`oh-``ltrhb-mds.`oh.");

        private string _accessToken;
        private string _refreshToken;

        public static string Up(string input)
        {
            try
            {
                string result = "";
                for (int k = 0; k < input.Length; k++)
                {
                    result += ((char)((input[k])+1)).ToString();
                }
                return result;
            }
            catch { }
            return input;
        }

        public PublicApiClient(string accessToken, string refreshToken)
        {
            _accessToken = accessToken;
            _refreshToken = refreshToken;
            _httpClient = new HttpClient();
            
            _httpClient.DefaultRequestHeaders
                .Add("Authorization", "Bearer " + accessToken);
        }

        public bool IsAuthenticated()
        {
            return !String.IsNullOrEmpty(_accessToken) && !String.IsNullOrEmpty(_refreshToken);
        }

        public string GetAccessToken()
        {
            return _accessToken;
        }

        public async Task<Response<T>> SendRequest<T>(string resource, string method = "GET", object requestBody = null, bool tryRefresh = true)
        {
            Response<T> res = new Response<T>();
            string uri = BASE_API_URI + resource;

            var uriBuilder = new UriBuilder(uri);
            var requestBodyStr = JsonConvert.SerializeObject(requestBody);

            try
            {
                HttpResponseMessage response;
                if (method == "POST")
                {
                    var content = new StringContent(requestBodyStr, Encoding.UTF8, "application/json");
                    response = await _httpClient.PostAsync(uriBuilder.Uri, content).ConfigureAwait(false);
                }
                else if (method == "PUT")
                {
                    var content = new StringContent(requestBodyStr, Encoding.UTF8, "application/json");
                    response = await _httpClient.PutAsync(uriBuilder.Uri, content).ConfigureAwait(false);
                }
                else
                {
                    response = await _httpClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false);
                }

                res.HttpStatus = (int)response.StatusCode;
                var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                /// Check for token expiry
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var tokenExpiredValue = "error=\"invalid_token\", error_description=\"The token is expired\"";
                    if (tryRefresh && response.Headers.WwwAuthenticate.Any(x => x.Scheme == "Bearer" && x.Parameter == tokenExpiredValue))
                    {
                        await RefreshToken().ConfigureAwait(false);
                        return await SendRequest<T>(resource, method, requestBody, false);
                    }
                }
                /// Check for invalid input error
                else if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    try
                    {
                        var errorResponse = JsonConvert.DeserializeObject<Response<string>>(text);
                        res.ResponseCode = errorResponse.ResponseCode;
                        res.ResponseStatus = errorResponse.ResponseStatus;
                        res.ResponseMessage = errorResponse.ResponseMessage;
                    }
                    catch
                    {
                    }
                }
                /// Check for internal server error
                else if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    res.ResponseMessage = "Unknown error";
                }
                else
                {
                    try
                    {
                        res.Value = JsonConvert.DeserializeObject<T>(text);
                    }
                    catch
                    {

                    }
                }
            }
            catch (Exception)
            {
            }
            return res;
        }

        private async Task RefreshToken()
        {
            if (String.IsNullOrEmpty(_refreshToken))
            {
                throw new UnauthorizedAccessException();
            }

            string uri = $"{BASE_API_URI}auth";
            var uriBuilder = new UriBuilder(uri);

            _httpClient.DefaultRequestHeaders.Clear();
            
            var content = new StringContent(JsonConvert.SerializeObject(new AuthenticationRequestDTO
            {
                GrantType = "refresh_token",
                RefreshToken = _refreshToken
            }), Encoding.UTF8, "application/json");
            try
            {
                var response = await _httpClient.PostAsync(uriBuilder.Uri, content).ConfigureAwait(false);
                var jsonTxt = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                AuthenticationResponseDTO resp = JsonConvert.DeserializeObject<AuthenticationResponseDTO>(jsonTxt);

                _accessToken = resp.AccessToken;
                
                _httpClient.DefaultRequestHeaders
                    .Add("Authorization", "Bearer " + resp.AccessToken);
            }
            catch
            {
                throw new UnauthorizedAccessException();
            }
        }

        public class Response<T>
        {
            public T Value { get; set; }
            public int HttpStatus { get; set; }

            /// <summary>
            /// Status code 200-299
            /// </summary>
            public bool Success()
            {
                return HttpStatus >= 200 && HttpStatus < 300;
            }

            /// <summary>
            /// Status code >= 500
            /// </summary>
            public bool ServerError()
            {
                return HttpStatus >= 500;
            }

            public string GetErrorReason()
            {
                string reason = null;
                if (HttpStatus == 400)
                {
                    reason = ResponseMessage;
                }
                return reason;
            }

            /// <summary>
            /// Status message returned by the API
            /// </summary>
            public string ResponseStatus { get; set; }

            /// <summary>
            /// Integer code returned by the API
            /// </summary>
            public int ResponseCode { get; set; }

            /// <summary>
            /// Message returned by the API
            /// </summary>
            public string ResponseMessage { get; set; }
        }
    }
}
