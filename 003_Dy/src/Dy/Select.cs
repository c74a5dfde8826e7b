using System;
using System.Collections.Generic;
using System.Web;

namespace Dy
{
    /// <summary>
    /// Select is an Input for single or multi choice lists, with image, height, edit and item
    /// classes, an item template, a load script under its own generated function name, and selected
    /// title values.
    /// </summary>
    public class Select : Input
    {
        public Select()
        {
            BlockIsParent = true;
            Image = "/images/shapes/garrow.svg";
            // A separate GUID gives FunctionName a name distinct from Input's ChangeName, so the
            // load and change scripts do not collide.
            FunctionName = "f_" + Guid.NewGuid().ToString().Replace("-", "");
        }
        public bool Rtl { get; set; }
        public string Height { get; set; }
        public string ImageClass { get; set; }
        public string EditClass { get; set; }
        public string ItemsClass { get; set; }
        public string ItemsTemplate { get; set; }
        public string Image { get; set; }
        public bool HideRemoveIcon { get; set; }
        public bool IsMulti { get; set; }
        public string Script { get; set; }
        public string FunctionName { get; set; }
        public bool Editable { get; set; }
        public object Title { get; set; }
        public string SelectedTitle { get; set; }
        public List<string> SelectedTitles { get; set; }
        public bool UpMode { get; set; }


    }
    public class SelectDefaultStyles
    {
        public SelectDefaultStyles()
        {
            
        }
        /// <summary>
        /// Class and Edit are static fields, shared by every reader in the process.
        /// </summary>
        public static string Class=" c-hblue c-fblue rad-05 cwgray h-mx-0125 ";
        public static string Edit= " ctrans ba-i-01 c-b-itrans c-b-i-hgray c-b-i-fgray  c-hwhite c-i-fwhite pl-00125 pr-00125 rad-02 ";
    }
}
