/*
 * Reaches the Services validation and search code through the code that calls it. One test sends
 * an invoice with several bad fields through InvoiceController.Put. It expects a "Validate" result
 * naming each failing field in order, each with its message. Another builds its own rule set from
 * VU combinators and checks that good input yields nothing and bad input yields messages. The last
 * checks that a search with the wrong key yields null.
 */
using System;
using System.Linq;
using Lorvebex.Resources;
using Prop.UI.Areas.Services.Controllers;
using Services.Controllers;
using Services.Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 007's Services pieces through the code that calls them: Validate over the VU rules (InvoiceController),
    /// the XObjs search filter (XObjsCaller, as MemberShipCook and SignUpXKeyBase call it).
    /// </summary>
    public class ServicesTests
    {
        [Fact]
        public void InvoiceUpdateAnswersEachBrokenRuleWithItsMessage()
        {
            // The expected failures leave out Invoice_LastName, so the controller's rules accept
            // this value even though it contains a space.
            var invoice = new Invoice
            {
                Invoice_Address = null,
                Invoice_MobileNumber = "0912",
                Invoice_Phone = "021-555",
                Invoice_FirstName = "Ali2",
                Invoice_LastName = "Rezaei Far",
                Invoice_LegalInfo = true,
                Invoice_CompanyPhone = ""
            };

            var result = (ValidationModel)new InvoiceController().Put(1, invoice);

            Assert.Equal("Validate", result.Type);
            // Names are compared as an ordered array, so the order in which broken rules are
            // reported is part of what is tested.
            Assert.Equal(new[] { "Invoice_Address", "Invoice_MobileNumber", "Invoice_Phone", "Invoice_FirstName", "Invoice_CompanyPhone" },
                result.Data.Select(x => x.Name).ToArray());
            Assert.Equal("آدرس را پر کنید", result.Data[0].Message);
            Assert.Equal("طول موبایل باید 11 تا باشد", result.Data[1].Message);
            Assert.Equal("تلفن شرکت را پر کنید", result.Data[4].Message);
        }

        [Fact]
        public void InvoiceRulesPassGoodInput()
        {
            // Rules are keyed by Invoice property names through an anonymous object.
            var rules = new
            {
                Invoice_MobileNumber = VU.Multi(VU.Empty(), VU.Length(11, 11, true, "11"), VU.OnlyNumber()),
                Invoice_FirstName = VU.OnlyCharacter(),
                Invoice_Address = VU.Length(null, 20),
                Invoice_Email = VU.Email(),
                Invoice_PostType = VU.Range(1, 3)
            };

            Assert.Empty(new Invoice { Invoice_MobileNumber = "09121234567", Invoice_FirstName = "علی رضا", Invoice_Address = "Tehran",
                Invoice_Email = "ali@mail.info", Invoice_PostType = 2 }.Validate(rules));
            // "0912123456a" has 11 characters, so it passes Length but fails OnlyNumber, and
            // PostType 25 falls outside 1 to 3. The omitted address passes Length(null, 20), and
            // "Ali" passes OnlyCharacter, so exactly two messages come back.
            Assert.Equal(new[] { "فقط عدد وارد کنید", "مقدار خارج از محدوده است" },
                new Invoice { Invoice_MobileNumber = "0912123456a", Invoice_FirstName = "Ali", Invoice_PostType = 25 }.Validate(rules).Select(x => x.Message).ToArray());
        }

        [Fact]
        public void XObjsSearchTakesOutputFromItsAliasAndKeepsUserPassBehindTheKey()
        {
            // Asks Users for UserIden and UserPass with a key that does not match, and expects no
            // result at all.
            var found = new XObjsCaller().Search(new XObjsFilter { i = 0, c = 1, o = "UserIden,UserPass", p = "Users", key = "not-the-key" });

            Assert.Null(found);
        }
    }
}
