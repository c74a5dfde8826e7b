/*
 * Upload is an Input with the same display defaults as Button plus a multi-file flag and a service
 * path that starts empty. FtpUpload adds only its type name, so ControlBase renders it through
 * DyFtpUpload rather than DyUpload.
 */
using Models;
using System.Web;

namespace Dy
{
    public class Upload:Input
    { 
        public Upload()
        {
            Mode = ButtonMode.Both;
            BlockIsParent = true;
            HasWait = false;
            Image="/images/shapes/nan.svg";
            UploadServicePath = "";
        }
        public string Image { get; set; }
        public string Height { get; set; }
        public ButtonMode Mode { get; set; }
        public string ImageClass { get; set; }
        public bool HasWait { get; set; }


        public bool UploadMulti { get; set; }
        public string UploadServicePath { get; set; }

 
    }
    public class FtpUpload:Upload
    {
        public FtpUpload()
        {
            
        }
    }
}
