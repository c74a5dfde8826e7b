/*
 * Drives the Submit area and its object-store APIs end to end by sending requests to the started
 * site and reading the resulting rows back through the XOE model. SubmitSeed runs the FirstTime
 * initialization once for the SubmitTests class through xUnit's class fixture, so every fact sees
 * the seeded ad categories and locations. SubmitTests builds JSON bodies with Cat, Post and Submit
 * and gets an administrator's SecKey through AdminKey. SubmitSaveTests calls the controllers in
 * process under a hand-made HttpContext. Xoe creates users directly in the store, hashes
 * passwords, looks up category ids by term and flattens an object's values for assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using Prop.Models.XObject;
using Prop.Models.XObject.Helpers;
using Prop.UI.Areas.Services.Controllers;
using Prop.UI.Areas.Submit.Controllers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs once before SubmitTests: the ad tree (Initialize/FirstTime).
    /// </summary>
    public class SubmitSeed
    {
        /// <summary>
        /// The initializer sends the request when xUnit builds the fixture, before any SubmitTests
        /// fact runs, and keeps the answer text so the first fact can check it.
        /// </summary>
        public readonly string FirstTime = Site.Send("GET", "/Submit/Initialize/FirstTime").Text();
    }

    /// <summary>
    /// The Submit area and the object-store APIs (api/Submit, api/SubmitAd, api/XObjs) through the started site; rows read
    /// back through the XOE model.
    /// </summary>
    public class SubmitTests : IClassFixture<SubmitSeed>
    {
        readonly SubmitSeed seed;
        /// <summary>
        /// xUnit hands every fact the same fixture instance, so the seed request is made once
        /// rather than once per fact.
        /// </summary>
        public SubmitTests(SubmitSeed seed) { this.seed = seed; }

        [Fact]
        public void FirstTimeSeedsTheAdCategoriesAndTheIranLocations()
        {
            Assert.Equal("append", seed.FirstTime);
            using (var xoe = new XOE())
            {
                // Xoe.Category gives the stored Name of the category, which child rows hold in
                // Parent.
                var ads = Xoe.Category("Ads");
                Assert.Contains("خرید", xoe.XCategories.Where(c => c.Parent == ads).Select(c => c.XName.XTerm.Value).ToList());
                // Single throws on zero or several matches, so a seed that stored Iran twice fails
                // here.
                var iran = xoe.XLocations.Single(l => l.XName.XTerm.Value == "Iran");
                // The seed is expected to hang Iran under a location named Ads and give it four
                // entries through XLocations1.
                Assert.Equal("Ads", iran.XLocation1.XName.XTerm.Value);
                Assert.Equal(4, iran.XLocations1.Count);
                // Sorting with the default comparer makes the check independent of the order rows
                // come back in.
                Assert.Equal(new[] { "اسلام شهر", "تهران" }, iran.XLocations1.Single(l => l.XName.XTerm.Value == "تهران")
                    .XLocations1.Select(l => l.XName.XTerm.Value).OrderBy(x => x));
            }
        }

        [Fact]
        public void CategoriesSubmitInsertsANewBranchAndUpdatesAStoredCategory()
        {
            // The GUID suffix keeps the Single lookups below from matching rows left by other
            // runs.
            var name = "cat-" + Guid.NewGuid().ToString("N");
            // The ids 10000001 and 10000002 are ids the client makes up; the child names its
            // parent as "#sub_items_10000001", and parent 0 becomes "#sub_items_0", which is
            // expected to store a null Parent. An empty answer means success.
            Assert.Equal("", Post("/Submit/Categories/Submit", "{\"cats\":[" + Cat(10000001, name, 0, "/images/ok.svg") + ","
                + Cat(10000002, name + "-child", 10000001, "no.svg") + "]}"));

            long parent;
            using (var xoe = new XOE())
            {
                var stored = xoe.XCategories.Single(c => c.XName.XTerm.Value == name);
                var child = stored.XCategories1.Single();
                // The stored id is kept so the next submit updates this row instead of inserting a
                // new one.
                parent = stored.Name;
                Assert.Null(stored.Parent);
                // Worked values: "priority":2 is stored as 2d, engname name + "-en" lands in
                // SecLangName, show "/images/ok.svg" gives Visible true, and img_image sent as
                // Site.Url + "/xim/a.png" is stored without the site prefix.
                Assert.Equal(new object[] { true, 2d, name + "-en", "/xim/a.png" }, new object[] { stored.Visible, stored.Priority, stored.SecLangName, stored.Shape });
                Assert.Equal(new object[] { name + "-child", false }, new object[] { child.XName.XTerm.Value, child.Visible });
            }

            // Sending the stored id back renames the row, and "no.svg" switches it to not visible.
            Post("/Submit/Categories/Submit", "{\"cats\":[" + Cat(parent, name + "-renamed", 0, "no.svg") + "]}");
            using (var xoe = new XOE())
                Assert.Equal(new { Value = name + "-renamed", Visible = (bool?)false }, xoe.XCategories.Where(c => c.Name == parent).Select(c => new { c.XName.XTerm.Value, c.Visible }).Single());
        }

        [Fact]
        public void CategoriesRemoveDropsTheCategoryAndItsObjectMapsButKeepsChildrenAndObjects()
        {
            var cat = Xoe.Category("ارتباطات");
            // An object mapped to the category, so the removal can be checked to drop the map
            // while keeping the object.
            var obj = Submit("{\"Part\":0,\"Cats\":[" + cat + "],\"Data\":\"{}\"}");
            // The category is sent with its stored id under the root, and a new child is added
            // under it through "#sub_items_" plus that id.
            Post("/Submit/Categories/Submit", "{\"cats\":[{\"id\":" + cat + ",\"name\":\"ارتباطات\",\"parent\":\"#sub_items_0\",\"show\":\"no.svg\"},"
                + "{\"id\":10000001,\"name\":\"under-" + cat + "\",\"parent\":\"#sub_items_" + cat + "\",\"show\":\"no.svg\"}]}");

            Assert.Equal("success", Site.Send("GET", "/Submit/Categories/Remove/" + cat).Text());
            using (var xoe = new XOE())
            {
                // Both the category row and every object map that points to it must be gone.
                Assert.False(xoe.XCategories.Any(c => c.Name == cat) || xoe.XCategoryObjectMaps.Any(m => m.Category == cat));
                Assert.True(xoe.XObjects.Any(o => o.Id == obj));
                // The child survives the removal and still holds the removed id as its Parent.
                Assert.Equal(cat, xoe.XCategories.Single(c => c.XName.XTerm.Value == "under-" + cat).Parent);
            }
            // The orphaned child still takes new objects, and the map must lead back to its term.
            var late = Submit("{\"Part\":0,\"Cats\":[" + Xoe.Category("under-" + cat) + "],\"Data\":\"{}\"}");
            using (var xoe = new XOE()) Assert.Equal("under-" + cat, xoe.XCategoryObjectMaps.Single(m => m.Object == late).XCategory.XName.XTerm.Value);
        }

        [Fact]
        public void DashboardMakesADraftAndLoadsItByIdOrByTheCacheHeader()
        {
            // Without the cache header, Dashboard makes a new draft and shows its id in a dt/dd
            // pair, which the regex reads.
            var made = Site.Send("GET", "/Submit/Dashboard");
            var id = long.Parse(Regex.Match(made.Text(), "<dt>Id</dt><dd>(\\d+)</dd>").Groups[1].Value);
            // The SCKEcachedad2 header carries the draft id as Helper, for the client to send
            // back.
            Assert.Contains("\"Helper\":\"" + id + "\"", made.Headers.GetValues("SCKEcachedad2").Single());
            // NewInstanceL1 stores the order "08" as the number 8
            Assert.Equal(new[] { "blue", "8", "ثبت اطلاعات آگهی مورد نظر" }, new[] { "color", "order", "title" }.Select(x => Xoe.Values(id)[x]));

            // Sending that header back must show the same draft, and this time no header is
            // issued.
            var cached = Site.Send("GET", "/Submit/Dashboard", null, "SCKEcachedad2: {\"Helper\":\"" + id + "\"}");
            Assert.Contains("<dt>Id</dt><dd>" + id + "</dd>", cached.Text());
            Assert.False(cached.Headers.Contains("SCKEcachedad2"));
            Assert.Contains("<dt>Id</dt><dd>" + id + "</dd>", Site.Send("GET", "/Submit/Dashboard/Index/" + id).Text());
            // SaveProperties echoes "Success" followed by the data text; the second save at 130
            // replaces the 120 rather than adding a value.
            Assert.Equal("Success{price:120}", Site.Send("GET", "/Submit/Dashboard/SaveProperties/" + id + "?data={price:120}").Text());
            Site.Send("GET", "/Submit/Dashboard/SaveProperties/" + id + "?data={price:130}");
            Assert.Equal("130", Xoe.Values(id)["price"]);
            // In a POST the data comes as a JSON string, and the echo comes back HTML-encoded:
            // quotes as &#39; and angle brackets as &lt; and &gt;.
            Assert.Equal("Success{note:&#39;&lt;b&gt;new&lt;/b&gt;&#39;}", Post("/Submit/Dashboard/SaveProperties/" + id, "{\"data\":\"{note:'<b>new</b>'}\"}"));
        }

        [Fact]
        public void SignInTakesTheKeyIndexKeptOnceAndWritesTheUserAndAdminCookies()
        {
            var name = "boss" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The admin flag stores an AdministratorKey with the user, which the admin sign-ins in
            // these tests need.
            var id = Xoe.NewUser(name, "secret1", true);
            var key = Guid.NewGuid();
            // The password is sent as "Admin" plus the stored one; with that prefix the sign-in
            // writes the admin cookie, while the plain password in the next fact does not.
            var signIn = "/Submit/SignUp/SignIn?user=" + name + "&pass=Adminsecret1&ikey=" + key;
            // SignUp Index has not seen this key yet, so SignIn refuses it.
            Assert.Equal("try again after 5 sec!", Site.Send("GET", signIn).Text());

            // Index with the key registers it, which lets exactly one SignIn use it.
            Assert.Contains("<h1>Sign up</h1>", Site.Send("GET", "/Submit/SignUp/Index?key=" + key).Text());
            var signed = Site.Send("GET", signIn);
            Assert.Equal("success", signed.Text());
            // The key is used up, so a repeat of the same SignIn is refused again.
            Assert.Equal("try again after 5 sec!", Site.Send("GET", signIn).Text());

            // Only the name=value pairs are kept, joined the way a Cookie header sends them.
            var cookies = Cookies(signed);
            Assert.Contains("\"UserId\":" + id + ",", cookies);
            // With both cookies, action 0 with an empty body answers exactly this
            // no-break-space-prefixed "admin".
            Assert.Equal("\"\u00A0admin\"", Post("/api/SubmitAd/0", "{}", "Cookie: " + cookies));
            // SignIn's own activity stamp (a session Save, asked for no SecKey) logs the user in
            Assert.Equal("\"\u00A0login\"", Post("/api/SubmitAd/0", "{}", "Cookie: " + Regex.Match(cookies, "SCKEUser01=[^;]*").Value));
            Assert.Contains("<h1>Panel</h1>", Site.Send("GET", "/Submit/SignUp/Panel", null, "Cookie: " + cookies).Text());
            // The ikey of the sign-in is not a SecKey, so action 1 refuses it.
            Assert.Equal("\"denied\"", Post("/api/SubmitAd/1", "{\"SecKey\":\"" + key + "\",\"ObjId\":" + id + "}", "Cookie: " + cookies));
            // The AdminKey inside the admin cookie's JSON is the SecKey action 1 accepts, together
            // with a Referer on the Panel page; it answers "success" followed by the id.
            var adminKey = Regex.Match(cookies, "\"AdminKey\":\"([0-9a-f-]{36})\"").Groups[1].Value;
            Assert.Equal("\"success" + id + "\"", Post("/api/SubmitAd/1", "{\"SecKey\":\"" + adminKey + "\",\"ObjId\":" + id + "}",
                "Cookie: " + cookies, "Referer: " + Site.Url + "/Submit/SignUp/Panel"));
        }

        [Fact]
        public void SignInRefusesAWrongPasswordAndAPlainPasswordGetsNoAdminCookie()
        {
            var name = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Xoe.NewUser(name, "secret2", true);
            // Each attempt registers a fresh key through SignUp first, because a key serves only
            // one SignIn.
            Func<string, HttpResponseMessage> signIn = pass =>
            {
                var key = Guid.NewGuid();
                Site.Send("GET", "/Submit/SignUp?key=" + key);
                return Site.Send("GET", "/Submit/SignUp/SignIn?user=" + name + "&pass=" + pass + "&ikey=" + key);
            };

            var wrong = signIn("secret3");
            // A wrong password comes back as status 500 with the message in the body.
            Assert.Equal(HttpStatusCode.InternalServerError, wrong.StatusCode);
            Assert.Contains("User Is not Available!", wrong.Text());
            var plain = Cookies(signIn("secret2"));
            // The plain password signs in, but without the SCKEAdmin01 cookie.
            Assert.DoesNotContain("SCKEAdmin01", plain);
            // The plain user's cookies are still enough for Submit, which asserts success itself.
            Submit("{\"Part\":0,\"Data\":\"{}\"}", "Cookie: " + plain);
        }

        [Fact]
        public void SignUpOutResetsTheCookiesAndGoesBackToIndex()
        {
            // Out answers with a redirect to Index.
            var answer = Site.Send("GET", "/Submit/SignUp/Out");

            Assert.Equal("/Submit/SignUp", answer.Headers.Location.OriginalString);
            // The user cookie is reset to unverified with UserId 0, while the admin cookie stays
            // unverified but carries a newly made GUID as AdminKey.
            Assert.Contains("SCKEUser01={\"IsVerify\":false,\"AdminKey\":null,\"UserId\":0,", Cookies(answer));
            Assert.Matches("SCKEAdmin01={\"IsVerify\":false,\"AdminKey\":\"[0-9a-f-]{36}\"", Cookies(answer));
        }

        [Fact]
        public void SubmitCreatesAnObjectAndUpdateMovesChangedValuesToTheLog()
        {
            long sell = Xoe.Category("فروش"), rent = Xoe.Category("اجاره");
            // The priority array's second entry, 5, is expected in P1; the update further down
            // sends no priorities and P1 stays 5.
            var id = Submit("{\"Part\":0,\"Cats\":[" + sell + "],\"Priorities\":[0,5],\"Data\":\"{title:'first car',rooms:3,show:true,note:'" + new string('x', 31) + "'}\"}");
            var values = Xoe.Values(id);
            // ValueFace shows each typed value as text: the number as "3" and the flag as "True".
            Assert.Equal(new[] { "first car", "3", "True", new string('x', 31) }, new[] { "title", "rooms", "show", "note" }.Select(x => values[x]));

            // An update is a Submit that carries Id; its category list replaces the stored map
            // with rent.
            Assert.Equal("\"success|" + id + "\"", Post("/api/Submit/" + Guid.NewGuid(), "{\"Id\":" + id + ",\"Part\":0,\"Cats\":[" + rent + "],\"Data\":\"{title:'second car',rooms:4}\"}"));
            // An empty Cats leaves the map as it is, since the single map is still rent further
            // down, and only rooms changes.
            Submit("{\"Id\":" + id + ",\"Part\":0,\"Cats\":[],\"Data\":\"{rooms:5}\"}");
            using (var xoe = new XOE())
            {
                var obj = xoe.XObjects.Single(o => o.Id == id);
                // Worked values: partition 0, P1 5 from the first submit, and the one category
                // from the first update.
                Assert.Equal(new object[] { 0, 5d, rent }, new object[] { obj.Partition, obj.XPriority.P1, obj.XCategoryObjectMaps.Single().Category });
                // Replaced values become log rows with Log_Object set and Object null: "first car"
                // and 3 from the first update, 4 from the second, sorted to "3","4","first car".
                Assert.Equal(new[] { "3", "4", "first car" }, xoe.XValues.Where(v => v.Log_Object == id && v.Object == null).ToList().Select(v => v.Face<ValueFace, XValue>().Value.ToString()).OrderBy(x => x));
            }
            Assert.Equal(new[] { "second car", "5" }, new[] { "title", "rooms" }.Select(x => Xoe.Values(id)[x]));
            // An Id with no stored object answers with an Id:NotFound text instead of success.
            Assert.Contains("Id:NotFound", Post("/api/Submit/" + Guid.NewGuid(), "{\"Id\":-5,\"Part\":0,\"Data\":\"{}\"}"));
        }

        [Fact]
        public void XObjsFiltersByTermFlagCategoryAndPartitionAndOrdersByPriority()
        {
            // A unique word, so every search below matches only this fact's objects.
            var word = Guid.NewGuid().ToString("N").Substring(0, 10);
            var sell = Xoe.Category("فروش");
            // a is in partition 0, filed under sell, with P1 2 and shown true; b is its child with
            // P1 1 and shown false; c is in partition 10321.
            var a = Submit("{\"Part\":0,\"Cats\":[" + sell + "],\"Priorities\":[0,2],\"Data\":\"{word:'a" + word + "',shown:true}\"}");
            var b = Submit("{\"Part\":0,\"Priorities\":[0,1],\"Parent\":" + a + ",\"Data\":\"{word:'b" + word + "',shown:false}\"}");
            var c = Submit("{\"Part\":10321,\"Data\":\"{word:'c" + word + "'}\"}");
            // The query asks for 10 rows from index 0 with the word property as output, and the
            // regex collects each "o" id in answer order.
            Func<string, string> ids = query => string.Join(",", Regex.Matches(Site.Send("GET", "/api/XObjs?c=10&i=0&o=word&" + query).Text(), "\"o\":(\\d+)")
                .Cast<Match>().Select(m => m.Groups[1].Value));

            // These assertions treat p=Temp as partition 0: pr=p1 sorts by P1 ascending, so b (1)
            // comes before a (2).
            Assert.Equal(b + "," + a, ids("p=Temp&s=*" + word + "*&pr=p1"));
            Assert.Equal(a + "," + b, ids("p=Temp&s=*" + word + "*&pr=!p1&f=@word"));
            // spf=word limits the term match to that property, so the exact term "b"+word finds
            // only b.
            Assert.Equal("" + b, ids("p=Temp&s=b" + word + "&spf=word"));
            Assert.Equal("" + c, ids("p=10321&s=*" + word));
            // With p=All the term is matched against the id itself.
            Assert.Equal("" + a, ids("p=All&s=" + a));
            Assert.Equal("" + a, ids("p=Temp&s=*" + word + "*&f=shown"));
            Assert.Equal("" + b, ids("p=Temp&s=*" + word + "*&f=!shown"));
            Assert.Equal("" + a, ids("p=Temp&s=*" + word + "*&cat=" + sell));
            // With word,missing as outputs, a has no "missing" value, so it is left out; with a
            // trailing "?" that output is optional and comes back as an empty string.
            Assert.Equal("", ids("p=Temp&s=" + a + "&o=word,missing"));
            Assert.Contains("\"p\":[\"a" + word + "\",\"\"]", Site.Send("GET", "/api/XObjs?c=10&i=0&p=Temp&s=" + a + "&o=word,missing?").Text());
            Assert.Equal("[]", Site.Send("GET", "/api/XObjs?c=10&i=0&p=Temp&s=" + a).Text()); // no outputs asked: no row is complete

            // an encoded ampersand is part of the term
            var d = Submit("{\"Part\":0,\"Data\":\"{word:'d&" + word + "'}\"}");
            Assert.Equal("" + d, ids("p=Temp&s=*%26" + word + "*"));
        }

        [Fact]
        public void SubmitAdClearRemovesTheNamedValues()
        {
            var n = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The suffixed names keep these properties apart from every other object's.
            var id = Submit("{\"Part\":0,\"Data\":\"{a" + n + ":one,b" + n + ":two,c" + n + ":three}\"}");

            // Without a SecKey, action 2 is denied.
            Assert.Equal("\"denied\"", Post("/api/SubmitAd/2", "{\"ObjId\":" + id + ",\"Data\":\"{a" + n + ":1}\"}"));
            // The value named in Data and the one named in Part are both removed, so only the c
            // property stays.
            Assert.Equal("\"success\"", Post("/api/SubmitAd/2", "{\"SecKey\":\"" + AdminKey() + "\",\"ObjId\":" + id + ",\"Data\":\"{a" + n + ":1}\",\"Part\":\"b" + n + "\",\"Html\":\"x\"}"));
            Assert.Equal(new[] { "c" + n }, Xoe.Values(id).Keys.ToArray());
        }

        [Fact]
        public void SubmitAdDeleteMovesTheObjectToDeletedAndKeepsItsPartition()
        {
            var id = Submit("{\"Part\":10322,\"Data\":\"{}\"}");

            // Delete (action 3) is denied without a SecKey.
            Assert.Equal("\"denied\"", Post("/api/SubmitAd/3", "{\"ObjId\":" + id + "}"));
            Assert.Equal("\"success\"", Post("/api/SubmitAd/3", "{\"SecKey\":\"" + AdminKey() + "\",\"ObjId\":" + id + "}"));
            // Once deleted the object sits in partition 5, and its former partition is kept as a
            // "Partition" value.
            using (var xoe = new XOE()) Assert.Equal(5, xoe.XObjects.Single(o => o.Id == id).Partition);
            Assert.Equal("10322", Xoe.Values(id)["Partition"]);
        }

        [Fact]
        public void SubmitAdHideAllTurnsShowOffInThePartition()
        {
            // One shown object, a parent without show, and a shown child, all in partition 10323.
            var id = Submit("{\"Part\":10323,\"Data\":\"{show:true}\"}");
            var parent = Submit("{\"Part\":10323,\"Data\":\"{title:'p2'}\"}");
            var child = Submit("{\"Part\":10323,\"Parent\":" + parent + ",\"Data\":\"{title:'c2',show:true}\"}");

            // Hide-all (action 4) is denied without a SecKey.
            Assert.Equal("\"denied\"", Post("/api/SubmitAd/4", "{\"Partition\":\"10323\"}"));
            Assert.Equal("\"success\"", Post("/api/SubmitAd/4", "{\"SecKey\":\"" + AdminKey() + "\",\"Partition\":\"10323\"}"));
            // After hiding, f=!show lists both shown objects, and f=show no longer lists the
            // child.
            var hidden = Site.Send("GET", "/api/XObjs?c=10&i=0&o=show&p=10323&f=!show").Text();
            Assert.Contains("\"o\":" + id + ",", hidden);
            Assert.Contains("\"o\":" + child + ",", hidden);
            Assert.DoesNotContain("\"o\":" + child + ",", Site.Send("GET", "/api/XObjs?c=10&i=0&o=show&p=10323&f=show").Text());
        }

        [Fact]
        public void SubmitAdCatEditRenamesTheCategoryTerm()
        {
            var cat = Xoe.Category("پزشکی");

            // Rename (action 5) is denied without a SecKey.
            Assert.Equal("\"denied\"", Post("/api/SubmitAd/5", "{\"CatTerm\":" + cat + ",\"CatEdit\":\"Medical\"}"));
            Assert.Equal("\"success\"", Post("/api/SubmitAd/5", "{\"SecKey\":\"" + AdminKey() + "\",\"CatTerm\":" + cat + ",\"CatEdit\":\"Medical\"}"));
            // The category id sent as CatTerm matches the term row through its ValueId.
            using (var xoe = new XOE()) Assert.Equal("Medical", xoe.XTerms.Single(t => t.ValueId == cat).Value);
        }

        static string Cat(long id, string name, long parent, string show)
        {
            // The parent goes as "#sub_items_" plus its id (0 for the root), the image as an
            // absolute site URL, and the priority is always 2 with engname name + "-en".
            return "{\"id\":" + id + ",\"name\":\"" + name + "\",\"engname\":\"" + name + "-en\",\"priority\":2,\"parent\":\"#sub_items_" + parent
                + "\",\"img_image\":\"" + Site.Url + "/xim/a.png\",\"show\":\"" + show + "\"}";
        }

        static string Post(string path, string json, params string[] headers)
        {
            // Extra headers are passed as raw "Name: value" strings, and only the body text is
            // returned.
            return Site.Send("POST", path, json, headers).Text();
        }

        static long Submit(string json, params string[] headers)
        {
            // Each call uses a new GUID in the path.
            var answer = Post("/api/Submit/" + Guid.NewGuid(), json, headers);
            Assert.StartsWith("\"success|", answer);
            // Worked example: the JSON answer "\"success|123\"" loses its quotes, splits at |, and
            // gives 123.
            return long.Parse(answer.Trim('"').Split('|')[1]);
        }

        /// <summary>
        /// The SecKey a signed-in administrator sends: the AdminKey of the Admin01 cookie SignIn writes.
        /// </summary>
        static string AdminKey()
        {
            // Each call makes a new admin user, so its key was never used.
            var name = "adm" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Xoe.NewUser(name, "pass-2", true);
            var key = Guid.NewGuid();
            // SignUp registers the key, which the SignIn on the next line uses once.
            Site.Send("GET", "/Submit/SignUp?key=" + key);
            var cookies = Cookies(Site.Send("GET", "/Submit/SignUp/SignIn?user=" + name + "&pass=Adminpass-2&ikey=" + key));
            // The SecKey is the AdminKey inside the cookie JSON; with no admin cookie the match
            // fails and an empty string comes back.
            return Regex.Match(cookies, "\"AdminKey\":\"([0-9a-f-]{36})\"").Groups[1].Value;
        }

        static string Cookies(HttpResponseMessage answer)
        {
            // Each Set-Cookie keeps only its part before the first "; " so attributes such as path
            // drop out; GetValues throws when the answer sets no cookie.
            return string.Join("; ", answer.Headers.GetValues("Set-Cookie").Select(c => c.Split(new[] { "; " }, StringSplitOptions.None)[0]));
        }
    }

    /// <summary>
    /// SubmitAd Save in process (XObjsSetCaller, as SignIn and the XSecurity hooks call it), with the SecKey a sign-in put
    /// into SignUpController.OnlineAdministratorsKeys, and the XSecurity hooks Prop.UI.Global registers.
    /// </summary>
    [Trait("HttpContext", "HandMadeEF")]
    public class SubmitSaveTests
    {
        // EF takes its settings once, at its first use: here, before any hand-made request (see test.sh).
        static SubmitSaveTests() { using (var xoe = new XOE()) xoe.XObjects.Any(); }

        [Fact]
        public void SaveSignsUpAUserAndStampsItsActivitySoPanelOpens()
        {
            // Signed returns Save (action 1) bound to a valid administrator SecKey.
            var save = Signed();
            var name = "new" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The Users partition with the TempUser key makes this Save a sign-up.
            var signUp = new SubmitHelpers { Partition = "Users", Data = "{Key:" + MemberShipKeys.TempUser + ",UserIden:" + name + ",UserPass:secret9}" };
            // The in-process answer is "success" followed by the id, so Substring(7) drops those
            // seven letters: "success15" gives 15.
            var id = long.Parse(((string)save(signUp)).Substring(7));

            var user = new XOE().GetUser(name).Single();
            // The hook stores the password hashed and the key lower-cased.
            Assert.Equal(new object[] { id, Xoe.Hash("secret9"), MemberShipKeys.TempUser.ToLower() }, new object[] { user.Id, user.UserPass, user.Key });
            // The sign-up also writes the User01 cookie with the new id.
            Assert.Equal(id, new MemberShipCook().Get("User01").UserId);
            // A second sign-up with the same name is rejected.
            Assert.Equal("Please Type Other UserName.", Assert.Throws<Exception>(() => save(signUp)).Message);

            // The cookie the hand-made response got is sent to the started site over a socket.
            var cookie = "SCKEUser01=" + HttpContext.Current.Response.Cookies["SCKEUser01"].Value;
            // A signed-in user asking for SignUp is sent on to Panel.
            Assert.Contains("Location: /Submit/SignUp/Panel\r\n", Get("/Submit/SignUp", cookie));
            Assert.Contains("<h1>Panel</h1>", Get("/Submit/SignUp/Panel", cookie));
        }

        [Fact]
        public void SaveFilesAnAdInACustomPartitionUnderANewCategoryWithPrioritiesAndAReference()
        {
            var save = Signed();
            var parent = long.Parse(((string)save(new SubmitHelpers { Data = "{title:parent}" })).Substring(7));
            var cat = "cars-" + Guid.NewGuid().ToString("N");

            // The custom partition 7 is expected to be stored as 10007, priorities by name (P1 4,
            // P7 2), the new category under Ads, and a value row tying the ad to the parent
            // through Reference.
            var id = long.Parse(((string)save(new SubmitHelpers { Partition = "Custom", CustomPartition = 7, Cat = cat, CatParent = "Ads",
                Priorities = "{p1:4,p7:2}", Reference = parent, Data = "{title:'red car',show:true,tags:[red,null]}" })).Substring(7));
            using (var xoe = new XOE())
            {
                var ad = xoe.XObjects.Single(o => o.Id == id);
                Assert.Equal(new object[] { 10007, 4d, 2d }, new object[] { ad.Partition, ad.XPriority.P1, ad.XPriority.P7 });
                var category = ad.XCategoryObjectMaps.Single().XCategory;
                Assert.Equal(new[] { cat, "Ads" }, new[] { category.XName.XTerm.Value, category.XCategory1.XName.XTerm.Value });
                Assert.Equal(parent, xoe.XValues.Single(v => v.Reference == id).Object);
            }
            // The tags list [red,null] keeps only "red".
            Assert.Equal(new[] { "red car", "True", "red" }, new[] { "title", "show", "tags" }.Select(x => Xoe.Values(id)[x]));

            // the same name under another parent is a category of its own, and a later ad filed there finds that one
            save(new SubmitHelpers { Cat = cat, CatParent = "فروش", Data = "{}" });
            // The category made by the previous save is found again, so this ad is mapped to it
            // rather than to the one under Ads.
            var again = long.Parse(((string)save(new SubmitHelpers { Cat = cat, CatParent = "فروش", Data = "{}" })).Substring(7));
            using (var xoe = new XOE())
                Assert.Equal("فروش", xoe.XObjects.Single(o => o.Id == again).XCategoryObjectMaps.Single().XCategory.XCategory1.XName.XTerm.Value);
        }

        [Fact]
        public void KeyHooksHashThePasswordAndNeedASignedInUserForActivity()
        {
            // The hooks read cookies and the client address, so they run under a hand-made
            // request.
            Request();
            new SignUpXKeyBase().Initialize();
            new ActionXKeyBase().Initialize();
            // pick runs the hook registered for the key on a form with one named item and returns
            // the value the hook leaves.
            Func<string, string, string, object> pick = (key, name, value) =>
                XSecurity.Pick(Guid.Parse(key), 0, new CommunicationBase().AddItem(new CommunicationBase { Name = name, Value = value })).Value;

            Assert.Equal(Xoe.Hash("secret"), pick(MemberShipKeys.TempUser, "UserPass", "secret"));
            // A value already hashed passes unchanged, so a stored hash is never hashed a second
            // time.
            Assert.Equal(Xoe.Hash("secret"), pick(MemberShipKeys.TempUser, "UserPass", Xoe.Hash("secret")));
            // A four-character password is too short.
            Assert.Equal("Please Retype Pass largerthan 4 characters.", Assert.Throws<Exception>(() => pick(MemberShipKeys.TempUser, "UserPass", "abcd")).Message);
            new MemberShipCook { UserId = 0 }.Create("User01");
            // RequestMember needs a User01 cookie with a nonzero user id; with 42 it gives 42 as a
            // long.
            Assert.Equal("No User Loged.", Assert.Throws<Exception>(() => pick(MemberShipKeys.ActUser, "RequestMember", "")).Message);
            new MemberShipCook { UserId = 42 }.Create("User01");
            Assert.Equal(42L, pick(MemberShipKeys.ActUser, "RequestMember", ""));
            // RequestActivity writes a TempClientActivity stamp of the client address and a
            // number.
            Assert.Matches("^\\{TempClientActivity:127.0.0.1-sp-\\d+\\}$", (string)pick(MemberShipKeys.ActUser, "RequestActivity", ""));
        }

        /// <summary>
        /// Signs an admin in (SignUp Index keeps the key, SignIn uses it) and returns Save with the SecKey SignIn added.
        /// </summary>
        static Func<SubmitHelpers, object> Signed()
        {
            var name = "adm" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var id = Xoe.NewUser(name, "pass-1", true);
            // The request must exist before the hooks are initialized and before the controller
            // runs.
            Request();
            new ActionXKeyBase().Initialize();
            var key = Guid.NewGuid();
            // Index registers the key, which the SignIn on the next line uses once.
            new SignUpController().Index(key);
            Assert.Equal("success", ((ContentResult)new SignUpController().SignIn(name, "Adminpass-1", key)).Content);
            // SignIn adds an entry whose value starts with "Usr" + id + "SEP"; its key is the
            // SecKey Save accepts.
            var secKey = Guid.Parse(SignUpController.OnlineAdministratorsKeys.First(x => x.Value.StartsWith("Usr" + id + "SEP")).Key);
            // The delegate sets the SecKey on every helper before calling action 1.
            return helper => { helper.SecKey = secKey; return new XObjsSetCaller().Action(1, helper); };
        }

        /// <summary>
        /// The site's answer, head and body, over a plain socket (HttpClient fails in a process with a hand-made HttpContext).
        /// </summary>
        static string Get(string path, string cookie)
        {
            var site = new Uri(Site.Url);
            using (var client = new TcpClient(site.Host, site.Port))
            using (var stream = client.GetStream())
            {
                // HTTP/1.0 makes the server close the connection after one answer, which lets
                // ReadToEnd return.
                var request = Encoding.UTF8.GetBytes("GET " + path + " HTTP/1.0\r\nUser-Agent: SubmitTests\r\nCookie: " + cookie + "\r\n\r\n");
                stream.Write(request, 0, request.Length);
                return new StreamReader(stream).ReadToEnd();
            }
        }

        /// <summary>
        /// A hand-made request from 127.0.0.1 (Ut.Host). Under it Mono reads settings (HttpCookie: system.web/httpCookies)
        /// from the web configuration of the application's folder, so the folder is named as a host names it.
        /// </summary>
        static void Request()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // These AppDomain values are set before the worker request is built, so it finds the
            // application folder and root path.
            AppDomain.CurrentDomain.SetData(".appPath", folder);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // HttpContext.Current is static, so every later call in these tests sees this request.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("/", folder, "", "", new StringWriter()));
        }
    }

    static class Xoe
    {
        /// <summary>
        /// A user object as a sign-up stores it (partition Users, through NewInstanceL1 and the TempUser hooks); the first
        /// user can't come through SubmitAd Save, which wants a key only a signed-in user gets.
        /// </summary>
        public static long NewUser(string name, string pass, bool admin)
        {
            // The hooks must be registered before NewInstanceL1, so the TempUser hook hashes the
            // password.
            new SignUpXKeyBase().Initialize();
            using (var xoe = new XOE())
            {
                var user = new XObject { Partition = (int)Partitions.Users };
                // The AdministratorKey item is added only for an admin user.
                user.NewInstanceL1(("{Key:" + MemberShipKeys.TempUser + ",UserIden:" + name + ",UserPass:" + pass
                    + (admin ? ",AdministratorKey:" + MemberShipKeys.AdminAreaKey : "") + "}").JsonTo(new CommunicationBase()), xoe);
                xoe.XObjects.Add(user);
                xoe.SaveChanges();
                // The id is read after SaveChanges, which is when the store assigns it.
                return user.Id;
            }
        }

        public static string Hash(string pass)
        {
            // "!hash" followed by the MD5 of the password, the form the hooks are expected to
            // store.
            using (var md5 = System.Security.Cryptography.MD5.Create()) return "!hash" + Ut.GetMd5Hash(md5, pass);
        }

        public static long Category(string term)
        {
            // First with no ordering: a term used by several categories gives whichever row the
            // query returns first.
            using (var xoe = new XOE()) return xoe.XCategories.Where(c => c.XName.XTerm.Value == term).Select(c => c.Name).First();
        }

        /// <summary>
        /// The object's current values by property name, as ValueFace shows them; several values of one property joined by | in ordinal order.
        /// </summary>
        public static Dictionary<string, string> Values(long id)
        {
            // Rows without a property are skipped; ToList brings the rows into memory before
            // grouping and ValueFace, and the joined values are ordered ordinally, not by Id.
            using (var xoe = new XOE())
                return xoe.XValues.Where(v => v.Object == id && v.Property != null).OrderBy(v => v.Id).ToList()
                    .GroupBy(v => v.XProperty.XName.XTerm.Value)
                    .ToDictionary(g => g.Key, g => string.Join("|", g.Select(v => v.Face<ValueFace, XValue>().Value.ToString()).OrderBy(x => x, StringComparer.Ordinal)));
        }
    }
}
