/*
 * Tests the 3-D publishing and upload APIs, mostly over HTTP with Call and Upload and sometimes in
 * process through MaterialCaller and PubObjectCaller, then reads stored rows back with
 * PublishEntities and PReadEntities. Helpers build positions, parts (a geometry with a material at
 * a position) and PubObjects. Stored saves a whole object graph in one SaveChanges, so its
 * generated ids are known before the API is called. Uploaded files land under the site folder that
 * FindSite locates, and each test deletes what it wrote in a finally block. Several tests rely on
 * the seeded PubObject 110.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prop.UI.Areas.Services.Controllers;
using Prop.UI.Areas.Services.Models.Publish;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The 3-D publishing and upload APIs through the started site, or through
    /// MaterialCaller and PubObjectCaller in process; rows are read back with PublishEntities and PReadEntities.
    /// </summary>
    public class PublishTests
    {
        /// <summary>
        /// The site folder is found once for the class. If the solution file cannot be found, the
        /// type fails to initialise and every test here fails.
        /// </summary>
        static readonly string SiteRoot = FindSite();

        /// <summary>
        /// A body turns the request into a POST of its JSON; otherwise it is a GET. When ok is
        /// false, a failure is expected and the error body's ExceptionMessage is returned.
        /// </summary>
        static JToken Call(string path, object body = null, bool ok = true)
        {
            var answer = Site.Send(body == null ? "GET" : "POST", path, body == null ? null : JsonConvert.SerializeObject(body));
            Assert.True(answer.IsSuccessStatusCode == ok, path + " answered " + answer.Text());
            var json = JToken.Parse(answer.Text());
            return ok ? json : json["ExceptionMessage"];
        }

        static JToken Upload(string path, string name, byte[] bytes)
        {
            using (var http = new HttpClient())
            {
                // The multipart content has one file part named "f" carrying the given file name,
                // posted straight to the site URL.
                var answer = http.PostAsync(Site.Url + path, new MultipartFormDataContent { { new ByteArrayContent(bytes), "f", name } }).Result;
                Assert.True(answer.IsSuccessStatusCode, path + " answered " + (int)answer.StatusCode);
                return JToken.Parse(answer.Content.ReadAsStringAsync().Result);
            }
        }

        static byte[] Bytes(int n, byte fill) => Enumerable.Repeat(fill, n).ToArray();

        /// <summary>
        /// Only X, Y and the X scale vary; SY and SZ are fixed at 1 and the other coordinates keep
        /// their defaults.
        /// </summary>
        static Position At(double x, double y = 0, double sx = 1) => new Position { X = x, Y = y, SX = sx, SY = 1, SZ = 1 };

        /// <summary>
        /// The anonymous shape matches the API's position body (M* move, R* rotation, S* scale); Id
        /// optionally names the referenced object.
        /// </summary>
        static object Pos(double x, long? id = null) => new { MX = x, MY = 0, MZ = 0, RX = 0, RY = 0, RZ = 0, SX = 1, SY = 1, SZ = 1, Id = id };

        /// <summary>A stored part: a geometry with a material at a position.</summary>
        static GeometryMaterial Part(Material material, double x, double sx = 1)
        {
            // Vertices get "v" plus x, so each part's geometry differs; x 2 is later read back as
            // "v2".
            return new GeometryMaterial
            {
                Geometry = new Geometry { Name = "g", Vertices = "v" + x, Faces = "0", Uvs = "0", Date = DateTime.Now },
                Material = material,
                Position = At(x, 0, sx)
            };
        }

        static PubObject Stored(PubObject o)
        {
            // After SaveChanges, the generated keys are set on the whole graph, so the returned
            // object and its children carry their ids.
            using (var db = new PublishEntities()) { db.PubObjects.Add(o); db.SaveChanges(); }
            return o;
        }

        /// <summary>
        /// Each new object has size 3 and a default position at the origin.
        /// </summary>
        static PubObject NewObject(int type, string name = "o") =>
            new PubObject { Name = name, Type_Ref = type, Size = 3, Position = At(0) };

        static long NewProduct(string code)
        {
            using (var db = new PReadEntities())
            {
                // The product is created in group 1 under the given code, and its generated id is
                // returned.
                var p = db.Products.Add(new Prop.UI.Areas.Services.Models.Publish.Product { Product_Groups_Ref = 1, Product_Code = code });
                db.SaveChanges();
                return p.Product_ID;
            }
        }

        [Fact]
        public void PubObjectGetByIdAndTypesReadTheSeededRowsWithAllThreeModelsLoaded()
        {
            var holder = Call("/api/PubObject/110");
            // The seeded object 110 is named "Default holder" and has type 6.
            Assert.Equal("Default holder", (string)holder["Name"]);
            Assert.Equal(6, (int)holder["PubObjectType"]["Id"]);
            Assert.Equal(1.0, (double)holder["Position"]["SX"]);
            // Action 1 with an empty body lists the type ids 1, 2, 4, 6 and 7 in that order.
            Assert.Equal(new[] { 1, 2, 4, 6, 7 }, Call("/api/PubObject/1", new { }).Select(t => (int)t["Id"]).ToArray());

            // 002 and 007 both have a PubObject class; each model keeps its own, in the site and here.
            Call("/api/Sample3");
            using (var products = new Lorvebex.Resources.ProductsEntities())
                Assert.Equal("Default holder", products.PubObjects.Find(110L).Name);
            Assert.Equal(6, new PubObjectCaller().Detail(110).PubObjectType.Id);
        }

        [Fact]
        public void GeometryActionsInsertGeometriesAndMapMaterialsOntoThem()
        {
            // Action 0 inserts a list of geometries, and a null name is stored as "Unknown".
            var geos = Call("/api/Geometry/0", new { Name = "grp", InsertList = new[] { new { Name = "g1", Vertices = "1,2", Faces = "0", Uvs = "0" }, new { Name = (string)null, Vertices = "3", Faces = "1", Uvs = "1" } } });
            Assert.Equal(new[] { "g1", "Unknown" }, geos.Select(g => (string)g["name"]).ToArray());
            Assert.Equal(5, (int)geos[0]["size"]);
            long g1 = (long)geos[0]["id"], g2 = (long)geos[1]["id"];

            // Action 1 makes a material and maps it onto both geometries, answering MaterialId and
            // one GeoMat per geometry.
            var map = Call("/api/Geometry/1", new { MaterialMaps = new[] { g1, g2 } });
            var mat = (long)map["MaterialId"];
            Assert.Equal(new[] { g1, g2 }, map["GeoMats"].Select(m => (long)m["GeoId"]).ToArray());

            var replaced = Call("/api/Geometry/2", new { MatId = mat, MaterialMaps = new[] { g2 } });
            // Replacing with MatId lists the old link ids under OldMaterialGeo and leaves only g2
            // mapped.
            Assert.Equal(map["GeoMats"].Select(m => (long)m["GeoMatId"]), replaced["OldMaterialGeo"].Select(m => (long)m));
            Assert.Equal(new[] { g2 }, replaced["GeoMats"].Select(m => (long)m["GeoId"]).ToArray());
            // With AttachMode, g1 is added beside g2 instead of replacing it, giving two links.
            Assert.Equal(2, Call("/api/Geometry/2", new { MatId = mat, MaterialMaps = new[] { g1 }, AttachMode = true })["GeoMats"].Count());

            // Action 3 imports one geometry with a material text and a position, attached to
            // object 110.
            var g3 = (long)Call("/api/Geometry/3", new { Name = "grp", Geo = new { Name = "g3", Vertices = "7", Faces = "2", Uvs = "3", Command = "c" },
                Mat = "var __a={}", Pos = new { X = 1, SX = 1, SY = 1, SZ = 1 }, Pub = 110 });
            using (var db = new PublishEntities())
            {
                var part = db.Geometries.Find(g3).GeometryMaterials.Single();
                // The material made by the import is named "imported" and keeps the posted text as
                // EashStruct.
                Assert.Equal(new object[] { "c", 110L, 1.0, "imported", "var __a={}" },
                    new object[] { part.Geometry.Command, part.PubObject_Ref, part.Position.X, part.Material.Name, part.Material.EashStruct });
                // The Template embeds a rewritten form of the material text.
                Assert.Contains("function(){ var var __b={} ;return __b;}()", part.Material.Template);
            }
            // The unknown material id -1 is refused, and the error's ExceptionMessage is returned.
            Assert.Equal("Unpredictable Error no Material Fonded", (string)Call("/api/Geometry/2", new { MatId = -1, MaterialMaps = new long[0] }, false));
        }

        [Fact]
        public void MaterialPutInsertsAnUnknownIdUpdatesAKnownOneAndGetReadsIt()
        {
            var caller = new MaterialCaller();
            string saved = caller.Update(0, new Material { Name = "m", EashStruct = "{a:1}", Template = "<p/>", GroupName = "g" });
            // The fourth space-separated word of the answer is the new id, and the full sentence
            // is rebuilt around it.
            var id = long.Parse(saved.Split(' ')[3]);
            Assert.Equal("اطلاعات با شناسه " + id + " ذخیره شد", saved);

            // A known id is updated in place and answers the update message.
            Assert.Equal("اطلاعات به روز شد", (string)caller.Update(id, new Material { Name = "m2", EashStruct = "{a:2}", Template = "<b/>", GroupName = "h" }));
            // A fresh caller reads the stored values, not anything the first caller holds.
            var read = new MaterialCaller().Detail(id);
            Assert.Equal(new[] { "m2", "{a:2}", "<b/>", "h" }, new[] { read.Name, read.EashStruct, read.Template, read.GroupName });
        }

        [Fact]
        public void MaterialPutWithoutEashStructOrTemplateIsRefused()
        {
            var caller = new MaterialCaller();
            // Both a whitespace-only EashStruct and a null Template are refused with the same
            // message.
            foreach (var bad in new[] { new Material { EashStruct = " ", Template = "<p/>" }, new Material { EashStruct = "{}", Template = null } })
                Assert.Equal("Unpredictable Error Please check aterial data.", Assert.Throws<Exception>(() => (object)caller.Update(0, bad)).Message);
        }

        [Fact]
        public void InsertListCreatesAnObjectFromPartsThenEditsItDroppingPartsLeftOut()
        {
            GeometryMaterial a, b;
            using (var db = new PublishEntities())
            {
                var m = new Material { Name = "m", EashStruct = "{}" };
                db.GeometryMaterials.Add(a = Part(m, 1));
                db.GeometryMaterials.Add(b = Part(m, 2));
                // The two parts share one material and are saved directly, so their ids exist
                // before the API call.
                db.SaveChanges();
            }
            // Id 0 creates the object from part a, and an empty Product_Ref is accepted.
            var id = (long)Call("/api/PubObject/0", new { InsertList = new { List = new[] { a.GeometryMaterialId }, Name = "obj", Group = 4, Product_Ref = "", Size = 2, Id = 0 } })["Id"];
            // Passing the new id edits the same object, giving it a new name, group and size and a
            // list holding only part b.
            Call("/api/PubObject/0", new { InsertList = new { List = new[] { b.GeometryMaterialId }, Name = "obj2", Group = 1, Product_Ref = " ", Size = 3, Id = id } });

            using (var db = new PublishEntities())
            {
                var o = db.PubObjects.Find(id);
                // The blank Product_Ref is stored as 0, and Group becomes Type_Ref.
                Assert.Equal(new object[] { "obj2", 1, 3.0, 0L }, new object[] { o.Name, o.Type_Ref, o.Size, o.Product_Ref });
                Assert.Equal(b.GeometryMaterialId, o.GeometryMaterials.Single().GeometryMaterialId);
                // Part a, left out of the list, is deleted, not just unlinked.
                Assert.Null(db.GeometryMaterials.Find(a.GeometryMaterialId));
            }
        }

        [Fact]
        public void InsertListTakesOnlyAKnownProductCodeNotYetUsedInTheGroup()
        {
            var code = Guid.NewGuid().ToString("N");
            var product = NewProduct(code);
            // The code is padded with spaces, which must be trimmed before it matches the product.
            var helper = new PubHelper { InsertList = new PubHelper.InsertListStr { List = new System.Collections.Generic.List<long>(), Name = "p", Group = 7, Product_Ref = " " + code + " " } };
            var id = (long)JObject.FromObject((object)new PubObjectCaller().Action((int)PubActions.InsertList, helper))["Id"];

            // The object is linked to the product the code names.
            using (var db = new PublishEntities()) Assert.Equal(product, db.PubObjects.Find(id).Product_Ref);
            Assert.Equal("Please Insert Correct Product Code! Exist Object Id Is  " + id,
                Assert.Throws<Exception>(() => (object)new PubObjectCaller().Action((int)PubActions.InsertList, helper)).Message);
            helper.InsertList.Product_Ref = code + "x";
            // Action 0 is the same InsertList job that /api/PubObject/0 runs; a code no product
            // has is refused.
            Assert.Equal("Please Insert Correct Product Code!", Assert.Throws<Exception>(() => (object)new PubObjectCaller().Action(0, helper)).Message);
        }

        [Fact]
        public void ImportPosesAndHoldersMakeAGeneratedObjectOrAppendToOneAndHoldersListsThem()
        {
            // Action 6 with PubId 0 creates a generated object holding a reference to 110, and
            // returns its id.
            var poses = (long)Call("/api/PubObject/6", new { PubId = 0, Refs = new[] { Pos(1, 110) } });
            // Given that id, the same action appends to it and answers the same id.
            Assert.Equal(poses, (long)Call("/api/PubObject/6", new { PubId = poses, Refs = new[] { Pos(2, 110) } }));
            // Action 7 makes an object from holder positions 3 and 4.
            var holders = (long)Call("/api/PubObject/7", new { Holders = new[] { Pos(3), Pos(4) } });

            using (var db = new PublishEntities())
            {
                var o = db.PubObjects.Find(poses);
                // The generated object gets the name "Unknown:Generated" and type 1.
                Assert.Equal(new object[] { "Unknown:Generated", 1 }, new object[] { o.Name, o.Type_Ref });
                // Both imports are kept as references to 110, at X 1 and X 2.
                Assert.Equal(new[] { 1.0, 2.0 }, o.PubObjectRefs.Where(r => r.PubObject_Ref == 110).Select(r => r.Position.X).OrderBy(x => x));
            }
            Assert.Equal(new[] { 3.0, 4.0 }, Call("/api/PubObject/8", new { PubId = holders }).Select(h => (double)h["X"]).OrderBy(x => x));
            // Action 8 lists an object's holders; with no PubId, it answers an empty list.
            Assert.Empty(Call("/api/PubObject/8", new { }));
        }

        [Fact]
        public void ImportCarrierAndThePublishListsComposeThePartsOfAnObject()
        {
            Material m = new Material { Name = "m", EashStruct = "{s:1}" };
            // The type-4 object gets one part at X 2 with X scale 3.
            var obj = NewObject(4);
            obj.GeometryMaterials.Add(Part(m, 2, 3));
            Stored(obj);
            var part = obj.GeometryMaterials.Single();

            // Action 2 puts object 110 under the new object as a carrier and answers the new
            // position's id.
            var pos = (long)Call("/api/PubObject/2", new { ImportCarrier = new { Id = 110, CarrierParentId = obj.Id } })["Pos"];
            using (var db = new PublishEntities())
            {
                var carrier = db.PubObjectRefs.Single(r => r.Id == obj.Id);
                // The carrier reference points at 110, uses the answered position and has scale SZ
                // 1.
                Assert.Equal(new object[] { 110L, pos, 1.0 }, new object[] { carrier.PubObject_Ref, carrier.Position_Ref, carrier.Position.SZ });
            }

            // Action 3 flattens parts; the carrier's parts come too, so the entry for this object
            // is picked by pId.
            var flat = Call("/api/PubObject/3", new { Ids = new[] { obj.Id } }).Single(x => (long)x["pId"] == obj.Id); // and the carrier's
            // The part at X 2 with X scale 3 gives "{mx:2,sx:3,a:0}", so the pos text lists only
            // the values that are not defaults.
            Assert.Equal(new object[] { part.GeometryMaterialId, part.GeometryId, m.MaterialId, "{mx:2,sx:3,a:0}", obj.Id },
                new object[] { (long)flat["geomatId"], (long)flat["geoId"], (long)flat["matId"], (string)flat["pos"], (long)flat["pId"] });
            // Action 4 fetches data by id lists: gs is keyed by geometry id with vertices under v,
            // and ms by material id with its EashStruct.
            var data = Call("/api/PubObject/4", new { gids = new[] { part.GeometryId }, mids = new[] { m.MaterialId } });
            Assert.Equal("v2", (string)data["gs"][part.GeometryId.ToString()]["v"]);
            Assert.Equal("{s:1}", (string)data["ms"][m.MaterialId.ToString()]);

            // a referenced object's and a child's parts come with the object's position
            var shelf = NewObject(4);
            // The shelf at X 1 adds to its parts' X: the child's part at 5 gives mx 6, and the
            // referenced object's part at 7, placed at 0, gives mx 8.
            shelf.Position = At(1);
            var child = NewObject(1, "child");
            child.GeometryMaterials.Add(Part(m, 5));
            shelf.PubObjects1.Add(child);
            var shown = NewObject(1, "shown");
            shown.GeometryMaterials.Add(Part(m, 7));
            shelf.PubObjectRefs.Add(new PubObjectRef { PubObject1 = shown, Position = At(0) });
            Stored(shelf);
            Assert.Equal(new[] { "{mx:6,a:0}", "{mx:8,a:0}" },
                Call("/api/PubObject/3", new { Ids = new[] { shelf.Id } }).Select(x => (string)x["pos"]).OrderBy(x => x));
        }

        [Fact]
        public void CopyDuplicatesChildrenRefsHoldersAndEachMaterialOnce()
        {
            var m = new Material { Name = "m", EashStruct = "{}", Template = "t" };
            var src = NewObject(4, "shelf");
            src.GeometryMaterials.Add(Part(m, 1));
            src.GeometryMaterials.Add(Part(m, 2));
            src.PubObjects1.Add(NewObject(1, "child"));
            src.PlaceHolders.Add(new PlaceHolder { Priority = 5, Position = At(7) });
            src.PubObjectRefs.Add(new PubObjectRef { PubObject_Ref = 110, Position = At(0, 4) });
            Stored(src);

            // Copy runs in process and answers the new object's id.
            var id = (long)new PubObjectCaller().Action((int)PubActions.Copy, new PubHelper { PubId = src.Id });
            using (var db = new PublishEntities())
            {
                var copy = db.PubObjects.Find(id);
                // Copied names are prefixed with "copy ", the source id and a colon, for the
                // object and for its child alike.
                Assert.Equal("copy " + src.Id + ":shelf", copy.Name);
                Assert.Equal("copy " + src.PubObjects1.Single().Id + ":child", copy.PubObjects1.Single().Name);
                // The reference to 110 is copied with its Y of 4.
                Assert.Equal(new object[] { 110L, 4.0 }, copy.PubObjectRefs.Select(r => new object[] { r.PubObject_Ref, r.Position.Y }).Single());
                // The copied holder reads Priority 1 at the source's X 7.
                Assert.Equal(new object[] { 1.0, 7.0 }, copy.PlaceHolders.Select(h => new object[] { h.Priority, h.Position.X }).Single());
                // Both parts share a single copied material: a new id named "copy m".
                var material = copy.GeometryMaterials.Select(p => p.Material).Distinct().Single();
                Assert.Equal("copy m", material.Name);
                Assert.NotEqual(m.MaterialId, material.MaterialId);
                // Geometries are shared, not copied; the copy uses the source's geometry ids.
                Assert.Equal(src.GeometryMaterials.Select(p => p.GeometryId).OrderBy(x => x), copy.GeometryMaterials.Select(p => p.GeometryId).OrderBy(x => x));
            }
        }

        [Fact]
        public void AnInvoiceOfAUserWithManyAndACopiedObjectAnswerWithTheRelationsTheirFetchersLoadOnly()
        {
            // This local Id takes any object as body and hides the class's JObject-based helpers.
            long Id(string api, object body) => (long)Call("/api/" + api, body)[api + "_ID"];
            var product = Id("Product", new { Product_Groups_Ref = 1 });
            var details = new[] { Id("ProductDtl", new { ProductDtl_Products_Ref = product }), Id("ProductDtl", new { ProductDtl_Products_Ref = product }) };
            var user = Id("User", new { User_FirstName = "Sara" });
            var invoice = 0L;
            // Ten invoices of two lines each give the user many related rows; only the last
            // invoice id is kept.
            for (var i = 0; i < 10; i++)
            {
                invoice = Id("Invoice", new { Invoice_Users_Ref = user });
                foreach (var d in details) Call("/api/InvoiceDtl", new { InvoiceDtl_Invoices_Ref = invoice, InvoiceDtl_ProductDtls_Ref = d, InvoiceDtl_Amount = 1 });
            }
            var src = NewObject(4, "shelf");
            src.GeometryMaterials.Add(Part(new Material { Name = "m" }, 1));
            src.PubObjects1.Add(NewObject(1, "child"));
            src.PubObjectRefs.Add(new PubObjectRef { PubObject_Ref = 110, Position = At(0, 4) });
            Stored(src);
            var copy = 0L;
            // The source is copied three times, and the last copy is the one read back.
            for (var i = 0; i < 3; i++) copy = (long)Call("/api/PubObject/" + (int)PubActions.Copy, new { PubId = src.Id });

            var answer = Site.Send("GET", "/api/Invoice/" + invoice).Text();
            // The length cap checks that the answer holds only the relations the invoice fetcher
            // loads, not everything reachable from the user's ten invoices.
            Assert.True(answer.Length < 100000, answer.Length + " characters");
            var lines = JToken.Parse(answer)["InvoiceDtls"];
            Assert.Equal(details, lines.Select(l => (long)l["ProductDtl"]["ProductDtl_ID"]).OrderBy(x => x));
            Assert.All(lines, l => Assert.Equal(product, (long)l["ProductDtl"]["Product"]["Product_ID"]));

            answer = Site.Send("GET", "/api/PubObject/" + copy).Text();
            // The same cap applies to the copy, whose source shares its geometries and the
            // reference to 110.
            Assert.True(answer.Length < 100000, answer.Length + " characters");
            var shown = JToken.Parse(answer);
            Assert.Equal(4, (int)shown["PubObjectType"]["Id"]);
            Assert.Equal(new object[] { 110L, 4.0 }, shown["PubObjectRefs"].Select(r => new object[] { (long)r["PubObject_Ref"], (double)r["Position"]["Y"] }).Single());
            Assert.Equal("copy " + src.PubObjects1.Single().Id + ":child", (string)shown["PubObjects1"].Single()["Name"]);
            var part = shown["GeometryMaterials"].Single();
            Assert.Equal(new object[] { src.GeometryMaterials.Single().GeometryId, "copy m", 1.0 },
                new object[] { (long)part["Geometry"]["GeometryId"], (string)part["Material"]["Name"], (double)part["Position"]["X"] });
        }

        [Fact]
        public void LoadHolderPagesTheLayoutsProductsInP047OrderWithTheirObjects()
        {
            var layout = NewObject(4, "layout");
            layout.PlaceHolders.Add(new PlaceHolder { Priority = 1, Position = At(1) });
            // Two placeholders make each page hold two products.
            layout.PlaceHolders.Add(new PlaceHolder { Priority = 1, Position = At(2) });
            Stored(layout);
            // The three products are later priced 30, 10 and 20, in that order.
            var products = new[] { 30.0, 10, 20 }.Select(price => NewProduct(Guid.NewGuid().ToString("N"))).ToArray();
            var dtls = new long[3];
            using (var db = new PReadEntities())
            {
                var rows = products.Zip(new[] { 30.0, 10, 20 }, (p, price) => db.ProductDtls.Add(new ProductDtl { ProductDtl_Products_Ref = p, ProductDtl_PubObjects_Ref = layout.Id, ProductDtl_Price = price })).ToList();
                db.SaveChanges();
                dtls = rows.Select(r => r.ProductDtl_ID).ToArray();
            }
            // Only the product priced 10 gets an object of its own, of type 7 and size 5.
            var own = Stored(new PubObject { Name = "p", Type_Ref = 7, Size = 5, Product_Ref = products[1] });

            var page = Call("/api/PubObject/9", new { PubId = layout.Id, SortIndex = 1, PageIndex = 0 });
            // Action 9 answers 3 products in all, 2 on this page, the layout's size 3 and its
            // name.
            Assert.Equal(new object[] { 3, 2, 3.0, "layout" }, new object[] { (int)page["all"], page["list"].Count(), (double)page["list"][0]["Size"], (string)page["name"] });
            // With SortIndex 1, the first page holds the products priced 10 and 20. The first
            // carries its own object and size 5; the second has no object, size 1, and 110 as its
            // shown object.
            Assert.Equal(new[] { new[] { dtls[1], products[1], own.Id, 5, own.Id }, new[] { dtls[2], products[2], 0, 1, 110 } },
                page["listips"].Select(x => new[] { (long)x["dtlId"], (long)x["pid"], (long)x["pubId"], (long)x["size"], (long)x["spubId"] }).ToArray());
            // The second page holds the remaining product, priced 30.
            Assert.Equal(dtls[0], (long)Call("/api/PubObject/9", new { PubId = layout.Id, SortIndex = 1, PageIndex = 1 })["listips"].Single()["dtlId"]);
            using (var db = new PReadEntities())
                Assert.Equal(new[] { dtls[0], dtls[2], dtls[1] }, db.P047(layout.Id, 2).Select(r => r.ProductDtl_ID).ToArray());

            // Object 110, which has no products, answers 0 for action 9.
            Assert.Equal(0, (int)Call("/api/PubObject/9", new { PubId = 110 }));
        }

        [Fact]
        public void ProductImagesSavesTheImageUnderTheProductIdAndKeepsOneImageRow()
        {
            var product = NewProduct(Guid.NewGuid().ToString("N"));
            var file = Path.Combine(SiteRoot, "images", "productimages", product + ".png");
            try
            {
                // The image is saved as the product id with a .png extension, and the answer's F
                // is its site path.
                Assert.Equal("/images/productimages/" + product + ".png", (string)Upload("/api/ProductImages/" + product + "?x=1&title=Front", "a.png", Bytes(2000, 1))[0]["F"]);
                Upload("/api/ProductImages/" + product + "?x=1&title=Back", "b.png", Bytes(3000, 2));

                // The second upload overwrites the file with its own bytes.
                Assert.Equal(Bytes(3000, 2), File.ReadAllBytes(file));
                using (var db = new PReadEntities())
                {
                    // Exactly one value row for property 9 remains, and its image row carries the
                    // latest title "Back".
                    var image = db.PropertyValueDtls.Single(v => v.PropertyValueDtl_Products_Ref == product && v.PropertyValueDtl_Properties_Ref == 9).PropertyImage;
                    Assert.Equal(new[] { "Back", "/images/productimages/" + product + ".png" }, new[] { image.PropertyImageTitle, image.PropertyImage_Value });
                }
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void ProductImagesRefusesAnImageOver50KB()
        {
            var product = NewProduct(Guid.NewGuid().ToString("N"));
            // 50 × 1024 + 1 = 51201 bytes, one byte over the limit, is refused under E.
            Assert.Equal("Image Not Valid Try With another Image", (string)Upload("/api/ProductImages/" + product + "?x=1&title=t", "a.png", Bytes(50 * 1024 + 1, 1))[0]["E"]);
            // A refused image leaves no file behind.
            Assert.False(File.Exists(Path.Combine(SiteRoot, "images", "productimages", product + ".png")));
        }

        [Fact]
        public void TextureSavesTheFileAndLinksItToTheMaterialWithItsTag()
        {
            var m = new Material { Name = "m", EashStruct = "{}" };
            using (var db = new PublishEntities()) { db.Materials.Add(m); db.SaveChanges(); }

            // P1 gives the tag the material keeps for this texture.
            var answer = Upload("/api/Texture/" + m.MaterialId + "?P1=diffuse", "wood.jpg", Bytes(1000, 3))[0];
            var file = SiteRoot + (string)answer["F"];
            try
            {
                // The file is saved under a fresh 36-character name in the General textures
                // folder, keeping the .jpg extension.
                Assert.Matches("^/images/textures/pubs/General/[0-9a-fu]{36}\\.jpg$", (string)answer["F"]);
                Assert.Equal(Bytes(1000, 3), File.ReadAllBytes(file));
                using (var db = new PublishEntities())
                {
                    var link = db.Materials.Find(m.MaterialId).MaterialTextures.Single();
                    // The material's single texture link carries the tag, the answered texture id
                    // T and the saved path.
                    Assert.Equal(new object[] { "diffuse", (long)answer["T"], (string)answer["F"] }, new object[] { link.Tag, link.TextureId, link.Texture.Path });
                }
            }
            finally { File.Delete(file); }
        }

        [Theory]
        [InlineData("XImages", "/xim/", "pic.png")]
        [InlineData("XMp3", "/Musics/", "song.mp3")]
        public void XImagesAndXMp3SaveEachFileUnderAFreshName(string api, string folder, string name)
        {
            // The same file name is uploaded twice, and each answer's FP is its saved path.
            var paths = new[] { 1, 2 }.Select(_ => (string)Upload("/api/" + api + "/0?obj=5&prp=Pic", name, Bytes(1000, 4))[0]["FP"]).ToArray();
            try
            {
                // Each path sits in the API's folder with a fresh 36-character name and the
                // uploaded extension.
                Assert.All(paths, p => Assert.Matches("^" + folder + "[0-9a-f_]{36}\\." + name.Split('.')[1] + "$", p));
                // The two names differ, so the second upload does not overwrite the first.
                Assert.NotEqual(paths[0], paths[1]);
                Assert.All(paths, p => Assert.Equal(Bytes(1000, 4), File.ReadAllBytes(SiteRoot + p)));
            }
            finally { foreach (var p in paths) File.Delete(SiteRoot + p); }
        }

        [Fact]
        public void FtpJoinsTheChunksOfAKeyAndDoneWritesThemToMusics()
        {
            var key = Guid.NewGuid();
            // Each chunk answers its byte count: six hex digits give 3 and four give 2.
            Assert.Equal(3, (int)Call("/api/Ftp/0", new { Data = "48656c", Key = key }));
            Assert.Equal(2, (int)Call("/api/Ftp/0", new { Data = "6c6f", Key = key }));
            Assert.Equal("Unpredictable Error Invalid file extension", (string)Call("/api/Ftp/0", new { Key = key, Done = true, Extension = "a/b" }, false));
            // An extension holding a slash, or the extension "aspx", is refused before anything is
            // written.
            Assert.Equal("Unpredictable Error Invalid file extension", (string)Call("/api/Ftp/0", new { Key = key, Done = true, Extension = "aspx" }, false));

            // Done without an Extension writes the joined chunks and answers the file path.
            var path = (string)Call("/api/Ftp/0", new { Key = key, Done = true })[0]["path"];
            try
            {
                // With no extension given, the file ends in .mp4.
                Assert.Matches("^/Musics/[0-9a-f_]{36}\\.mp4$", path);
                Assert.Equal("Hello", File.ReadAllText(SiteRoot + path));
            }
            finally { File.Delete(SiteRoot + path); }
        }

        static string FindSite()
        {
            // The search climbs from the test assembly's folder until a folder holds the solution
            // file, and takes the site folder beside it.
            for (var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(PublishTests).Assembly.Location)); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "Prop.slnx"))) return Path.Combine(dir.FullName, "007_Prop");
            // Reaching the root without finding the file stops the search with an error.
            throw new InvalidOperationException("Prop.slnx not found above the tests");
        }
    }
}
