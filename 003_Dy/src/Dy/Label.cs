/*
 * Label is a Block marked BlockIsParent; LabelStyle.Class returns a whitespace-only class string.
 */
using System.Web;

namespace Dy
{
    public class Label:Block
    {
        public Label()
        {
            BlockIsParent = true;
        }
    }
    public class LabelStyle 
    {
        public static string Class 
        {
            get {
                return "  ";
            }
        }
    }
}
