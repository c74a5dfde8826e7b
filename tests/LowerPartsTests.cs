/*
 * Calls lower layers in process instead of over HTTP. It covers the generic EF repository's
 * Update, the Dynamic helpers that turn a stored form of name/value items into a typed model, and
 * the Lang helper, which reads keyed texts from the database and picks a language from a cookie.
 * The tests share static state: HelpersController.PublicFormDataBridge, DynamicCache.Texts and
 * HttpContext.Current. Each test sets that state before use, and the last one sets
 * HttpContext.Current back to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Lorvebex.Resources;
using Prop.Foundation.Dy.Areas.Dynamic.Controllers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 004's repository, 003's Dynamic helpers and language choice, as the program calls them.
    /// </summary>
    public class LowerPartsTests
    {
        [Fact]
        public void RepositoryUpdateChangesTheTrackedEntityInPlaceAndKeepsItsKeyAndRelationships()
        {
            var link = new GroupTag { GroupTag_ID = 3 };
            var tracked = new Tag { Tag_ID = 7, Tag_Name = "old" };
            tracked.GroupTags.Add(link);
            // The context is null, so this only checks the in-memory copy of values onto the
            // tracked entity.
            var repository = new EFRepository<ProductsEntities, Tag>((ProductsEntities)null);

            // The incoming Tag has Tag_ID 0 and no GroupTags, so the asserts show that the key 7
            // and the existing link survive the copy while Tag_Name changes.
            var result = repository.Update(tracked, new Tag { Tag_Name = "new" }).Result;

            Assert.Same(tracked, result);
            Assert.Equal(7, tracked.Tag_ID);
            Assert.Equal("new", tracked.Tag_Name);
            Assert.Same(link, tracked.GroupTags.Single());
        }

        [Fact]
        public void DynamicBridgeTurnsAStoredFormIntoTheTypedModel()
        {
            var key = Guid.NewGuid();
            var form = new CommunicationBase()
                .AddItem(new CommunicationBase { Name = "Tag_ID", Value = "12" })
                .AddItem(new CommunicationBase { Name = "Tag_Name", Value = "red" });
            // The bridge is a static dictionary replaced wholesale, so any earlier content is
            // dropped for every caller.
            HelpersController.PublicFormDataBridge = new Dictionary<Guid, object> { { key, form } };

            var model = HelpersController.GetModel(key, new Tag());

            // The stored string "12" comes out as the int 12, so values are converted to the
            // property types of the model passed in.
            Assert.Equal(12, model.Tag_ID);
            Assert.Equal("red", model.Tag_Name);
            // A key absent from the bridge throws rather than answering null.
            Assert.Throws<Exception>(() => HelpersController.GetCom(Guid.NewGuid()));
        }

        [Fact]
        public void LangReadsTheTextOfAKeyFromTheDatabaseInTheChosenLanguage()
        {
            using (var db = new Prop.Foundation.Resources.Dynamic.DynamicEntities())
            {
                db.DynamicTexts.Add(new Prop.Foundation.Resources.Dynamic.DynamicText { DynamicText_EnumName = "Welcome", DynamicText_Farsi = "خوش آمدید", DynamicText_English = "Welcome" });
                db.SaveChanges();
            }
            // Clearing the static cache makes the next Lang call read the row just saved instead
            // of an earlier snapshot.
            System.DynamicCache.Texts = null;

            // No HtmlHelper is needed, hence the null first argument. A known key answers its text
            // from the first language column, and an unknown key answers "#[" + key + "]".
            Assert.Equal("خوش آمدید", Html5FormsExtentionMethods.Lang(null, "Welcome").ToString());
            Assert.Equal("#[Missing]", Html5FormsExtentionMethods.Lang(null, "Missing").ToString());
            Assert.Equal("Welcome", "Welcome".ToDynamic(true));
        }

        [Fact, Trait("HttpContext", "HandMade")]
        public void LangFollowsTheLanguageCookie()
        {
            // The hand-made context carries no language cookie, so Lang returns the first of its
            // two arguments.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            Assert.Equal("fa", Html5FormsExtentionMethods.Lang(null, "fa", "en").ToString());

            // The language value is put on the response headers under SCKElang. With Lang true,
            // the second argument is chosen.
            HttpContext.Current.Response.Headers.Add("SCKElang", "{\"Lang\":true}");
            Assert.Equal("en", Html5FormsExtentionMethods.Lang(null, "fa", "en").ToString());
            // Resetting the static context keeps this hand-made request from leaking into other
            // tests.
            HttpContext.Current = null;
        }
    }
}
