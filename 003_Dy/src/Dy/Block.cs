/*
 * Block extends Hidden with its own Setting and with prefix, postfix and attribute strings that
 * MVC model binding accepts even when they contain HTML.
 */
using System.Web;

namespace Dy
{
    public class Block:Hidden
    {
        #region .ctor
        /// <summary>
        /// Setting is created here, so it starts non-null with LayoutPath set to ~/Views/Dynamic.
        /// </summary>
        public Block() {
            Setting = new Setting() { 
                LayoutPath ="~/Views/Dynamic"
            };
        }
        #endregion  
        public Setting Setting { get; set; }

        [System.Web.Mvc.AllowHtmlAttribute]
        public string Prefix { get; set; }

        public bool BlockIsParent { get; set; }

        [System.Web.Mvc.AllowHtmlAttribute]
        public string Postfix { get; set; }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Attributes { get; set; }
        public string Click { get; set; }
        public string Class { get; set; }
    }
}
