/*
 * HLayoutPart is one tab or layout part: HTML-permitted title and content, a Css string, and four
 * groups of three class strings, each group having Hif, Iif and Cif members, for Out, In, BOut and
 * BIn.
 */
using System.Web;

namespace Models
{
    public class HLayoutPart
    {
        public HLayoutPart()
        {
            
        }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Title { get; set; }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Content { get; set; }
        public string OutHifClass { get; set; }
        public string OutIifClass { get; set; }
        public string OutCifClass { get; set; }

        public string InHifClass { get; set; }
        public string InIifClass { get; set; }
        public string InCifClass { get; set; }

        public string BOutHifClass { get; set; }
        public string BOutIifClass { get; set; }
        public string BOutCifClass { get; set; }
        public string Css { get; set; }
        public string BInHifClass { get; set; }
        public string BInIifClass { get; set; }
        public string BInCifClass { get; set; }

    }
}
