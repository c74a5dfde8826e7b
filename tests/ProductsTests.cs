/*
 * Exercises the product and invoice APIs end to end. Each test posts, puts and deletes JSON
 * through Call, which fails on any non-success status and parses the body, then reads the affected
 * rows straight from PostgreSQL with Row and Sql. Sale builds a product detail, a user, a stock-in
 * invoice and a sale invoice with one line. The invoice tests use it to check the prices, gift
 * lines, bonus balance and state rows the server computes. Ids come from the API answers, and
 * names from fresh GUIDs or clock ticks, so each test reads back its own rows in the shared
 * database.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The ProductsEntities jobs of Services.Controllers (api/...) through the started site; rows are read back
    /// from PostgreSQL.
    /// </summary>
    public class ProductsTests
    {
        [Theory]
        [InlineData("GiftProduct", "GiftProduct_LinkedProductDtls_Ref", "1", "2")]
        [InlineData("GiftType", "GiftType_Name", "a", "b")]
        [InlineData("GroupDtl", "GroupDtl_Products_Ref", "1", "2")]
        [InlineData("GroupTag", "GroupTag_Tags_Ref", "1", "2")]
        [InlineData("Product", "Product_Code", "a", "b")]
        [InlineData("ProductDtl", "ProductDtl_Price", "100", "200")]
        [InlineData("ProductRef", "ProductRef_LinkedProducts_Ref", "1", "2")]
        [InlineData("ProductTag", "ProductTag_Tags_Ref", "1", "2")]
        [InlineData("Property", "Property_Name", "a", "b")]
        [InlineData("PropertyDtl", "PropertyDtl_Parameters", "a", "b")]
        [InlineData("PropertyGroup", "PropertyGroup_Name", "a", "b")]
        [InlineData("PropertyValueDtl", "PropertyValueDtl_Properties_Ref", "13", "14")]
        [InlineData("Tag", "Tag_Name", "a", "b")]
        public void CrudPostInsertsPutChangesTheRowOfItsIdAndDeleteRemovesIt(string api, string field, string value, string changed)
        {
            // The table is the API name plus "s", except that Property becomes Properties. For
            // example, "GroupTag" reads table "GroupTags" with key "GroupTag_ID".
            string table = api == "Property" ? "Properties" : api + "s", key = api + "_ID";
            // The POST answer carries the new key under api + "_ID", which Id reads back.
            var id = Id(api, new JObject { [field] = value });
            // The row is read as JSON from the table and the field is cast to text, so a number
            // such as 100 is compared as "100".
            Assert.Equal(value, (string)Row(table, key, id)[field]);
            // Only ProductDtl is also read back through its GET route.
            if (api == "ProductDtl") Assert.Equal(value, (string)Call("GET", "/api/ProductDtl/" + id)[field]);

            Call("PUT", "/api/" + api + "/" + id, new JObject { [field] = changed });
            Assert.Equal(changed, (string)Row(table, key, id)[field]);

            // A successful DELETE answers a JSON null body.
            Assert.Equal(JTokenType.Null, Call("DELETE", "/api/" + api + "/" + id).Type);
            // Row gives null when no row has that key, which proves the delete reached the table.
            Assert.Null(Row(table, key, id));
        }

        [Theory]
        [InlineData("InvoiceState", "InvoiceStates", "InvoiceState_Name_En", "Cancelled")]
        [InlineData("Offer", "Offers", "Offer_Message", "سلام")]
        public void InsertOnlyJobAddsItsRow(string api, string table, string field, string value)
        {
            // These jobs are only inserted; the single assertion covers the POST answer's key and
            // the stored field together.
            Assert.Equal(value, (string)Row(table, api + "_ID", Id(api, new JObject { [field] = value }))[field]);
        }

        [Fact]
        public void InvoiceIsShownWithItsLinesUpdatedOnlyWhenValidAndDeleted()
        {
            // Sale's indices are [0] product detail, [1] user, [2] sale invoice and [3] its line.
            var sale = Sale();
            var shown = Call("GET", "/api/Invoice/" + sale[2])["InvoiceDtls"].Single()["ProductDtl"];
            Assert.Equal(sale[0], (long)shown["ProductDtl_ID"]);
            // The nested Product is the one the detail's foreign key names, so the GET loads both
            // levels.
            Assert.Equal((long)shown["ProductDtl_Products_Ref"], (long)shown["Product"]["Product_ID"]);

            var delivery = new JObject { ["Invoice_Address"] = "Tehran", ["Invoice_MobileNumber"] = "0912", ["Invoice_Phone"] = "021",
                ["Invoice_FirstName"] = "Sara", ["Invoice_LastName"] = "Ahmadi", ["Invoice_LegalInfo"] = false, ["Invoice_Users_Ref"] = sale[1] };
            // A four-digit mobile number is refused with Type "Validate". The eleven-digit number
            // set next is accepted.
            Assert.Equal("Validate", (string)Call("PUT", "/api/Invoice/" + sale[2], delivery)["Type"]);
            delivery["Invoice_MobileNumber"] = "09121234567";
            Call("PUT", "/api/Invoice/" + sale[2], delivery);
            var row = Row("Invoices", "Invoice_ID", sale[2]);
            // The fields are joined with spaces. The stored postal code reads 0 and the null
            // company joins as an empty string, giving the trailing space.
            Assert.Equal("Tehran 09121234567 0 ", string.Join(" ", row["Invoice_Address"], row["Invoice_MobileNumber"], row["Invoice_PostalCode"], row["Invoice_Company"]));
            delivery["Invoice_Location_Ref"] = 1;
            // Adding a location reference makes the same delivery data fail validation again.
            Assert.Equal("Validate", (string)Call("PUT", "/api/Invoice/" + sale[2], delivery)["Type"]);
            // This route takes the user id in the path and the invoice id in the body, answers
            // true and rewrites the address.
            Assert.True((bool)Call("POST", "/api/Invoice/updateTransdfereeInfo/" + sale[1], new JObject { ["Invoice_ID"] = sale[2], ["Invoice_Address"] = "Tabriz" }));
            Assert.Equal("Tabriz", (string)Row("Invoices", "Invoice_ID", sale[2])["Invoice_Address"]);

            // Actions: AddDtls (0) adds the lines and their products' gift lines, ChangeState (2) a state row.
            var gift = Id("ProductDtl", new JObject { ["ProductDtl_Price"] = 500 });
            // The link makes the gift detail (price 500) a gift of the sale's product detail.
            Id("GiftProduct", new JObject { ["GiftProduct_DestinationProductDtls_Ref"] = sale[0], ["GiftProduct_LinkedProductDtls_Ref"] = gift });
            // Action 0 adds one line at price 300 for the sale's product.
            Call("POST", "/api/Invoice/0", new JObject { ["Invoice_ID"] = sale[2], ["InvoiceDtls"] = new JArray(new JObject { ["InvoiceDtl_ProductDtls_Ref"] = sale[0], ["InvoiceDtl_Price"] = 300 }) });
            Call("POST", "/api/Invoice/2", new JObject { ["Invoice_ID"] = sale[2], ["InvoiceStateDtl_Invoices_Ref"] = sale[2], ["InvoiceStateDtl_InvoiceStates_Ref"] = 3, ["InvoiceStateDtl_Users_Ref"] = sale[1] });
            // Line prices are listed in id order, then the state refs: the original 20000, the
            // added 300, then a 0 line added with it, followed by state 3 from action 2.
            Assert.Equal("20000 300 0 / 3", Sql("SELECT concat_ws(' / ', (SELECT string_agg(\"InvoiceDtl_Price\"::text, ' ' ORDER BY \"InvoiceDtl_ID\") FROM \"dbo\".\"InvoiceDtls\" " +
                "WHERE \"InvoiceDtl_Invoices_Ref\" = @p0), (SELECT string_agg(\"InvoiceStateDtl_InvoiceStates_Ref\"::text, ' ') FROM \"dbo\".\"InvoiceStateDtls\" WHERE \"InvoiceStateDtl_Invoices_Ref\" = @p0))", sale[2]));

            // The delete answer's Success text is compared verbatim.
            Assert.Equal("حذف کاربر", (string)Call("DELETE", "/api/Invoice/" + sale[2])["Success"]);
            Assert.Null(Row("Invoices", "Invoice_ID", sale[2]));
        }

        [Fact]
        public void InvoiceDtlAddsGiftLinesAndDeletingALineTakesThemAlongRefundsTheBonAndAnswersTheTotals()
        {
            var sale = Sale();
            // The line's amount is read as a number: the 2 pieces booked by Sale.
            Assert.Equal(2, (double)Call("GET", "/api/InvoiceDtl/" + sale[3])["InvoiceDtl_Amount"]);
            var gift = Id("ProductDtl", new JObject { ["ProductDtl_Price"] = 500 });
            Id("GiftProduct", new JObject { ["GiftProduct_DestinationProductDtls_Ref"] = sale[0], ["GiftProduct_LinkedProductDtls_Ref"] = gift });

            var line = new JObject { ["InvoiceDtl_Invoices_Ref"] = sale[2], ["InvoiceDtl_ProductDtls_Ref"] = sale[0], ["InvoiceDtl_Amount"] = 1,
                ["InvoiceDtl_Price"] = 20000, ["InvoiceDtl_DiscountBon"] = 30 };
            // With imposition 9, this insert answers Result 2, while the plain insert in Sale
            // answers 1.
            Assert.Equal(2, (int)Call("POST", "/api/InvoiceDtl/1", new JObject { ["imposition"] = 9, ["InvoiceDtlObj"] = line })["Result"]);
            // Line ids grow, so the largest id for the sale's product detail is the line just
            // added.
            var added = long.Parse(Sql("SELECT max(\"InvoiceDtl_ID\")::text FROM \"dbo\".\"InvoiceDtls\" WHERE \"InvoiceDtl_ProductDtls_Ref\" = @p0", sale[0]));
            // The gift line takes the gift detail's price 500, discount 100 and imposition 9, and
            // points at the added line through InvoiceDtl_InvoiceDtls_Ref.
            Assert.Equal("500 100 9 " + added, Sql("SELECT concat_ws(' ', \"InvoiceDtl_Price\", \"InvoiceDtl_Discount\", \"InvoiceDtl_Imposition\", " +
                "\"InvoiceDtl_InvoiceDtls_Ref\") FROM \"dbo\".\"InvoiceDtls\" WHERE \"InvoiceDtl_ProductDtls_Ref\" = @p0", gift));

            // Left: the sale's first line, 2 × 22000 (20000 + 9% VAT, rounded) less 10% (2000 each) and its 100 bon.
            Assert.Equal("{\"FinalPrice\":\"39,900\",\"FactorPrice\":\"44,000\",\"SiteDiscount\":\"4,100\",\"ProductCount\":1}",
                Call("DELETE", "/api/InvoiceDtl/" + added).ToString(Formatting.None));
            // The line is already gone, so a second delete must not succeed.
            Assert.False(Site.Send("DELETE", "/api/InvoiceDtl/" + added).IsSuccessStatusCode);
            // No gift lines remain, so they went with their parent line. The bon is 1000 + 30, the
            // deleted line's DiscountBon given back.
            Assert.Equal("0 1030", Sql("SELECT concat_ws(' ', (SELECT count(*) FROM \"dbo\".\"InvoiceDtls\" WHERE \"InvoiceDtl_ProductDtls_Ref\" = @p1), " +
                "\"User_Bon\") FROM \"dbo\".\"Users\" WHERE \"User_ID\" = @p0", sale[1], gift));
        }

        [Fact]
        public void InvoiceDtlUpdateAmountCountsTheStockOfItsLatestStateSpendsTheBonAndAnswersThePrices()
        {
            var sale = Sale();
            // The sale's latest state (2, after 1) makes its 2 pieces sold: 10 - 2 = 8 left.
            foreach (var state in new[] { 1, 2 })
                Call("POST", "/api/InvoiceStateDtl", new JObject { ["InvoiceStateDtl_Invoices_Ref"] = sale[2], ["InvoiceStateDtl_InvoiceStates_Ref"] = state,
                    ["InvoiceStateDtl_Users_Ref"] = state == 1 ? sale[1] : 1, ["InvoiceStateDtl_CreatedOn"] = DateTime.Now });
            // Asking for 9 pieces when 8 are left answers the string "1". The row check at the end
            // shows the amount is set by the next call, not this one.
            Assert.Equal("1", (string)Call("POST", "/api/InvoiceDtl/0", new JObject { ["InvoiceDtlId"] = sale[3], ["UpdateAmount"] = 9 }));

            var prices = Call("POST", "/api/InvoiceDtl/0", new JObject { ["InvoiceDtlId"] = sale[3], ["UpdateAmount"] = 3 });
            // For 3 pieces, the subtotal is 3 × 22000 = 66,000, the site discount 3 × 2000 = 6,000
            // and the bon 3 × 50 = 150. So the total site discount is 6,150 and the final price
            // 66,000 − 6,150 = 59,850.
            Assert.Equal("{\"discount\":\"تخفیف سایت: 6,000تومان\",\"totalFactorCost\":\"59,850\",\"subTotalFactorCost\":\"66,000\"," +
                "\"totalSiteDiscountCost\":\"6,150\",\"totalPrice\":\"59,850\",\"discountBon\":\"تخفیف بن: 150تومان\"}", prices.ToString(Formatting.None));
            // 1000 bon + the 100 booked on the line - 3 × 50
            Assert.Equal("950", (string)Row("Users", "User_ID", sale[1])["User_Bon"]);
            // The line now holds 3 pieces and 150 bon, the three-piece bon worked out above.
            Assert.Equal("3 150", Sql("SELECT concat_ws(' ', \"InvoiceDtl_Amount\", \"InvoiceDtl_DiscountBon\") FROM \"dbo\".\"InvoiceDtls\" WHERE \"InvoiceDtl_ID\" = @p0", sale[3]));
        }

        [Fact]
        public void InvoiceStateDtlStartsOnceAndIsChangedAndDeleted()
        {
            // An empty invoice gives a fresh key for the state rows.
            var invoice = Id("Invoice", new JObject());
            var start = new JObject { ["InvoiceStateDtl_Invoices_Ref"] = invoice, ["InvoiceStateDtl_InvoiceStates_Ref"] = 1, ["InvoiceStateDtl_Users_Ref"] = 1 };
            var id = Id("InvoiceStateDtl", start);
            // A second start for the same invoice answers null, so only one start row is made.
            Assert.Equal(JTokenType.Null, Call("POST", "/api/InvoiceStateDtl", start).Type);

            Call("PUT", "/api/InvoiceStateDtl/" + id, new JObject { ["InvoiceStateDtl_Users_Ref"] = 7 });
            // The query-string form moves the invoice's state to 3 and reports HasError false.
            Assert.False((bool)Call("POST", "/api/InvoiceStateDtl?invoiceid=" + invoice + "&state=3")["HasError"]);
            var row = Row("InvoiceStateDtls", "InvoiceStateDtl_ID", id);
            Assert.Equal("7 3", row["InvoiceStateDtl_Users_Ref"] + " " + row["InvoiceStateDtl_InvoiceStates_Ref"]);
            // Once the first row is at state 3, posting the start body again is accepted and makes
            // a new row.
            var next = Id("InvoiceStateDtl", start);
            Call("POST", "/api/InvoiceStateDtl?invoiceid=" + invoice + "&state=4");
            // State 4 lands on the newest row only, and the earlier row keeps state 3.
            Assert.Equal("3 4", Row("InvoiceStateDtls", "InvoiceStateDtl_ID", id)["InvoiceStateDtl_InvoiceStates_Ref"] + " " + Row("InvoiceStateDtls", "InvoiceStateDtl_ID", next)["InvoiceStateDtl_InvoiceStates_Ref"]);

            Call("DELETE", "/api/InvoiceStateDtl/" + id);
            Assert.Null(Row("InvoiceStateDtls", "InvoiceStateDtl_ID", id));
        }

        [Fact]
        public void PaymentIsRecordedOnceAndAnotherForTheSameUserAndInvoiceChangesItsType()
        {
            // The payment is tied to a fresh empty invoice, so the aggregate below sees only this
            // test's rows.
            var payment = new JObject { ["Payment_PaymentsTypes_Ref"] = 2, ["Payment_Users_Ref"] = 1, ["Payment_Invoices_Ref"] = Id("Invoice", new JObject()),
                ["Payment_Price"] = 5000, ["Payment_PaidOn"] = DateTime.Now };
            Call("POST", "/api/Payment", payment);
            payment["Payment_PaymentsTypes_Ref"] = 3;
            // The same user and invoice are posted again with only the type changed.
            Call("POST", "/api/Payment", payment);

            // string_agg over all payments of the invoice gives one "3 5000", so the second post
            // changed the first row instead of adding one.
            Assert.Equal("3 5000", Sql("SELECT string_agg(concat_ws(' ', \"Payment_PaymentsTypes_Ref\", \"Payment_Price\"), ',') FROM \"dbo\".\"Payments\" " +
                "WHERE \"Payment_Invoices_Ref\" = @p0", (long)payment["Payment_Invoices_Ref"]));
        }

        [Fact]
        public void UserSignsUpChangesLogsInByPasswordOrMobileLogsOutAndIsDeleted()
        {
            // Ticks modulo 10^9 give up to nine digits, so each run signs up under a new mobile
            // number, and the "08" prefix keeps the second number distinct from the first.
            string mobile = "09" + DateTime.Now.Ticks % 1000000000, other = "08" + DateTime.Now.Ticks % 1000000000;
            var id = Id("User", new JObject { ["User_FirstName"] = "Sara", ["User_MobileNumber"] = mobile, ["User_Password"] = "Pw1" });
            // Action 0 asks whether the user is logged in, and a fresh sign-up is not.
            Assert.False((bool)Call("POST", "/api/User/0", new JObject { ["IsLogin"] = id }));
            // Action 3 logs in by mobile number and password, answering the user.
            Assert.Equal(id, (long)Call("POST", "/api/User/3", new JObject { ["Login"] = new JObject { ["User_MobileNumber"] = mobile, ["User_Password"] = "Pw1" } })["User_ID"]);
            // Signed in by the password; changing the profile keeps the user signed in.
            Call("PUT", "/api/User/" + id, new JObject { ["User_FirstName"] = "Sarah", ["User_MobileNumber"] = mobile, ["User_Password"] = "Pw2" });
            // The profile change is stored, and the login check that follows shows the session
            // kept.
            Assert.Equal("Sarah", (string)Call("GET", "/api/User/" + id)["User_FirstName"]);
            Assert.True((bool)Call("POST", "/api/User/0", new JObject { ["IsLogin"] = id }));

            Assert.Equal(id, (long)Call("POST", "/api/User/3", new JObject { ["Login"] = new JObject { ["User_MobileNumber"] = mobile, ["User_Password"] = "Pw2" } })["User_ID"]);
            // After the change, the old password answers null.
            Assert.Equal(JTokenType.Null, Call("POST", "/api/User/3", new JObject { ["Login"] = new JObject { ["User_MobileNumber"] = mobile, ["User_Password"] = "Pw1" } }).Type);
            var byMobile = Call("POST", "/api/User/4", new JObject { ["Login"] = new JObject { ["User_MobileNumber"] = mobile } });
            // Action 4 logs in by mobile number alone. The answer's password is blank, hence the
            // trailing space.
            Assert.Equal(id + " ", byMobile["User_ID"] + " " + byMobile["User_Password"]);
            Call("POST", "/api/User/1", new JObject { ["LogOut"] = id });
            // After action 1 logs out, the login check is false again.
            Assert.False((bool)Call("POST", "/api/User/0", new JObject { ["IsLogin"] = id }));
            // Action 2 with an unknown mobile number creates that user, checked by name in the
            // table.
            Call("POST", "/api/User/2", new JObject { ["Login"] = new JObject { ["User_FirstName"] = "Ali", ["User_MobileNumber"] = other } });
            Assert.Equal("Ali", Sql("SELECT \"User_FirstName\" FROM \"dbo\".\"Users\" WHERE \"User_MobileNumber\" = @p0", other));

            // The delete answer's Message text is compared verbatim.
            Assert.Equal("حذف کاربر", (string)Call("DELETE", "/api/User/" + id)["Message"]);
            Assert.Null(Row("Users", "User_ID", id));
        }

        [Fact]
        public void Sample3SearchFindsGroupsByExactOrPartTitle()
        {
            // The "N" format gives 32 hex digits with no dashes, a title no other group shares.
            var title = Guid.NewGuid().ToString("N");
            // One group contains the title after an "a", and the other before " b", so both match
            // a part-title search.
            Sql("INSERT INTO \"dbo\".\"Groups\" (\"Group_Title\") VALUES (@p0), (@p1)", "a" + title, title + " b");

            var found = Call("GET", "/api/Sample3?ContainsName=" + title);
            // Sample3Model is filled through a rename table that names properties ("Name", "Id") a Group has not got.
            Assert.Equal(new[] { "{\"Id\":0,\"Name\":null}", "{\"Id\":0,\"Name\":null}" }, found.Select(x => x.ToString(Formatting.None)));
            // An exact Name still finds its one group even when ContainsName matches nothing.
            Assert.Single(Call("GET", "/api/Sample3?Name=a" + title + "&ContainsName=" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Product detail [0] (20000, 10% off, 50 bon a piece) with 10 bought in; user [1] with 1000 bon, whose sale
        /// invoice [2] has line [3]: 2 pieces at 20000, 10% off, 100 bon booked.
        /// </summary>
        static long[] Sale()
        {
            // The product sits in group 1, and its detail carries the price, discount and
            // per-piece bon the invoice tests work from.
            var product = Id("ProductDtl", new JObject { ["ProductDtl_Products_Ref"] = Id("Product", new JObject { ["Product_Groups_Ref"] = 1 }),
                ["ProductDtl_Price"] = 20000, ["ProductDtl_Discount"] = 10, ["ProductDtl_Bon"] = 50 });
            var user = Id("User", new JObject { ["User_FirstName"] = "Sara", ["User_Bon"] = 1000 });
            // This invoice with ActionType true, owned by user 1, brings in the 10 pieces later
            // counted as stock.
            var bought = Id("Invoice", new JObject { ["Invoice_Users_Ref"] = 1, ["Invoice_ActionType"] = true });
            var sale = Id("Invoice", new JObject { ["Invoice_Users_Ref"] = user });
            Call("POST", "/api/InvoiceDtl", new JObject { ["InvoiceDtl_Invoices_Ref"] = bought, ["InvoiceDtl_ProductDtls_Ref"] = product, ["InvoiceDtl_Amount"] = 10 });
            var inserted = Call("POST", "/api/InvoiceDtl", new JObject { ["InvoiceDtl_Invoices_Ref"] = sale, ["InvoiceDtl_ProductDtls_Ref"] = product,
                ["InvoiceDtl_Amount"] = 2, ["InvoiceDtl_Price"] = 20000, ["InvoiceDtl_Discount"] = 10, ["InvoiceDtl_DiscountBon"] = 100 });
            // The insert answers this exact envelope with Result 1 and no Model, so the line's id
            // has to be read by SQL.
            Assert.Equal("{\"Result\":1,\"Model\":null,\"ErrorResult\":null,\"HasError\":false}", inserted.ToString(Formatting.None));
            // The sale invoice has just this one line, so the scalar query returns its id.
            return new[] { product, user, sale, long.Parse(Sql("SELECT \"InvoiceDtl_ID\"::text FROM \"dbo\".\"InvoiceDtls\" WHERE \"InvoiceDtl_Invoices_Ref\" = @p0", sale)) };
        }

        static long Id(string api, JObject body)
        {
            // The key is read as a long, so an answer without it fails the cast instead of giving
            // 0.
            return (long)Call("POST", "/api/" + api, body)[api + "_ID"];
        }

        static JToken Call(string method, string path, JObject body = null)
        {
            // With no body, Site.Send is given null; otherwise the JSON is sent unindented.
            var answer = Site.Send(method, path, body == null ? null : body.ToString(Formatting.None));
            // The failure message holds the method, path, status code and body for diagnosis.
            Assert.True(answer.IsSuccessStatusCode, method + " " + path + " answered " + (int)answer.StatusCode + ": " + answer.Text());
            return JToken.Parse(answer.Text());
        }

        static JObject Row(string table, string key, long id)
        {
            // row_to_json returns the whole row as one JSON text. Table and key are set into
            // quoted identifiers, and only the id goes in as a parameter.
            var json = Sql("SELECT row_to_json(t)::text FROM \"dbo\".\"" + table + "\" t WHERE \"" + key + "\" = @p0", id);
            return json == null ? null : JObject.Parse(json);
        }

        /// <summary>The first column of the first row (null when none), with values as parameters @p0, @p1, ...</summary>
        static string Sql(string sql, params object[] values)
        {
            // Each call opens its own connection and disposes it, so no connection is kept between
            // queries.
            using (var db = new NpgsqlConnection("Host=127.0.0.1;Port=55432;Database=prop;Username=postgres"))
            using (var command = new NpgsqlCommand(sql, db))
            {
                // The values bind in order as p0, p1 and so on, matching the @p0 and @p1 in the
                // SQL.
                for (var i = 0; i < values.Length; i++) command.Parameters.AddWithValue("p" + i, values[i]);
                db.Open();
                var value = command.ExecuteScalar();
                // Both no row and a NULL value give null, which Row turns into a null object.
                return value == null || value is DBNull ? null : value.ToString();
            }
        }
    }
}
