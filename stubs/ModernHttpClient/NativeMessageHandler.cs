// Stand-in for ModernHttpClient's NativeMessageHandler: the phone's own network stack.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace ModernHttpClient
{
    /// <summary>
    /// Sends requests for real, decompressing gzip/deflate replies. A host named in
    /// PhoneStorage.Hosts ("name" → "address:port", or a full "http://address:port") is reached at
    /// that address instead, over plain HTTP unless the mapping names a scheme, with the Host header
    /// still naming the original host. While the phone is offline every send fails.
    /// </summary>
    public class NativeMessageHandler : HttpClientHandler
    {
        public NativeMessageHandler()
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            UseProxy = false;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!PhoneScreen.IsOnline)
                throw new HttpRequestException("The network is unreachable: the phone is offline.");

            var original = request.RequestUri;
            if (!PhoneStorage.Hosts.TryGetValue(original.Host, out var target))
                return await base.SendAsync(request, cancellationToken);

            var address = new Uri(target.Contains("://") ? target : "http://" + target);
            request.RequestUri = new UriBuilder(original) { Scheme = address.Scheme, Host = address.Host, Port = address.Port }.Uri;
            request.Headers.Host = original.Authority;
            try
            {
                return await base.SendAsync(request, cancellationToken);
            }
            finally
            {
                request.RequestUri = original;
            }
        }
    }
}
