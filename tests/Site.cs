using System;
using System.Net.Http;
using System.Text;

namespace Tests
{
    /// <summary>
    /// The started site (./start.sh up, as test.sh does): requests as a browser sends them.
    /// </summary>
    static class Site
    {
        public static readonly string Url = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PROP_PORT") ?? "8087");

        /// <summary>
        /// Sends method to path with an optional JSON body and extra headers ("Name: value"); redirects are
        /// not followed. A User-Agent is always sent, as a browser sends one.
        /// </summary>
        public static HttpResponseMessage Send(string method, string path, string json = null, params string[] headers)
        {
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false }) { Timeout = TimeSpan.FromSeconds(120) })
            {
                var request = new HttpRequestMessage(new HttpMethod(method), Url + path);
                request.Headers.TryAddWithoutValidation("User-Agent", "Mozilla/5.0 (Tests)");
                foreach (var header in headers)
                {
                    var colon = header.IndexOf(':');
                    request.Headers.TryAddWithoutValidation(header.Substring(0, colon), header.Substring(colon + 1).Trim());
                }
                if (json != null) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                var answer = http.SendAsync(request).Result;
                answer.Content.LoadIntoBufferAsync().Wait();
                return answer;
            }
        }

        public static string Text(this HttpResponseMessage answer)
        {
            return answer.Content.ReadAsStringAsync().Result;
        }
    }
}
