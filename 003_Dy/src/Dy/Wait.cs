/*
 * Wait is a Block with a height, marked BlockIsParent.
 */
using System.Web;

namespace Dy
{
    public class Wait:Block
    {
        public Wait()
        {
            BlockIsParent = true;
            
        }
        public string Height { get; set; }
    }
}
