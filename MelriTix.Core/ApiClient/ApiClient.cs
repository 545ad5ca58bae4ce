/*
 * Sends HTTP requests to the backend through a native message handler and turns the JSON replies
 * into typed results. GetResponse, PostResponse and PostPlainResponse each let a parameter object
 * build the HttpRequestMessage, then pass it to GetApiResponse. That method adds the bearer token
 * and headers, sends the request, and wraps either the decoded body or an ApiError in an
 * ApiResponse rather than throwing. The Upload overloads post one part labelled as a JPEG as
 * multipart form data, using the token kept in Preferences, and return the decoded
 * StoredFileResult or null. ExecuteResponseMessage is the shared decoder and chooses gzip, deflate
 * or plain reading from the Content-Encoding header.
 */
using ModernHttpClient;
using MelriTix.Core.Enum;
using MelriTix.Core.Helpers;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelriTix.Core.ApiClient
{
    public class ApiClient
    {
        /// <summary>
        /// The token is stored in Preferences under the key "Token", so all instances share it and
        /// it survives app restarts. Reading it gives an empty string when nothing is stored. Only
        /// the Upload overloads read it; the other calls take their token as an argument.
        /// </summary>
        public static string Token
        {
            get => Preferences.Get(nameof(Token), string.Empty);
            set => Preferences.Set(nameof(Token), value);
        }

        public ApiClient()
        {
        }

        /// <summary>
        /// The parameters build the request, and a non-null httpMethod replaces whatever method
        /// they set.
        /// </summary>
        public async Task<ApiResponse<T>> GetResponse<T>(ApiParameters parameters, string token, HttpMethod httpMethod = null)
        {
            return await GetApiResponse<T>(parameters.GetHttpRequestMessage(), token, httpMethod);
        }

        public async Task<ApiResponse<T>> PostResponse<K, T>(ApiRequestBody<K> parameters, string token, HttpMethod httpMethod = null)
        {
            return await GetApiResponse<T>(parameters.GetHttpRequestMessage(), token, httpMethod);
        }

        public async Task<ApiResponse<T>> PostPlainResponse<T>(ApiRequestPlain parameters, string token, HttpMethod httpMethod = null)
        {
            return await GetApiResponse<T>(parameters.GetHttpRequestMessage(), token, httpMethod);
        }

        /// <summary>
        /// Sends the bytes as form field "image" with the file name image.jpg. The reply is decoded
        /// only on 200, 201 or 202, and any other status gives null. Transport and decoding
        /// exceptions are not caught here and reach the caller.
        /// </summary>
        public async Task<StoredFileResult> Upload(ApiRequestBody<string> parameters, byte[] image) 
        {
            // This client keeps the library's default timeout, unlike the 300 seconds set in
            // GetApiResponse.
            using (var client = new HttpClient(new NativeMessageHandler()))
            {

                MultipartFormDataContent requestContent = new MultipartFormDataContent();
                var imageContent = new ByteArrayContent(image);
                    imageContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                if (!string.IsNullOrEmpty(Token))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                }
                requestContent.Add(imageContent, "image", "image.jpg");

                var requestUri = new Uri(ApiRequestUrl.Combine(parameters.BackendUrl, parameters.MethodName));
                using (var message = await client.PostAsync(requestUri, requestContent))
                {
                    if
                    (
                        message.StatusCode == HttpStatusCode.OK ||
                        message.StatusCode == HttpStatusCode.Accepted
                        || message.StatusCode == HttpStatusCode.Created
                    )
                    {
                        return await ExecuteResponseMessage<StoredFileResult>(message);
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the file through the platform IFileManager and targets api/FileApi/Upload,
        /// escaping both ids into the query; a null id is sent as an empty value. For example,
        /// entityId "a b" becomes entityId=a%20b. The part keeps the file's own name, such as
        /// photo.png for /x/photo.png, but it is still labelled image/jpeg.
        /// </summary>
        public async Task<StoredFileResult> Upload(string filePath, string entityId,string propertyName)
        {

            var fileService = DependencyService.Get<IFileManager>();
            byte[] file = fileService.LoadFileToBufer(filePath, false);
            var apiRequest = new ApiRequestBody<string>(LorverelSettings.BackendUrl, "api/FileApi/Upload?entityId="+ Uri.EscapeDataString(entityId ?? string.Empty) +"&propertyName="+ Uri.EscapeDataString(propertyName ?? string.Empty), null);
         
            return await Upload(apiRequest, file,Path.GetFileName(filePath));
        }

        /// <summary>
        /// Posts in the same way as the two-argument overload, with the given file name.
        /// </summary>
        public async Task<StoredFileResult> Upload(ApiRequestBody<string> parameters, byte[] image ,string fileName)
        {
            using (var client = new HttpClient(new NativeMessageHandler()))
            {
                MultipartFormDataContent requestContent = new MultipartFormDataContent();
                var imageContent = new ByteArrayContent(image);
                imageContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                if (!string.IsNullOrEmpty(Token))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                }
                requestContent.Add(imageContent, "image", fileName);

                var requestUri = new Uri(ApiRequestUrl.Combine(parameters.BackendUrl, parameters.MethodName));
                using (var message = await client.PostAsync(requestUri, requestContent))
                {
                    if
                    (
                        message.StatusCode == HttpStatusCode.OK ||
                        message.StatusCode == HttpStatusCode.Accepted
                        || message.StatusCode == HttpStatusCode.Created
                    )
                    {
                        return await ExecuteResponseMessage<StoredFileResult>(message);
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Failures in sending, status or decoding never throw from here. Each one ends as an
        /// ApiError with Result left at default, so callers must check HasError.
        /// </summary>
        private async Task<ApiResponse<T>> GetApiResponse<T>(HttpRequestMessage requestMessage, string token, HttpMethod httpMethod = null)
        {
            HttpResponseMessage responseMessage = null;
            T responseResult = default;
            ApiError error = null;
            var client = new HttpClient(new NativeMessageHandler());
            // When the timeout expires, the resulting TaskCanceledException lands in the general
            // catch below and is reported with code -66.
            client.Timeout = TimeSpan.FromSeconds(300);

            var start = DateTime.Now;
            if (!string.IsNullOrEmpty(token))
            {
                requestMessage.Headers.Add("Authorization", "Bearer " + token);
            }
            // Compression is only requested when the request carries a body, so a body-less GET
            // does not ask for it.
            if (requestMessage.Content != null)
            {
                requestMessage.Headers.Add("Accept-Encoding", "gzip, deflate");
            }
            if (httpMethod != null)
            {
                requestMessage.Method = httpMethod;
            }
            try
            {
                responseMessage = await client.SendAsync(requestMessage);
                // Only 200, 202 and 201 count as success. Any other code, including 204, is
                // returned as an ApiError that holds the status number and reason phrase.
                if
                (
                    responseMessage.StatusCode == HttpStatusCode.OK ||
                    responseMessage.StatusCode == HttpStatusCode.Accepted
                    || responseMessage.StatusCode == HttpStatusCode.Created
                )
                {
                    responseResult = await ExecuteResponseMessage<T>(responseMessage);
                }
                else
                {
                    error = new ApiError((int)responseMessage.StatusCode, responseMessage.ReasonPhrase);
                }
            }
            catch (HttpRequestException e)
            {
                // HttpRequestException covers connection and send failures; the message keeps the
                // exception text after a fixed prefix.
                error = new ApiError(-100, $"Can not reach the server. {e.Message}");
            }
            catch (SerializationException e)
            {
                error = new ApiError(-100, $"Can not deserialize to {typeof(T)} type. {e.Message}");
            }
            catch (Exception e)
            {
                // This catch-all also receives timeout cancellations and uses code -66.
                error = new ApiError(-66, $"Occured some error. {typeof(T)} {e.Message}");
            }
            finally
            {
                // Runs on both success and failure. It logs the elapsed time to App Center keyed
                // by the request path, e.g. { "/api/items": "time spent =00:00:01.2500000" }. It
                // then disposes the request, response and client, so a request message passed in
                // cannot be sent again.
                var span = DateTime.Now - start;
                var properties = new Dictionary<string, string>()
                                     {
                            { requestMessage.RequestUri.AbsolutePath, "time spent =" + span.ToString()}
                                     };
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Network", properties);
                requestMessage?.Dispose();
                responseMessage?.Dispose();
                client?.Dispose();
            }

            return new ApiResponse<T>(responseResult, error);
        }

        /// <summary>
        /// Returns default(T) when the body stream is empty, e.g. null for a class. Only the first
        /// Content-Encoding value is checked, and it must equal "gzip" or "deflate" exactly. Any
        /// other value, or none, is read as plain JSON.
        /// </summary>
        private static async Task<T> ExecuteResponseMessage<T>(HttpResponseMessage responseMessage)
        {
            T responseResult = default;
            using (var responseStream = await responseMessage.Content.ReadAsStreamAsync())
            {
                if (responseStream.Length > 0)
                {
                    var serializer = new DataContractJsonSerializer(typeof(T));
                    string contentEncoding = responseMessage.Content.Headers.ContentEncoding.FirstOrDefault() ?? "";
                    switch (contentEncoding)
                    {
                        case "gzip":
                            using (GZipStream response = new GZipStream(responseStream, CompressionMode.Decompress))
                            {
                                try
                                {
                                    // On iOS the text is read from the underlying stream rather
                                    // than from the GZipStream, so this code does no decompression
                                    // there.
                                    var stream = Device.RuntimePlatform == Device.iOS
                                    ? response.BaseStream
                                    : response;
                                    using (var reader = new StreamReader(stream))
                                    {
                                        var jsonString = await reader.ReadToEndAsync();
                                        // Only the gzip path uses these settings: date strings are
                                        // not parsed as dates, and DateTime values are converted
                                        // to local time. The deflate and plain paths use
                                        // Newtonsoft defaults.
                                        var settings = new Newtonsoft.Json.JsonSerializerSettings();
                                        settings.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;

                                        settings.DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Local;
                                        responseResult = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonString, settings);
                                    }
                                }
                                catch (Exception ee)
                                {
                                    throw ee;
                                }
                            }
                            break;
                        case "deflate":
                            using (DeflateStream response = new DeflateStream(responseStream, CompressionMode.Decompress))                          
                            {
                                using (var reader = new StreamReader(response))
                                {
                                    var jsonString = await reader.ReadToEndAsync();
                                    responseResult = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonString);
                                }

                            }
                            break;
                        default:
                            using (var reader = new StreamReader(responseStream))
                            {
                                var jsonString = await reader.ReadToEndAsync();
                                responseResult = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonString);
                            }
                            break;
                    }
                }
            }
            return responseResult;
        }
    }
}
