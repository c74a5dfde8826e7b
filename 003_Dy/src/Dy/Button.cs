/*
 * Button is an Input whose constructor presets ButtonMode.Both, BlockIsParent, no wait indicator
 * and a placeholder image. ControlBase renders it through the view name DyButton.
 */
using System.Web;

namespace Dy
{
    public class Button:Input
    {
        public Button()
        {
            Mode = ButtonMode.Both;
            BlockIsParent = true;
            HasWait = false;
            Image = "/images/shapes/nan.svg";
        }
        public string Image { get; set; }
        public string Height { get; set; }
        public bool IsAbsolute { get; set; }
        public ButtonMode Mode { get; set; }
        public string ImageClass { get; set; }
        public bool IsSubmit { get; set; }
        public bool HasWait { get; set; }
    }
}
