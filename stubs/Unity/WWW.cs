/*
 * Stand-in for Unity's WWW and WWWForm (not Unity's code): a real request with System.Net.Http,
 * begun when the WWW is made. A file:// url reads that file. Requests go through the HTTP proxy
 * that the environment variable UNITY_STANDIN_PROXY names (http://127.0.0.1:PORT reaches the
 * portal stand-in); unset, they go straight out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        public const string ProxyVariable = "UNITY_STANDIN_PROXY";
        private static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
        private readonly Task<KeyValuePair<string, byte[]>> request;

        public WWW(string url) : this(url, (HttpContent)null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.Content())
        {
        }

        internal WWW(string url, HttpContent post)
        {
            request = Fetch(url, post);
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        /// <summary>
        /// Null on success, else the status or the exception's text.
        /// </summary>
        public string error
        {
            get { return request.Result.Key; }
        }

        public byte[] bytes
        {
            get { return request.Result.Value; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        private static async Task<KeyValuePair<string, byte[]>> Fetch(string url, HttpContent post)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    return new KeyValuePair<string, byte[]>(null, await File.ReadAllBytesAsync(url.Substring("file://".Length)));
                }
                HttpRequestMessage message = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
                message.Content = post;
                using (HttpResponseMessage response = await Client().SendAsync(message))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return new KeyValuePair<string, byte[]>(error, body);
                }
            }
            catch (Exception e)
            {
                return new KeyValuePair<string, byte[]>(e.Message, new byte[0]);
            }
        }

        private static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable(ProxyVariable) ?? "";
            lock (clients)
            {
                HttpClient client;
                if (!clients.TryGetValue(proxy, out client))
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    handler.UseProxy = proxy.Length > 0;
                    if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
                    client = new HttpClient(handler);
                    client.Timeout = TimeSpan.FromSeconds(30);
                    clients[proxy] = client;
                }
                return client;
            }
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly MultipartFormDataContent files = new MultipartFormDataContent();
        private bool binary;

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            ByteArrayContent file = new ByteArrayContent(contents);
            // A null mimeType throws here, where Unity falls back to application/octet-stream.
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
            files.Add(file, fieldName, fileName);
            binary = true;
        }

        /// <summary>
        /// multipart/form-data when binary data was added, else url-encoded.
        /// </summary>
        internal HttpContent Content()
        {
            if (!binary) return new FormUrlEncodedContent(fields);
            foreach (KeyValuePair<string, string> field in fields) files.Add(new StringContent(field.Value), field.Key);
            return files;
        }
    }
}
