/*
 * Runs four geometry actions against the Publish database. It inserts a batch of meshes, creates a
 * material linked to given geometries, replaces or extends the links of an existing material, or
 * inserts one geometry with a new material and position. Each case opens its own PublishEntities
 * context, queues entities through the EFRepository helper and calls Save once. Generated ids are
 * read only after that save. GeoHelper carries the inputs for every case, and each case reads only
 * its own fields; any other action returns null.
 */
using Prop.UI.Areas.Services.Models.Publish;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace Prop.UI.Areas.Services.Controllers
{
    public class GeometryController : ApiBaseController<Geometry, Nan, GeoHelper, GeoActions, long>
    {

        protected override object Action(GeoActions action, GeoHelper helper)
        {
            switch (action)
            {
                // Each posted geometry is copied into a new Geometry stamped with the current time
                // and the shared group Name. Command is not copied in this case.
                case GeoActions.InsertList:
                    {
                        var db = new PublishEntities();
                        var insertList = new List<Geometry>();

                        foreach (var geo in helper.InsertList)
                        {
                            insertList.Add(new Geometry()
                            {
                                Date = DateTime.Now,
                                Faces = geo.Faces,
                                Vertices = geo.Vertices,
                                Uvs = geo.Uvs,
                                GroupName = helper.Name,
                                Name = geo.Name ?? "Unknown",
                            });

                            // Each new geometry is handed to Insert as soon as it is built, and a
                            // single Save after the loop stores the whole batch.
                            db.Geometries.EFRepository().Insert(insertList.Last(), "Error Insert");

                        }

                        db.Geometries.EFRepository().Save("Save Changes");

                        // size is the sum of the Length values of Vertices, Uvs and Faces, for
                        // example 10 + 4 + 6 = 20.
                        return insertList.Select(x => new { id = x.GeometryId, name = x.Name, v = x.Vertices, uvs = x.Uvs, f = x.Faces, size = x.Vertices.Length + x.Uvs.Length + x.Faces.Length });

                    }
                case GeoActions.CreateMaterialMap:
                    {
                        var db = new PublishEntities();


                        // One material is shared by every link made in this case.
                        var material = new Material
                        {
                            Name = "Unkown",
                            EashStruct = ""
                        };

                        // Each geometry id gets a link with an identity placement: zero
                        // translation, zero rotation and unit scale. For example, MaterialMaps [5,
                        // 7] gives one material with two links.
                        foreach (var geometryId in helper.MaterialMaps)
                        {
                            db.GeometryMaterials.EFRepository().Insert(new GeometryMaterial()
                             {
                                 GeometryId = geometryId,
                                 Material = material,
                                 Position = new Position()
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
                                 }
                             }, "Error Insert");
                        }

                        // The links are queued with a reference to the material, so this insert
                        // and save store the material together with them.
                        db.Materials.EFRepository().Insert(material, "Error Insert").Save("Save Changes");

                        return new { MaterialId = material.MaterialId, GeoMats = material.GeometryMaterials.Select(x => new { GeoMatId = x.GeometryMaterialId, GeoId = x.GeometryId }) };
                    }
                case GeoActions.ReplaceMaterialMap:
                    {
                        var db = new PublishEntities();

                        // MatId must be set, since .Value on a null long? throws
                        // InvalidOperationException.
                        var oldMat = db.Materials.EFRepository().Fetch<MaterialFetcher>().Get(helper.MatId.Value);

                        if (oldMat != null)
                        {


                            // First() needs the material to have at least one existing link. That
                            // link's PubObject_Ref is copied onto every new link.
                            var pubObjectId = oldMat.GeometryMaterials.First().PubObject_Ref;
                            // The old link ids are captured before any delete, so the reply can
                            // list them in both modes.
                            var oldGeoMatIds = oldMat.GeometryMaterials.Select(x => x.GeometryMaterialId).ToList();
                            var geoMats = db.GeometryMaterials.EFRepository();

                            // AttachMode null or false replaces the old links, and true keeps
                            // them. With old links {11, 12} and MaterialMaps [5], replace leaves
                            // one link and attach leaves three.
                            if (helper.AttachMode != true)
                                geoMats.Delete(x => oldGeoMatIds.Any(y => y == x.GeometryMaterialId), "Error Delete(s)");

                            foreach (var geometryId in helper.MaterialMaps)
                            {
                                geoMats.Insert(new GeometryMaterial()
                                {
                                    GeometryId = geometryId,
                                    Material = oldMat,
                                    Position = new Position()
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
                                    PubObject_Ref = pubObjectId
                                }, "Error Insert");
                            }

                            geoMats.Save("Save Changes");

                            // The material is fetched again so the reply lists the links stored
                            // after the save.
                            oldMat = db.Materials.EFRepository().Fetch<MaterialFetcher>().Get(helper.MatId.Value);

                            return new
                            {
                                MaterialId = oldMat.MaterialId,
                                OldMaterialGeo = oldGeoMatIds,
                                GeoMats = oldMat.GeometryMaterials.Select(x => new { GeoMatId = x.GeometryMaterialId, GeoId = x.GeometryId })
                            };

                        }

                        ApiUtility.ThrowEx("no Material Fonded");
                        return null;
                    }
                // Saves one geometry with a new material named imported, at the given position,
                // under the PubObject in Pub, which must be set.
                case GeoActions.InsertGeoWithMaterial:
                    {
                        var db = new PublishEntities();

                        var geometry = new Geometry()
                                {
                                    Date = DateTime.Now,
                                    Faces = helper.Geo.Faces,
                                    Vertices = helper.Geo.Vertices,
                                    Uvs = helper.Geo.Uvs,
                                    Command = helper.Geo.Command,
                                    GroupName = helper.Name,
                                    Name = helper.Geo.Name ?? "Unknown"
                                };

                        geometry.GeometryMaterials.Add(new GeometryMaterial()
                        {
                            Material = new Material()
                            {
                                EashStruct = helper.Mat,
                                Template = " &lt;div class=&quot;hld matHolder&quot; tabindex=&quot;1&quot; onclick=&quot;mHolder(this)&quot; onkeyup=&quot;mHolderKey(event, this);&quot;&gt;" +
"&lt;div&gt;" +
"        &lt;textarea class=&quot;hdn-i&quot;&gt;#[Code]&lt;&#x2F;textarea&gt;" +
"        &lt;div class=&quot;p-00 m-00 mb-00125 p-00125&quot;&gt;" +
"            &lt;div class=&quot;fs-04 ctrwhite2 c-twhite rad-05 c-hgray&quot; onclick=&quot;mExp(null,this)&quot;&gt;&lt;span class=&quot;c-hred p-0005&quot; onclick=&quot;mRemove(null,this)&quot;&gt;×&lt;&#x2F;span&gt;Code&lt;&#x2F;div&gt;" +
"            &lt;div class=&quot;inp w-full h-20 owf hdn-i&quot;&gt;" +
"                 &lt;textarea class=&quot;inpt owf-x h-20 w-full ctrwhite2 fs-07 c-twhite&quot; cols=&quot;35&quot; rows=&quot;35&quot; id=&quot;Code&quot; name=&quot;Code&quot;&gt;function(){ var " +
helper.Mat.Replace("__a", "__b") + " ;return __b;}() &lt;&#x2F;textarea&gt;" +
"            &lt;&#x2F;div&gt;" +
"        &lt;&#x2F;div&gt;" +
"     &lt;&#x2F;div&gt;&lt;div&gt;&lt;&#x2F;div&gt;&lt;div&gt;&lt;&#x2F;div&gt;&lt;&#x2F;div&gt;" +
"  &lt;textarea class=&quot;fs-06 ctrans c-twhite w-full h-auto mt-05 owf&quot; id=&quot;matSource&quot; cols=&quot;32&quot; rows=&quot;30&quot;&gt;&lt;&#x2F;textarea&gt;" +
" ",
                                Name = "imported"
                            },
                            Position = helper.Pos,
                            PubObject_Ref = helper.Pub.Value
                        });


                        // The geometry, its link and the new material are stored in one insert and
                        // save, after which GeometryId holds the generated key.
                        db.Geometries.EFRepository().Insert(geometry, "Error Insert").Save("Save Changes");



                        return geometry.GeometryId;

                    }
                default:
                    return null;
            }
        }

    }

    /// <summary>
    /// Inputs for every geometry action. InsertList and Name feed InsertList; MaterialMaps, MatId
    /// and AttachMode feed the material-map cases; Geo, Name, Pub, Mat and Pos feed
    /// InsertGeoWithMaterial.
    /// </summary>
    public class GeoHelper
    {
        public List<Geometry> InsertList { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Geometry ids to link to a material, one new link per id, duplicates included.
        /// </summary>
        public List<long> MaterialMaps { get; set; }
        public long? MatId { get; set; }
        public bool? AttachMode { get; set; }


        public Geometry Geo { get; set; }
        public long? Pub { get; set; }
        public string Mat { get; set; }
        public Position Pos { get; set; }
    }
}
