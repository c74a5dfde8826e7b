using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Razor views, one test per family, through HTTP against the started site (./start.sh up;
    /// PROP_URL overrides the address).
    /// </summary>
    public class ViewsTests
    {
        static readonly string Site = (Environment.GetEnvironmentVariable("PROP_URL") ?? "http://127.0.0.1:8087").TrimEnd('/');

        /// <summary>
        /// One GET over a plain socket (HTTP/1.0, so the answer ends when the connection closes). WebRequest
        /// and HttpClient are not used: once a test in this process has touched System.Web (HttpContext),
        /// Mono answers their configuration lookups from the web configuration and they fail.
        /// </summary>
        static Tuple<HttpStatusCode, string, string> Get(string path, string referer = null)
        {
            var site = new Uri(Site);
            using (var client = new TcpClient(site.Host, site.Port))
            using (var stream = client.GetStream())
            {
                // BaseController.IsMobile reads the User-Agent and fails without one.
                var request = "GET " + path + " HTTP/1.0\r\nHost: " + site.Authority + "\r\nUser-Agent: Mozilla/5.0 (ViewsTests)\r\n"
                    + (referer == null ? "" : "Referer: " + referer + "\r\n") + "\r\n";
                var bytes = Encoding.ASCII.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                var answer = new MemoryStream();
                stream.CopyTo(answer);
                var text = Encoding.UTF8.GetString(answer.ToArray());
                var split = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                var head = text.Substring(0, split).Split(new[] { "\r\n" }, StringSplitOptions.None);
                var status = (HttpStatusCode)int.Parse(head[0].Split(' ')[1]);
                var type = head.Where(h => h.StartsWith("Content-Type:", StringComparison.OrdinalIgnoreCase))
                    .Select(h => h.Substring(13).Trim()).FirstOrDefault();
                return Tuple.Create(status, type, text.Substring(split + 4));
            }
        }

        static string Page(string path, string referer = null)
        {
            var answer = Get(path, referer);
            Assert.True(answer.Item1 == HttpStatusCode.OK, path + " answered " + (int)answer.Item1 + ": " + answer.Item3);
            return answer.Item3;
        }

        [Fact]
        public void GetUrlPartialShowsTheRouteValuesAndLinksTheTarget()
        {
            var body = Page("/en", Site + "/");

            Assert.Contains("<li>dashboard</li>", body);
            Assert.Contains("<li>Index</li>", body);
            Assert.Matches("<a href=\"http://[^\"]+/dashboard/Index\">", body);
        }

        [Fact]
        public void DynamicHelpersIndexOpens()
        {
            Assert.Contains("<h1>Dynamic helpers</h1>", Page("/Dynamic/Helpers"));
        }

        [Fact]
        public void DyPartialAndItsNewPartialRenderTheControlDefaults()
        {
            // RenderToString hands the view no model; the Dy view then shows a new control's defaults.
            var dy = Page("/Dynamic/Helpers/RenderToString?ViewName=DyButton");
            var viaNew = Page("/Dynamic/Helpers/RenderToString?ViewName=Button");

            Assert.Contains("<button type=\"button\"", dy);
            Assert.Contains("src=\"/images/shapes/nan.svg\"", dy);
            Assert.Equal(dy.Trim(), viaNew.Trim());
        }

        [Theory]
        [InlineData("/Submit/Groups/Index/5", "<dt>Key</dt><dd>5</dd>")]
        [InlineData("/Submit/Content/List/Ads?id2=top", "<dt>Value</dt><dd>top</dd>")]
        [InlineData("/Submit/Content/ListItems/Ads?id2=top", "<dt>Key</dt><dd>Ads</dd>")]
        [InlineData("/Submit/Content/Item/Ads?id2=12&hash=h1", "<dt>helper</dt><dd>h1</dd>")]
        [InlineData("/Submit/Content/StaticItem/3?id2=12&hash=h2", "<dt>Value</dt><dd>12</dd>")]
        [InlineData("/Submit/Content/Remove/9", "<dt>Key</dt><dd>9</dd>")]
        [InlineData("/Submit/Categories/Index/7", "<p>Root: 7</p>")]
        [InlineData("/Submit/Categories/CatList/4?rootId=2", "<dt>Category</dt><dd>4</dd>")]
        [InlineData("/Submit/Initialize", "<h1>Initialize</h1>")]
        [InlineData("/Submit/UserCheck", "<h1>User check</h1>")]
        public void SubmitViewShowsItsModel(string path, string expected)
        {
            Assert.Contains(expected, Page(path));
        }

        [Theory]
        [InlineData("/images/shapes/nan.svg")]
        [InlineData("/images/shapes/garrow.svg")]
        [InlineData("/images/shapes/bodoo.svg")]
        [InlineData("/Images/shapes/7liveRep.svg")]
        public void PlaceholderArtIsServed(string path)
        {
            var answer = Get(path);

            Assert.Equal(HttpStatusCode.OK, answer.Item1);
            Assert.Equal("image/svg+xml", answer.Item2);
            Assert.Contains("<svg", answer.Item3);
        }
    }
}
