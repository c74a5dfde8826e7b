/*
 * Node is a tree item for rendering, with HTML-permitted title and content, CSS strings for the
 * node, content, sub-items and leaves, a collapse flag, and a value and helper object.
 * OnBindChildren is a public delegate field.
 */
using System.Collections.Generic;
using System.Web;


namespace Dy
{
    public class Node:ControlBase
    {
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Title { get; set; }
        [System.Web.Mvc.AllowHtmlAttribute]
        public string Content { get; set; }
        public string ContentCss { get; set; }
        public object Helper { get; set; }
        public bool RunTimeBinding { get; set; }
        public string NodeCss { get; set; }
        public BindChildrenHandler<Node> OnBindChildren;
        public string Css { get; set; }
        public object Value { get; set; }
        public string RootName { get; set; }
        public string SubCss { get; set; }
        public string LeafCss { get; set; }
        public bool Collapse { get; set; }
        /// <summary>
        /// The constructor leaves Children null until a caller assigns a list.
        /// </summary>
        public List<Node> Children { get; set; }
        public Node()
        {
        }
    }
}
