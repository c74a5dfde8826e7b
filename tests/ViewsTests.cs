/*
 * Exercises the site's Razor views and static art over HTTP: each test sends requests through
 * Site.Send and checks the status, a header or fragments of the returned markup. Page is the
 * shared helper: it fails the test with the path, status code and body unless the answer is 200
 * OK, and otherwise returns the body text. The language test depends on call order: it first
 * requests /en to get a SCKElang cookie, then sends back only that cookie to get the English page.
 */
using System;
using System.Linq;
using System.Net;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Razor views, one test per family, through HTTP against the started site.
    /// </summary>
    public class ViewsTests
    {
        /// <summary>
        /// A Referer header is added only when one is given, so callers that leave it null send a
        /// plain GET.
        /// </summary>
        static string Page(string path, string referer = null)
        {
            var answer = referer == null ? Site.Send("GET", path) : Site.Send("GET", path, null, "Referer: " + referer);
            // The message carries the status number and the body, so a failing view shows its
            // error page in the test output.
            Assert.True(answer.StatusCode == HttpStatusCode.OK, path + " answered " + (int)answer.StatusCode + ": " + answer.Text());
            return answer.Text();
        }

        [Fact]
        public void GetUrlPartialShowsTheRouteValuesAndLinksTheTarget()
        {
            // Requests /en with the site root as referer; the assertions then expect the route
            // values dashboard and Index and an absolute link to /dashboard/Index.
            var body = Page("/en", Site.Url + "/");

            Assert.Contains("<li>dashboard</li>", body);
            Assert.Contains("<li>Index</li>", body);
            Assert.Matches("<a href=\"http://[^\"]+/dashboard/Index\">", body);
        }

        [Fact]
        public void DynamicHelpersIndexShowsADyControlAndTheSeededTextInTheChosenLanguage()
        {
            // No cookie is sent on this request, and the page is expected to hold the Farsi text.
            var farsi = Page("/Dynamic/Helpers");
            Assert.Contains("<h1>Dynamic helpers</h1>", farsi);
            Assert.Contains("<img src=\"/images/shapes/nan.svg\" alt=\"\" />     OK</button>", farsi);
            Assert.Contains("لوروبکس", farsi);

            // Single throws unless exactly one Set-Cookie header starts with SCKElang=, so a
            // missing or repeated language cookie fails here. Split(';')[0] keeps only the
            // name=value pair and drops attributes such as path.
            var lang = Site.Send("GET", "/en", null, "Referer: " + Site.Url + "/").Headers.GetValues("Set-Cookie").Single(x => x.StartsWith("SCKElang="));
            var english = Site.Send("GET", "/Dynamic/Helpers", null, "Cookie: " + lang.Split(';')[0]).Text();
            Assert.Contains("Lorvebex", english);
            Assert.DoesNotContain("لوروبکس", english);
        }

        [Fact]
        public void DyPartialAndItsNewPartialRenderTheControlDefaults()
        {
            // RenderToString hands the view no model; the Dy view then shows a new control's defaults.
            var dy = Page("/Dynamic/Helpers/RenderToString?ViewName=DyButton");
            var viaNew = Page("/Dynamic/Helpers/RenderToString?ViewName=Button");

            Assert.Contains("<button type=\"button\"", dy);
            Assert.Contains("src=\"/images/shapes/nan.svg\"", dy);
            // Comparing the trimmed bodies shows that both view names render the same markup apart
            // from surrounding whitespace.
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
            // Each row pairs a route with one fragment of how its view shows the model; for
            // example, /Submit/Groups/Index/5 must show Key 5.
            Assert.Contains(expected, Page(path));
        }

        [Theory]
        [InlineData("/images/shapes/nan.svg")]
        [InlineData("/images/shapes/garrow.svg")]
        [InlineData("/images/shapes/bodoo.svg")]
        [InlineData("/Images/shapes/7liveRep.svg")]
        public void PlaceholderArtIsServed(string path)
        {
            var answer = Site.Send("GET", path);

            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            Assert.Equal("image/svg+xml", answer.Content.Headers.ContentType.MediaType);
            Assert.Contains("<svg", answer.Text());
        }
    }
}
