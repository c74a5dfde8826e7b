/*
 * HLayoutBanner holds banner classes and images, starting with a repeat image path and an empty
 * main image.
 */
namespace Models
{
    public class HLayoutBanner
    {
        public HLayoutBanner()
        {
            RepeatImage = "/Images/shapes/7liveRep.svg";
            Image = "";
        }
        public string RepeatImage { get; set; }
        public bool CustomBanner { get; set; }
        public string OutClass { get; set; }

        public string InClass { get; set; }
        public string Image { get; set; }
        public string ImageCss { get; set; }
    }
}
