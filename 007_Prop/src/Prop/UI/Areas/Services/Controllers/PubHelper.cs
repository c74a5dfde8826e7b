/*
 * Holds request parameters for publish calls and serves as the helper type that PubObjectCaller
 * passes to ApiFace alongside PubObjectController. It only carries values: id lists, an optional
 * publish id, page and sort indexes, two lists of PosList entries, and two nested shapes for an
 * insert list and a carrier import. No member has logic.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using Prop.UI.Areas.Services.Controllers;
using Prop.UI.Areas.Services.Models.Publish;

namespace Prop.UI.Areas.Services.Controllers
{
    public class PubHelper
    {
        public InsertListStr InsertList { get; set; }
        public ImportCarrierStr ImportCarrier { get; set; }

        public List<Int64> Ids { get; set; }
        public List<Int64> gids { get; set; }
        public List<Int64> mids { get; set; }
        /// <summary>
        /// PubId, PageIndex and SortIndex are nullable, so each can be left unset on its own.
        /// </summary>
        public Int64? PubId { get; set; }
        public Int32? PageIndex { get; set; }
        public Int32? SortIndex { get; set; }

        public List<PosList> Refs { get; set; }
        public List<PosList> Holders { get; set; }
        public class InsertListStr
        {
            public List<Int64> List { get; set; }
            public string Name { get; set; }
            public Int32 Group { get; set; }
            public string Product_Ref { get; set; }
            public double Size { get; set; }
            public Int64 Id { get; set; }
        }

        public class ImportCarrierStr
        {
            public Int64 Id { get; set; }
            public Int64 CarrierParentId { get; set; }
        }

        /// <summary>
        /// Nine double components plus a nullable Id; both Refs and Holders use this shape.
        /// </summary>
        public class PosList
        {
            public double MX { get; set; }
            public double MY { get; set; }
            public double MZ { get; set; }
            public double RX { get; set; }
            public double RY { get; set; }
            public double RZ { get; set; }
            public double SX { get; set; }
            public double SY { get; set; }
            public double SZ { get; set; }
            public Int64? Id { get; set; }
        }
    }
}
