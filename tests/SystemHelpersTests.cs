/*
 * Exercises helpers under a hand-made HttpContext or an in-memory Web API host: a secure cookie
 * round trip, the time-credit key check, ApiFace's upload dispatch, the typing NewInstanceL1 gives
 * a lenient form, and the CORS setup of WebApiConfig. The probe controllers supply the controllers
 * these paths call, and NoPropertiesXOE with EmptySet gives NewInstanceL1 a context with no stored
 * properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Prop.Foundation.Keys;
using Prop.Models.XObject;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The System helpers of 004/005 and the CORS stand-in, through the code of 005 and 006 that calls them.
    /// </summary>
    public class SystemHelpersTests
    {
        static void NewRequest()
        {
            // Each fact builds its own request and clears HttpContext.Current at the end, so no
            // other test sees it.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
        }

        [Fact, Trait("HttpContext", "HandMade")]
        public void SecureCookieWrittenAsHeaderIsReadBack()
        {
            NewRequest();
            // Mobile true is expected to make States.IsMobile true under the same request.
            new SecureCookie { UserId = 42, Helper = "7", Mobile = true }.Write("states");

            Assert.True(States.IsMobile);
            var back = new SecureCookie().Get("states");
            Assert.Equal(42, back.UserId);
            Assert.Equal("7", back.Helper);
            HttpContext.Current = null;
        }

        [Fact, Trait("HttpContext", "HandMade")]
        public void TimeCreditKeyAcceptsTheKeyItMadeForTheCallerAndRefusesAnother()
        {
            NewRequest();
            var made = TimeCreditKey.GenerateCKey("key-one");

            // A key made for the same name is accepted, and one made for another name is refused.
            Assert.True(TimeCreditKey.CheckKey(made, TimeCreditKey.GenerateCKey("key-one"), true));
            Assert.False(TimeCreditKey.CheckKey(made, TimeCreditKey.GenerateCKey("key-two"), true));
            HttpContext.Current = null;
        }

        [Fact]
        public void ApiFaceUploadHandsItsHelperToUploadOutsideARequest()
        {
            // ApiFace is expected to reach UploadProbeController.Upload, which returns "upload " +
            // 1 + " " + "logo".
            Assert.Equal("upload 1 logo", (string)new ApiFace<UploadProbeController, string, object, Nan, NanEnum, int>().Upload(1, new Nan { Value = "logo" }));
        }

        [Fact]
        public void NewInstanceL1TypesEachValueOfALenientForm()
        {
            var guid = Guid.NewGuid();
            // Unquoted values are typed by their look: 12 as long, 1.5 as float, the date, the
            // GUID, true as a flag, and the TempNote item kept as text "12".
            var form = ("{title:hello, rooms:12, area:1.5, built:2020-01-02, ref:" + guid + ", sold:true, TempNote:12}").JsonTo(new CommunicationBase());

            // NoPropertiesXOE makes every property new rather than looked up, so no database is
            // read.
            var values = new XObject().NewInstanceL1(form, new NoPropertiesXOE()).XValues.ToDictionary(x => x.XProperty.XName.XTerm.Value);

            Assert.Equal("hello", values["title"].XString.Value);
            Assert.Equal(12, values["rooms"].XLong.Value);
            Assert.Equal(1.5, values["area"].XFloat.Value);
            Assert.Equal(new DateTime(2020, 1, 2), values["built"].XDateTime.Value);
            Assert.Equal(guid, values["ref"].XGuid.Value);
            Assert.True(values["sold"].Flag);
            Assert.Equal("12", values["TempNote"].XTemp.Value);
        }

        [Fact]
        public void CorsAddsTheAllowHeadersAndAnswersThePreflight()
        {
            // HttpServer runs the configuration in memory, so no socket is opened.
            var config = new HttpConfiguration();
            Prop.Foundation.UI.WebApiConfig.Register(config);
            using (var client = new HttpClient(new HttpServer(config)))
            {
                var get = new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/CorsProbe/1");
                get.Headers.Add("Origin", "http://elsewhere.example");
                var answer = client.SendAsync(get).Result;
                Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
                Assert.Equal("*", answer.Headers.GetValues("Access-Control-Allow-Origin").Single());

                var preflight = new HttpRequestMessage(HttpMethod.Options, "http://localhost/api/CorsProbe/1");
                preflight.Headers.Add("Origin", "http://elsewhere.example");
                preflight.Headers.Add("Access-Control-Request-Method", "PUT");
                preflight.Headers.Add("Access-Control-Request-Headers", "content-type");
                // The preflight answer echoes the asked method and headers and allows any origin.
                answer = client.SendAsync(preflight).Result;
                Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
                Assert.Equal("*", answer.Headers.GetValues("Access-Control-Allow-Origin").Single());
                Assert.Equal("PUT", answer.Headers.GetValues("Access-Control-Allow-Methods").Single());
                Assert.Equal("content-type", answer.Headers.GetValues("Access-Control-Allow-Headers").Single());
            }
        }
    }

    /// <summary>
    /// An API controller as the site's are made, for the CORS test.
    /// </summary>
    public class CorsProbeController : ApiBaseController<string, object, object, NanEnum, int>
    {
        protected override string Detail(int id)
        {
            // The answer for GET api/CorsProbe/1, so the first request has a route that succeeds.
            return "probe " + id;
        }
    }

    /// <summary>
    /// An API controller with an upload, for the ApiFace test.
    /// </summary>
    public class UploadProbeController : ApiBaseController<string, object, Nan, NanEnum, int>
    {
        protected override dynamic Upload(int id, Nan helper)
        {
            return "upload " + id + " " + helper.Value;
        }
    }

    /// <summary>
    /// XOE holding no properties yet, in memory: NewProperty then makes every property new.
    /// </summary>
    class NoPropertiesXOE : XOE
    {
        readonly DbSet<XProperty> none = new EmptySet<XProperty>();
        /// <summary>
        /// The setter ignores any assignment, so the empty set stays in place.
        /// </summary>
        public override DbSet<XProperty> XProperties { get { return none; } set { } }
    }

    class EmptySet<T> : DbSet<T>, IQueryable<T> where T : class
    {
        /// <summary>
        /// Every IQueryable member below is routed to this empty list, and Include returns the set
        /// itself, so queries built on it run and find nothing.
        /// </summary>
        readonly IQueryable<T> items = new List<T>().AsQueryable();
        public override DbQuery<T> Include(string path) { return this; }
        Type IQueryable.ElementType { get { return items.ElementType; } }
        Expression IQueryable.Expression { get { return items.Expression; } }
        IQueryProvider IQueryable.Provider { get { return items.Provider; } }
        IEnumerator<T> IEnumerable<T>.GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
