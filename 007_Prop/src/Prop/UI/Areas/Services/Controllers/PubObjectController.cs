/*
 * Handles web API requests for PubObject records stored through PublishEntities: it loads one
 * object by id, carries out the PubActions requests and answers publish queries. Action switches
 * on the requested action and passes the PubHelper payload either to an inline block or to a
 * private static helper. Every handler opens its own PublishEntities context, and a PReadEntities
 * context too where products or the P047 procedure are read, so no context or tracked entity is
 * shared between requests. Write paths load an object by id or build a new one, attach child rows,
 * insert it only when it is new, then save and return its key. Read paths project entities into
 * anonymous objects, and GetPublishList flattens object trees into geometry-material entries that
 * carry a compact transform string.
 */
namespace Prop.UI.Areas.Services.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Linq;
    using System.Web.Http;
    using Prop.UI.Areas.Services.Models.Publish;
    /// <summary>
    /// Supplies the two overrides, Detail and Action, for the generic base, which is typed with
    /// PubObject entities, PubHelper payloads, PubActions codes and long keys.
    /// </summary>
    public class PubObjectController : ApiBaseController<PubObject, Nan, PubHelper, PubActions, long>
    {
        #region Detail Method
        protected override PubObject Detail(long id)
        {
            var entities = new PublishEntities();
            // With lazy loading off, only what PubObjectFetcher loads explicitly is returned.
            // Navigation properties it does not load stay empty and are not queried when they are
            // accessed later.
            entities.Configuration.LazyLoadingEnabled = false;
            return EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(id);
        }
        #endregion
        #region Action
        protected override object Action(PubActions action, PubHelper helper)
        {
            // Each case reads what it needs from helper and returns the value for that action. An
            // action without a case falls to default and yields null.
            switch (action)
            {
                case PubActions.InsertList: return InsertMeshes(helper); 
                case PubActions.PubObjectTypes:
                    {
                        var entities = new PublishEntities();
                        entities.Configuration.LazyLoadingEnabled = false;
                        // ToList runs the query here, while the context created just above is
                        // still in scope.
                        return EFExtentionMethods.EFRepository(entities, entities.PubObjectTypes).Fetch<PubObjectTypeFetcher>().All().ToList();
                    }
                case PubActions.ImportCarrier: return PubObjectController.ImportCarrier(helper);
                case PubActions.GetGeoMatsFromPubList: return PubObjectController.GetPublishList(helper);
                case PubActions.GetGeosOrMatsData: return PubObjectController.GetPublishData(helper);

                case PubActions.Copy:
                    {
                        var entities = new PublishEntities();
                        // helper.PubId must have a value, because Nullable.Value throws
                        // InvalidOperationException when it is empty.
                        var source = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(helper.PubId.Value);                            
                        // The helper copies the header fields and, recursively, the child objects.
                        // Refs, placeholders and geometry materials are copied below only for the
                        // source itself, not for its children.
                        var copy = CreateCopyForPubObject(source);

                        // Each ref gets a new Position with the same nine values, so the copy owns
                        // its own Position rows. PubObject_Ref is kept, so the copy points at the
                        // same referenced objects as the source.
                        foreach (var x in source.PubObjectRefs)
                        {
                            copy.PubObjectRefs.Add(
                            new PubObjectRef
                            {
                                Position = new Position
                                {
                                    X = x.Position.X,
                                    Y = x.Position.Y,
                                    Z = x.Position.Z,
                                    RX = x.Position.RX,
                                    RY = x.Position.RY,
                                    RZ = x.Position.RZ,
                                    SX = x.Position.SX,
                                    SY = x.Position.SY,
                                    SZ = x.Position.SZ
                                },
                                PubObject_Ref = x.PubObject_Ref
                            });
                        }

                        // Placeholders keep their transform, but Priority is set to 1 instead of
                        // being taken from the source.
                        foreach (var x in source.PlaceHolders)
                        {
                            copy.PlaceHolders.Add(
                            new PlaceHolder
                            {
                                Position = new Position
                                {
                                    X = x.Position.X,
                                    Y = x.Position.Y,
                                    Z = x.Position.Z,
                                    RX = x.Position.RX,
                                    RY = x.Position.RY,
                                    RZ = x.Position.RZ,
                                    SX = x.Position.SX,
                                    SY = x.Position.SY,
                                    SZ = x.Position.SZ
                                },
                                Priority = 1
                            });
                        }

                        // Maps each source MaterialId to one new Material. For example, geometry
                        // materials with material ids 5, 5 and 9 produce two Material copies, and
                        // the first two entries share one of them.
                        var materialCopies = new Dictionary<long, Material>();

                        foreach (var x in source.GeometryMaterials)
                        {
                            if (!materialCopies.Keys.Contains(x.MaterialId))
                            {
                                materialCopies.Add(x.MaterialId, new Material
                                {
                                    EashStruct = x.Material.EashStruct,
                                    GroupName = x.Material.GroupName,
                                    Template = x.Material.Template,
                                    Name = "copy " + x.Material.Name
                                });
                            }
                            // GeometryId and Iden are reused, so the geometry itself is shared
                            // with the source; only the link row, its Position and the material
                            // are new.
                            copy.GeometryMaterials.Add(new GeometryMaterial
                            {
                                Position = new Position
                                {
                                    X = x.Position.X,
                                    Y = x.Position.Y,
                                    Z = x.Position.Z,
                                    RX = x.Position.RX,
                                    RY = x.Position.RY,
                                    RZ = x.Position.RZ,
                                    SX = x.Position.SX,
                                    SY = x.Position.SY,
                                    SZ = x.Position.SZ
                                },
                                GeometryId = x.GeometryId,
                                Iden = x.Iden,
                                Material = materialCopies[x.MaterialId]
                            });
                        }

                        // A single Insert of the root adds the whole new graph, with children,
                        // refs, placeholders and materials. Save then writes it.
                        EFExtentionMethods.EFRepository(entities, entities.PubObjects).Insert(copy, "Error Insert")
                                            .Save("Save Changes");

                        // Id is read after Save, so the returned value is the key the database
                        // assigned to the new copy.
                        return copy.Id;
                    }
                case PubActions.ImportPoses:
                    {
                        var entities = new PublishEntities();
                        // This default object is used only when no usable PubId is given.
                        // Otherwise it is replaced by the stored object on the next line.
                        var pub = new PubObject
                        {
                            Type_Ref = 1,
                            Name = "Unknown:Generated",
                            LastChangeDate = DateTime.Now,
                            Position = new Position(),
                            Size = 1
                        };

                        // A PubId of 0 counts as absent, in the same way as a missing value.
                        if (helper.PubId.HasValue && helper.PubId.Value != 0)
                            pub = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(helper.PubId.Value);

                        // A null or empty Refs list adds nothing, but a new object is still
                        // inserted below, so the call can create an empty generated object.
                        if (helper.Refs != null && helper.Refs.Count > 0)
                        {
                            foreach (var postpub in helper.Refs)
                            {
                                // The MX, MY and MZ fields map to X, Y and Z. Each entry's Id must
                                // have a value, because Id.Value throws on an empty nullable.
                                pub.PubObjectRefs.Add(new PubObjectRef
                                {
                                    Position = new Position
                                    {
                                        X = postpub.MX,
                                        Y = postpub.MY,
                                        Z = postpub.MZ,
                                        RX = postpub.RX,
                                        RY = postpub.RY,
                                        RZ = postpub.RZ,
                                        SX = postpub.SX,
                                        SY = postpub.SY,
                                        SZ = postpub.SZ
                                    },
                                    PubObject_Ref = postpub.Id.Value
                                }
                                     );
                            }
                        }

                        // A fetched object is already tracked by this context, so Save alone
                        // persists the added refs. Only a newly built object needs Insert first.
                        if (!helper.PubId.HasValue || helper.PubId.Value == 0)
                        {
                            EFExtentionMethods.EFRepository(entities, entities.PubObjects).Insert(pub, "Error Insert");

                        }
                        
                        EFExtentionMethods.EFRepository(entities, entities.PubObjects).Save("Save Changes");
                        // For a new object, Id holds the key assigned by the Save just above.
                        return pub.Id;
                    }
                case PubActions.ImportHolders:
                    {
                        var entities = new PublishEntities();
                        var pub = new PubObject
                        {
                            Type_Ref = 1,
                            Name = "Unknown:Generated",
                            LastChangeDate = DateTime.Now,
                            Position = new Position(),
                            Size = 1
                        };

                        if (helper.PubId.HasValue && helper.PubId.Value != 0)
                            pub = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(helper.PubId.Value);

                        // Follows the same load-or-create pattern as ImportPoses, but appends
                        // placeholders, each with Priority 1.
                        if (helper.Holders != null && helper.Holders.Count > 0)
                        {
                            foreach (var posthold in helper.Holders)
                            {
                                pub.PlaceHolders.Add(new PlaceHolder
                                {
                                    Position = new Position
                                    {
                                        X = posthold.MX,
                                        Y = posthold.MY,
                                        Z = posthold.MZ,
                                        RX = posthold.RX,
                                        RY = posthold.RY,
                                        RZ = posthold.RZ,
                                        SX = posthold.SX,
                                        SY = posthold.SY,
                                        SZ = posthold.SZ
                                    },
                                    Priority = 1
                                }
                                );
                            }
                        }
                        // Insert runs only for a generated object. An existing one is updated
                        // through the shared Save below.
                        if (!helper.PubId.HasValue || helper.PubId.Value == 0)
                        {

                             EFExtentionMethods.EFRepository(entities, entities.PubObjects).Insert(pub, "Error Insert");
                        }
                      

                        EFExtentionMethods.EFRepository(entities, entities.PubObjects).Save("Save Changes");
                        return pub.Id;
                    }
                case PubActions.Holders: 
                    {
                        var entities = new PublishEntities();
                        // When no usable PubId is given, this unsaved default object is projected
                        // instead of a stored one.
                        var pub = new PubObject
                        {
                            Type_Ref = 1,
                            Name = "Unknown:Generated",
                            LastChangeDate = DateTime.Now,
                            Position = new Position(),
                            Size = 1
                        };

                        if (helper.PubId.HasValue && helper.PubId.Value != 0)
                            pub = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(helper.PubId.Value);

                            // The projection is not materialized here, so it is enumerated when
                            // the caller consumes the result.
                            return pub.PlaceHolders.Select(
                            x => new
                                 {
                                     X = x.Position.X,
                                     Y = x.Position.Y,
                                     Z = x.Position.Z,
                                     RX = x.Position.RX,
                                     RY = x.Position.RY,
                                     RZ = x.Position.RZ,
                                     SX = x.Position.SX,
                                     SY = x.Position.SY,
                                     SZ = x.Position.SZ

                                 });
                    }
                case PubActions.LoadHolder:
                    {
                        var entities = new PublishEntities();
                        // PubId must have a value. The object's type decides which branch below
                        // runs.
                        var layout = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(helper.PubId.Value);
                        // Only type id 4 produces placeholder data. Any other type, or a type 4
                        // object with no placeholders, falls through to return 0.
                        if (layout.PubObjectType.Id == 4)
                        {
                            // Size comes from each placeholder's owning PubObject, not from the
                            // placeholder.
                            var list = layout.PlaceHolders.Select(
                            x => new
                            {
                                X = x.Position.X,
                                Y = x.Position.Y,
                                Z = x.Position.Z,
                                RX = x.Position.RX,
                                RY = x.Position.RY,
                                RZ = x.Position.RZ,
                                SX = x.Position.SX,
                                SY = x.Position.SY,
                                SZ = x.Position.SZ,
                                Size = x.PubObject.Size
                            }).ToList();

                            if (list != null && list.Count > 0)
                            {
                                // The page size equals the number of placeholders, so each page
                                // supplies at most one product row per placeholder.
                                var pageSize = list.Count;

                                var en = new PReadEntities();
                                // Runs stored procedure P047 with the object id and
                                // helper.SortIndex. ToList loads every row, so the paging below
                                // happens in memory.
                                var query = en.Database.SqlQuery<P047_Result>("P047 @PubObjectId, @SortMode",
                                    new SqlParameter("@PubObjectId", helper.PubId.Value), new SqlParameter("@SortMode", helper.SortIndex)).Select(
                                    x => new
                                    {
                                        dtlId = x.ProductDtl_ID,
                                        pId = x.ProductDtl_Products_Ref
                                    }).ToList();

                                // The total row count is returned as "all", so the caller can work
                                // out how many pages there are.
                                var productCount = query.Count();

                                // For example, with 4 placeholders and PageIndex 2, rows 9 to 12
                                // are taken. A missing PageIndex gives the first page, and a page
                                // past the end is empty.
                                var page = query.Skip(helper.PageIndex.HasValue ? pageSize * helper.PageIndex.Value : 0).Take(pageSize).ToList();

                                var returnlist = new List<object>();

                                foreach (var x in page)
                                {
                                    // For each row, two lookups by product run: one for a
                                    // PubObject of type id 7 and one for type id 6.
                                    var productObject = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Get(k => k.Product_Ref == x.pId
                                        && k.PubObjectType.Id == 7, "Error Exist(s)");

                                    var holder = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Get(k => k.Product_Ref == x.pId
                                        && k.PubObjectType.Id == 6, "Error Exist(s)");

                                    // When nothing is found, pubId falls back to 0 and size to 1.
                                    // spubId prefers the type 6 object, then the type 7 object,
                                    // then 110.
                                    returnlist.Add(new
                                    {
                                        dtlId = x.dtlId,
                                        pid = x.pId,
                                        pubId = productObject != null ? productObject.Id : 0,
                                        size = productObject != null ? productObject.Size : 1,
                                        spubId = holder != null ? holder.Id : productObject != null ? productObject.Id : 110
                                    });
                                }
                                // Returns the placeholder transforms together with the current
                                // page of products and the layout name.
                                return new { list = list, listips = returnlist, all = productCount, name= layout.Name  };
                            }
                        }
                        else if (layout.PubObjectType.Id == 2)
                        { 
                            
                        }
                        // This is reached for non-type-4 layouts and for a type 4 layout with no
                        // placeholders.
                        return 0;
                    }
                                                            
                // Action codes that have no case here return null.
                default: return null;
            }
        }
        #endregion

        #region Publish 

        #region GET 

        private static object GetPublishData(PubHelper helper)
        {
            var entities = new PublishEntities();
            // gs maps geometry ids to their data and ms maps material ids to their EashStruct
            // string.
            var returnlist = new
            {
                gs = new Dictionary<long, Object>(),
                ms = new Dictionary<long, string>()
            };
            // Dictionary.Add throws ArgumentException if the same id appears twice in gids. The
            // same holds for mids below.
            foreach (var x in helper.gids)
            {
                returnlist.gs.Add(x, EFExtentionMethods.EFRepository(entities, entities.Geometries).Fetch<GeometryFetcher>().GetDataById(x));
            }

            foreach (var x in helper.mids)
            {
                // Material is fetched by id and only its EashStruct value is kept.
                returnlist.ms.Add(x, EFExtentionMethods.EFRepository(entities, entities.Materials).Fetch<MaterialFetcher>().Get(x).EashStruct);
            }

            return returnlist;
        }

        private static object GetPublishList(PubHelper helper)
        {
            var entities = new PublishEntities();
            // Loads one PubObject and returns its geometry materials, with each Position shifted
            // by pos.
            var partsOf = new Func<long, Position, PublishEntities, List<GeometryMaterial>>((pid, pos, en) =>
            {
                // Combines two transforms: offsets and rotations are added, scales are multiplied.
                // For example, X 2 and SX 2 combined with X 3 and SX 0.5 give X 5 and SX 1.
                var AccumPos = new Func<Position, Position, Position>((p1, p2) =>
                {
                    return new Position
                    {
                        X = p1.X + p2.X,
                        Y = p1.Y + p2.Y,
                        Z = p1.Z + p2.Z,

                        RX = p1.RX + p2.RX,
                        RY = p1.RY + p2.RY,
                        RZ = p1.RZ + p2.RZ,

                        SX = p1.SX * p2.SX,
                        SY = p1.SY * p2.SY,
                        SZ = p1.SZ * p2.SZ
                    };
                });
                var pubObject = EFExtentionMethods.EFRepository(en, en.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(pid);
                foreach (var geo in pubObject.GeometryMaterials)
                {
                    // This overwrites Position on entities tracked by the shared context. No Save
                    // follows in this method, so the change stays in memory.
                    geo.Position = AccumPos.Invoke(pos, geo.Position);
                }

                return pubObject.GeometryMaterials.ToList();
            });

            // Collects one transform per object id to expand. Because keys are unique, each object
            // contributes its geometry materials once.
            var positions = new Dictionary<long, Position>();
            // Each id in helper.Ids gets an identity transform (zero offset and rotation, scale 1),
            // also when it is listed twice or an earlier id reached it.
            foreach (var id in helper.Ids)
            {
                positions[id] = new Position
                {
                    SX = 1,
                    SY = 1,
                    SZ = 1
                };

                // The objects it references and its children are added with its own position;
                // an object that is already in positions keeps its entry.
                var pubObject = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(id);
                // The union is rebuilt into a new dictionary on each pass. Refs are keyed by the
                // referenced id, with the Position of the ref's PubObject navigation. Only one
                // level is expanded: refs of referenced objects are not followed.
                positions = positions.Union(pubObject.PubObjectRefs.Select(
                    x => new KeyValuePair<long, Position>(x.PubObject_Ref, x.PubObject.Position)).Where(x => !positions.ContainsKey(x.Key))).ToDictionary(x => x.Key, x => x.Value);

                // Children are keyed by their own Id, with the Position taken from their
                // PubObject1 navigation.
                positions = positions.Union(pubObject.PubObjects1.Select(
                    x => new KeyValuePair<long, Position>(x.Id, x.PubObject1.Position)).Where(x => !positions.ContainsKey(x.Key))).ToDictionary(x => x.Key, x => x.Value);

            }
            var geomatlist = new List<GeometryMaterial>();
            foreach (var x in positions.Keys)
            {
                // Every collected id is fetched again inside partsOf, and its parts are appended
                // in the dictionary's enumeration order.
                geomatlist.AddRange(partsOf.Invoke(x, positions[x], entities));
            }
            // Builds a compact transform text that omits default values. For example, X 2, SX 1.5
            // and all other fields at their defaults give {mx:2,sx:1.5,a:0}.
            Func<Position, string> encodePosition = x =>
            {
                var transform = "{";

                // Numbers are written with the invariant culture, so 1.5 stays "1.5" under a
                // culture that uses a comma decimal separator.
                if (x.X != 0)
                    transform += "mx:" + x.X.ToString(CultureInfo.InvariantCulture) + ",";

                if (x.Y != 0)
                    transform += "my:" + x.Y.ToString(CultureInfo.InvariantCulture) + ",";

                if (x.Z != 0)
                    transform += "mz:" + x.Z.ToString(CultureInfo.InvariantCulture) + ",";

                if (x.RX != 0)
                    transform += "rx:" + x.RX.ToString(CultureInfo.InvariantCulture) + ",";

                if (x.RY != 0)
                    transform += "ry:" + x.RY.ToString(CultureInfo.InvariantCulture) + ",";

                if (x.RZ != 0)
                    transform += "rz:" + x.RZ.ToString(CultureInfo.InvariantCulture) + ",";

                if (x.SX != 1)
                    transform += "sx:" + x.SX.ToString(CultureInfo.InvariantCulture) + ",";

                if (x.SY != 1)
                    transform += "sy:" + x.SY.ToString(CultureInfo.InvariantCulture) + ",";

                if (x.SZ != 1)
                    transform += "sz:" + x.SZ.ToString(CultureInfo.InvariantCulture) + ",";

                // The closing a:0 entry follows every field, so each emitted field's trailing
                // comma is followed by another entry. An identity transform gives {a:0}.
                return transform + "a:0}";
            };
            // Each entry names the geometry-material row, its geometry and material ids, the
            // encoded transform and the owning object's id.
            return geomatlist.Select(
                x => new
                {
                    geomatId = x.GeometryMaterialId,
                    geoId = x.GeometryId,
                    matId = x.MaterialId,
                    pos = encodePosition.Invoke(x.Position),
                    pId = x.PubObject_Ref
                }).ToList();
        }

        #endregion 

        #region POST
        /// <summary>
        /// Put Carrier beside object
        /// </summary>
        private static object ImportCarrier(PubHelper helper)
        {
            var entities = new PublishEntities();
            // The parent is loaded by CarrierParentId, and the new ref is attached to it.
            var Parent = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(helper.ImportCarrier.CarrierParentId);

            // The ref's Id is set to the parent's Id. It has an identity transform and points at
            // the carrier given by helper.ImportCarrier.Id.
            var newref = new PubObjectRef
            {
                Id = Parent.Id,
                Position = new Position
                {
                    X = 0,
                    Y = 0,
                    Z = 0,
                    RX = 0,
                    RY = 0,
                    RZ = 0,
                    SX = 1,
                    SY = 1,
                    SZ = 1
                },
                PubObject_Ref = helper.ImportCarrier.Id
            };

            Parent.PubObjectRefs.Add(newref);
            // The parent is tracked, so adding to its collection and saving inserts the ref
            // together with its new Position row.
            EFExtentionMethods.EFRepository(entities, entities.PubObjects).Save("Save Changes");

            // Position_Ref is read after Save, when Entity Framework has set the key of the
            // inserted Position.
            return new { Pos = newref.Position_Ref };
        }

        private static object InsertMeshes(PubHelper helper)
        {
            var entities = new PublishEntities();
            var pubObject = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Fetch<PubObjectFetcher>().GetPubObject(helper.InsertList.Id);
            // A fetch that yields null marks the request as a create. Otherwise the stored object
            // is updated.
            var isNew = pubObject == null;

            // Filled only on update. It remembers the geometry-material ids attached before this
            // call, so links dropped from the new list can be removed.
            var formerGeoMatIds = new List<long>();

            if (isNew)
            {
                var pid = 0L;
                PReadEntities readEntities = new PReadEntities();

                // A non-blank product code must match a product after trimming. A blank code skips
                // both checks and leaves pid at 0.
                if (!String.IsNullOrWhiteSpace(helper.InsertList.Product_Ref) && 
                    !EFExtentionMethods.EFRepository(readEntities, readEntities.Products).Any(x => x.Product_Code == helper.InsertList.Product_Ref.Trim(), "Error Exist(s)"))
                {
                    ApiUtility.ThrowEx("Please Insert Correct Product Code!");
                }
                else if (!String.IsNullOrWhiteSpace(helper.InsertList.Product_Ref))
                {
                    pid = EFExtentionMethods.EFRepository(readEntities, readEntities.Products).Get(x => x.Product_Code == helper.InsertList.Product_Ref.Trim(), "Error Exist(s)").Product_ID;

                    // Rejects a product that is already linked to another PubObject with the same
                    // Type_Ref. The current Id is excluded so an object does not conflict with
                    // itself.
                    var pubobj = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Get(x => x.Product_Ref == pid && x.Id != helper.InsertList.Id 
                        && x.Type_Ref == helper.InsertList.Group, "Error Exist(s)");

                    if (pubobj != null)
                    {
                        ApiUtility.ThrowEx("Please Insert Correct Product Code! Exist Object Id Is  " + pubobj.Id);
                    }
                }

                // The new object starts with an identity transform and takes its name, group and
                // size from the request.
                pubObject = new PubObject
                                    {
                                        Name = helper.InsertList.Name,
                                        Position = new Position
                                                   {
                                                       X = 0, Y = 0, Z = 0, RX = 0, RY = 0, RZ = 0, SX = 1, SY = 1, SZ = 1
                                                   },
                                        Product_Ref = pid,
                                        LastChangeDate = DateTime.Now,
                                        Type_Ref = helper.InsertList.Group,
                                        Size = helper.InsertList.Size
                                    };
            }
            else
            {
                formerGeoMatIds = pubObject.GeometryMaterials.Select(x => x.GeometryMaterialId).ToList();
            }

            // Each id is resolved to an existing GeometryMaterial row and attached to the object.
            foreach (var x in helper.InsertList.List)
            {
                pubObject.GeometryMaterials.Add(EFExtentionMethods.EFRepository(entities, entities.GeometryMaterials).Fetch<GeometryMaterialFetcher>().GetById(x));
            }

            if (isNew)
            {
                // On create, one Insert and one Save store the object together with the attached
                // geometry materials.
                EFExtentionMethods.EFRepository(entities, entities.PubObjects).Insert(pubObject, "Error Insert").Save("Save Changes");
            }
            else
            {
                // The update path repeats the same product-code checks as the create path.
                var pid = 0L;

                PReadEntities readEntities = new PReadEntities();

                if (!String.IsNullOrWhiteSpace(helper.InsertList.Product_Ref) &&
                    !EFExtentionMethods.EFRepository(readEntities, readEntities.Products).Any(x => x.Product_Code == helper.InsertList.Product_Ref.Trim(), "Error Exist(s)"))
                {
                    ApiUtility.ThrowEx("Please Insert Correct Product Code!");
                }
                else if (!String.IsNullOrWhiteSpace(helper.InsertList.Product_Ref))
                {
                    pid = EFExtentionMethods.EFRepository(readEntities, readEntities.Products).Get(x => x.Product_Code == helper.InsertList.Product_Ref.Trim(), "Error Exist(s)").Product_ID;

                    var pubobj = EFExtentionMethods.EFRepository(entities, entities.PubObjects).Get(x => x.Product_Ref == pid && x.Id != helper.InsertList.Id 
                        && x.Type_Ref == helper.InsertList.Group, "Error Exist(s)");

                    if (pubobj != null)
                    {
                        ApiUtility.ThrowEx("Please Insert Correct Product Code! Exist Object Id Is  " + pubobj.Id );
                    }
                }

                pubObject.Name = helper.InsertList.Name;
                // A blank code leaves pid at 0, so an update without a code sets Product_Ref to 0.
                pubObject.Product_Ref = pid;
                pubObject.LastChangeDate = DateTime.Now;
                pubObject.Type_Ref = helper.InsertList.Group;
                pubObject.Size = helper.InsertList.Size;
                EFExtentionMethods.EFRepository(entities, entities.PubObjects).Save("Save Changes");
                // Deletes rows that were attached before but are missing from the new list. For
                // example, former ids {1, 2, 3} and a list {2, 4} delete 1 and 3.
                EFExtentionMethods.EFRepository(entities, entities.GeometryMaterials).Delete(x => formerGeoMatIds.Any(y => y == x.GeometryMaterialId && 
                    !helper.InsertList.List.Any(z => z == x.GeometryMaterialId)), "Error Delete(s)").Save("Save Changes");
            }

            // On create, Id is the key assigned by the Save above.
            return new { Id = pubObject.Id, Name = pubObject.Name };
        }
        #endregion 

        #endregion

        #region Methods

        /// <summary>
        /// Builds an unsaved copy of a PubObject's header and, recursively, of its child objects.
        /// Refs, placeholders and geometry materials are not copied here.
        /// </summary>
        private static PubObject CreateCopyForPubObject(PubObject source)
        {
            // The name records the source, for example source 42 named Chair becomes "copy
            // 42:Chair". The Position is a new object with the same values, and LastChangeDate is
            // set to now.
            var copy = new PubObject
            {
                Name = "copy " + source.Id + ":" + source.Name,
                Position = new Position
                {
                    X = source.Position.X,
                    Y = source.Position.Y,
                    Z = source.Position.Z,
                    RX = source.Position.RX,
                    RY = source.Position.RY,
                    RZ = source.Position.RZ,
                    SX = source.Position.SX,
                    SY = source.Position.SY,
                    SZ = source.Position.SZ
                },
                Type_Ref = source.Type_Ref,
                Size = source.Size,
                LastChangeDate = DateTime.Now,
            };

            foreach (var child in source.PubObjects1)
            {
                // Each child is copied through the same method, so the copy mirrors the whole
                // child hierarchy to its full depth.
                copy.PubObjects1.Add(CreateCopyForPubObject(child));
            }
            return copy;
        }

        #endregion
    }
}
