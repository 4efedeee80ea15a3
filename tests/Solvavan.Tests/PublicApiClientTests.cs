using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using PublicApi.Client;
using Xunit;

namespace Solvavan.Tests
{
    /// <summary>
    /// PublicApiClient against a small loopback listener that answers each request with the
    /// status, body and headers the test gives.
    /// </summary>
    public class PublicApiClientTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private Func<HttpListenerRequest, string, (int Status, string Body, string WwwAuthenticate)> answer;

        public PublicApiClientTests()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            var prefix = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", prefix);
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var (status, text, wwwAuthenticate) = answer(context.Request, body);
                context.Response.StatusCode = status;
                if (wwwAuthenticate != null)
                {
                    context.Response.AddHeader("WWW-Authenticate", wwwAuthenticate);
                }
                var bytes = System.Text.Encoding.UTF8.GetBytes(text ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", null);
        }

        [Fact]
        public async Task SuccessReadsTheValue()
        {
            answer = (req, body) => (200, "{\"Level\":3}", null);

            var res = await new PublicApiClient("a", "r").SendRequest<PublicApi.Domain.DTOs.Main.MainInfoViewDTO>("main");

            Assert.True(res.Success());
            Assert.Equal(3, res.Value.Level);
        }

        [Fact]
        public async Task BadRequestGivesReasonAndCode()
        {
            answer = (req, body) => (400, "{\"ResponseStatus\":\"error\",\"ResponseCode\":1414,\"ResponseMessage\":\"User exists\"}", null);

            var res = await new PublicApiClient("a", "r").SendRequest<string>("register", "POST", new { });

            Assert.False(res.Success());
            Assert.Equal(1414, res.ResponseCode);
            Assert.Equal("User exists", res.GetErrorReason());
        }

        [Fact]
        public async Task ServerErrorIsUnknownWithoutReason()
        {
            answer = (req, body) => (500, "boom", null);

            var res = await new PublicApiClient("a", "r").SendRequest<string>("main");

            Assert.True(res.ServerError());
            Assert.Equal("Unknown error", res.ResponseMessage);
            Assert.Null(res.GetErrorReason());
        }

        [Fact]
        public async Task ExpiredTokenIsRefreshedAndTheRequestRetried()
        {
            string refreshBody = null;
            answer = (req, body) =>
            {
                if (req.Url.AbsolutePath == "/auth")
                {
                    refreshBody = body;
                    return (200, "{\"AccessToken\":\"new\",\"ExpiresIn\":60,\"RefreshToken\":\"r\"}", null);
                }
                return req.Headers["Authorization"] == "Bearer new"
                    ? (200, "\"ok\"", null)
                    : (401, "", "Bearer error=\"invalid_token\", error_description=\"The token is expired\"");
            };
            var client = new PublicApiClient("old", "r");

            var res = await client.SendRequest<string>("profile");

            Assert.Equal("ok", res.Value);
            Assert.Equal("new", client.GetAccessToken());
            Assert.Contains("\"GrantType\":\"refresh_token\"", refreshBody);
            Assert.Contains("\"RefreshToken\":\"r\"", refreshBody);
        }
    }
}
