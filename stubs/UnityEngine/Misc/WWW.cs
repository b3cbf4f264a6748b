// Stand-in for UnityEngine.WWW (engine stand-in): an HTTP GET with HttpClient that a coroutine can yield on.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts a GET of the URL when constructed. The request goes through the proxy named by the
    /// HTTP_PROXY (or http_proxy) environment variable, read when the request starts; without
    /// one, HttpClient's default proxy settings apply. A coroutine that yields this resumes once
    /// the request has finished.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly HttpClient client;
        private volatile bool done;
        private string errorText;
        private string body;

        private readonly string url;

        public WWW(string url)
        {
            this.url = url;
            string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy");
            var handler = new HttpClientHandler { UseProxy = true };
            if (!string.IsNullOrEmpty(proxy))
            {
                handler.Proxy = new WebProxy(proxy);
            }
            client = new HttpClient(handler);
            Task.Run(Fetch);
        }

        /// <summary>Null on success; otherwise the failure, e.g. "404 Not Found".</summary>
        public string error { get { return done ? errorText : null; } }

        /// <summary>The response body ("" until done).</summary>
        public string text { get { return done ? body ?? "" : ""; } }

        public override bool keepWaiting { get { return !done; } }

        private async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                errorText = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message;
            }
            finally
            {
                client.Dispose();
                done = true;
            }
        }
    }
}
