using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Models;
using Xunit;

namespace RenvaNo.Tests.Core
{
    /// <summary>
    /// How ApiClient turns the backend's answers and failures into results and ApiErrors, against a
    /// small server on 127.0.0.1.
    /// </summary>
    [Collection("Preferences")]
    public class ApiClientTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _url;
        private int _status = 200;
        private string _body = "";
        private string _lastAuthorization;
        private string _lastQuery;

        public ApiClientTests()
        {
            _url = $"http://127.0.0.1:{FreePort()}/";
            _listener.Prefixes.Add(_url);
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                _lastAuthorization = context.Request.Headers["Authorization"];
                _lastQuery = context.Request.Url.Query;
                context.Response.StatusCode = _status;
                var bytes = Encoding.UTF8.GetBytes(_body);
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        public void Dispose() => _listener.Close();

        [Fact]
        public async Task A_successful_answer_gives_its_result_and_the_call_carries_token_and_parameters()
        {
            _body = "{\"IsSuccess\":true}";
            var request = new ApiParameters(_url, "api/Account/Check");
            request.AddParameter("term", "a b");

            var response = await new ApiClient().GetResponse<ResultModel>(request, "token-1");

            Assert.False(response.HasError);
            Assert.True(response.Result.IsSuccess);
            Assert.Equal("Bearer token-1", _lastAuthorization);
            Assert.Equal("?term=a%20b", _lastQuery);
        }

        [Theory]
        [InlineData(404)]
        [InlineData(500)]
        [InlineData(204)]
        public async Task Any_status_but_200_201_202_becomes_an_ApiError_with_that_status(int status)
        {
            _status = status;

            var response = await new ApiClient().GetResponse<ResultModel>(new ApiParameters(_url, "api/x"), null);

            Assert.True(response.HasError);
            Assert.Equal(status, response.Error.StatusCode);
            Assert.Null(response.Result);
        }

        [Fact]
        public async Task An_unreachable_server_becomes_ApiError_minus_100_and_a_bad_body_minus_66()
        {
            var closed = $"http://127.0.0.1:{FreePort()}/";
            var unreachable = await new ApiClient().GetResponse<ResultModel>(new ApiParameters(closed, "api/x"), null);

            _body = "not json";
            var unreadable = await new ApiClient().GetResponse<ResultModel>(new ApiParameters(_url, "api/x"), null);

            Assert.Equal(-100, unreachable.Error.StatusCode);
            Assert.StartsWith("Can not reach the server.", unreachable.Error.ReasonPhrase);
            Assert.Equal(-66, unreadable.Error.StatusCode);
        }
    }
}
