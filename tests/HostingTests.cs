/*
 * Drives the running site over HTTP through Site.Send and checks four things. Web API answers with
 * JSON. The captcha route serves a JPEG and sets its cookie, and a visit with no Referer is
 * redirected to a language path. A six-segment path and the server-side page fetch both reach
 * their controllers. An API failure is written to the error log, which is read back through the
 * logs route. The last test writes a log file under the site's Logs folder and deletes it in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The started site: Web API and the front controller's routes, through HTTP.
    /// </summary>
    public class HostingTests
    {
        [Fact]
        public void WebApiAnswersThroughTheSite()
        {
            var answer = Site.Send("GET", "/api/Sample3/1");

            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            // The body is compared as exact text, so property order, casing and spacing of the
            // serialized model all matter.
            Assert.Equal("{\"Id\":1,\"Name\":\"11\"}", answer.Text());
        }

        [Fact]
        public void CaptchaIsAJpegAndAFirstVisitGoesToTheSecondLanguage()
        {
            var captcha = Site.Send("GET", "/captcha", null, "Referer: " + Site.Url + "/");
            var bytes = captcha.Content.ReadAsByteArrayAsync().Result;

            Assert.Equal(HttpStatusCode.OK, captcha.StatusCode);
            // A JPEG stream starts with the bytes FF D8, so the first two bytes are enough to tell
            // the image format.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { bytes[0], bytes[1] });
            Assert.Contains("SCKECaptchaCode", string.Join(";", captcha.Headers.GetValues("Set-Cookie")));

            // Response.Redirect ends the request with a ThreadAbortException; on a fresh Mono worker thread
            // that sometimes surfaces as a 500 from the controller's constructor, so a 500 is asked again.
            var first = Site.Send("GET", "/captcha");
            // At most five extra requests are made, and only while the answer stays a 500, so a
            // lasting failure still fails the assertion below.
            for (var i = 0; i < 5 && first.StatusCode == HttpStatusCode.InternalServerError; i++) first = Site.Send("GET", "/captcha");
            Assert.Equal(HttpStatusCode.Found, first.StatusCode);
            Assert.Equal("/en", first.Headers.Location.OriginalString);
        }

        [Fact]
        public void SixSegmentsReachSixfoldGetServerContentFetchesAPageAndTheLogsRouteShowsADaysLog()
        {
            var sixfold = Site.Send("GET", "/shop/c/a/1/2/3", null, "Referer: " + Site.Url + "/").Text();
            Assert.Contains("/shop/c/a/1/2/3", sixfold);

            var fetched = Site.Send("GET", "/Base/GetServerContent?url=" + Site.Url + "/Submit/Dashboard", null, "Referer: " + Site.Url + "/");
            Assert.Contains("<h1>Dashboard</h1>", fetched.Text());
            Assert.Contains("SCKEcachedad2=", string.Join(";", fetched.Headers.GetValues("Set-Cookie")));
            Assert.Contains("propskey=", string.Join(";", fetched.Headers.GetValues("Set-Cookie")));

            // An API's error is written to today's log.
            Func<int> logged = () => Site.Send("GET", "/logs/error").Text().Split(new[] { "SubmitAdController.Action" }, StringSplitOptions.None).Length;
            // Splitting on the action name gives one more piece than there are occurrences, so a
            // higher count after the failing POST shows that a new entry was logged.
            var before = logged();
            Site.Send("POST", "/api/SubmitAd/9", "{}");
            Assert.True(logged() > before);
            // the stack trace is shown as text (Mono writes its frames "in <module>:0")
            var entry = Site.Send("GET", "/logs/error").Text().Split(new[] { "SubmitAdController.Action" }, StringSplitOptions.None).Last();
            // The text before the first "<br/>" of the newest entry must have no raw '<', so stack
            // frames written with angle brackets must not reach the page as markup.
            Assert.DoesNotContain("<", entry.Substring(0, entry.IndexOf("<br/>")));

            // The path climbs two folders from the test binaries to the site's Logs folder, and
            // the name's numeric suffix is the key the logs route takes in its last segment.
            var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "007_Prop", "Logs", "err_19000102.htm");
            File.WriteAllText(log, "<div>an error</div>");
            try
            {
                Assert.Equal("<div>an error</div>", Site.Send("GET", "/logs/error/19000102").Text());
                // A neighbouring suffix with no file behind it must answer 404 rather than an
                // empty page.
                Assert.Equal(HttpStatusCode.NotFound, Site.Send("GET", "/logs/error/19000101").StatusCode);
            }
            finally
            {
                File.Delete(log);
            }
        }
    }
}
