using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;


namespace System
{
    public class UploadSetting
    {
        public UploadSetting()
        {
            Name = "Unknown";
            Group = "General";
            Root = "Uploaded";
            DirFormat = "/#[Group]/";
            NameFormat = "#[Name].#[Ext]";
            LenMax = 750;

        }

        public string Name { get; set; }
        public string Root { get; set; }
        public string Group { get; set; }
        public string NameFormat { get; set; }
        public string DirFormat { get; set; }
        public string Ext { get; set; }
        public int? LenMin { get; set; }
        public int? LenMax { get; set; }
        public List<string> Exts { get; set; }
        public string P1 { get; set; }
        public ImageSetting Image { get; set; }

        public string UploadRaw(HttpPostedFile f, string p, string term)
        {
            var ff = f.FileName.Split(new string[] { "/", "\\" }, StringSplitOptions.RemoveEmptyEntries);
            var fn = ff.LastOrDefault();
            var ex = fn.Split('.').LastOrDefault();
            this.Ext = ex;
            this.Name = fn.Replace("." + this.Ext, "");
            var ph = this.GetPath(p, term, "", false, true);
            if (!Directory.Exists(ph))
            {
                Directory.CreateDirectory(ph);
            }
            var ph1 = this.GetPath(p, term, "", false);
            if (Directory.Exists(ph))
                if (!File.Exists(ph1))
                    f.SaveAs(ph1);
            return (this.GetPath(p, term, "", true, false));
        }


        public string UploadUniqe(HttpPostedFile f, string p, string term, string name = "", bool overwrite = false)
        {
            var ff = f.FileName.Split(new string[] { "/", "\\" }, StringSplitOptions.RemoveEmptyEntries);
            var fn = ff.LastOrDefault();

            var ex = fn.Split('.').LastOrDefault();
            this.Ext = ex;
            if (name == "")
                this.Name = Guid.NewGuid().ToString().Replace("_", "U").Replace("-", "u");
            else
            {
                this.Name = name;
            }
            var ph = this.GetPath(p, term, "", false, true);
            if (!Directory.Exists(ph))
            {
                Directory.CreateDirectory(ph);
            }
            var ph1 = this.GetPath(p, term, "", false);
            if (Directory.Exists(ph))
                if ((overwrite || !File.Exists(ph1)))
                    f.SaveAs(ph1);

            return (this.GetPath(p, term, "", true));
        }

        public string GetPath(string mapPath, string term, string size = "", bool url = true, bool dir = false)
        {
            var ph = Text.RegularExpressions.Regex.Replace(mapPath.Replace("/", "\\"), Text.RegularExpressions.Regex.Escape(term.Replace("/", "\\")), this.Root.Replace("/", "\\"), Text.RegularExpressions.RegexOptions.IgnoreCase);
            var ds = DirFormat.Replace("#[Name]", Name).Replace("#[Group]", Group).Replace("#[Hour]", DateTime.Now.Hour.ToString("00")).Replace("#[Day]", DateTime.Now.Day.ToString("00")).Replace("#[Month]", DateTime.Now.Month.ToString("00")).Replace("#[Year]", DateTime.Now.Year.ToString("0000")).Replace("#[Owner]", "Admin").Replace("#[Ext]", Ext).Replace("#[Size]", size);
            var nn = NameFormat.Replace("#[Name]", Name).Replace("#[Group]", Group).Replace("#[Hour]", DateTime.Now.Hour.ToString("00")).Replace("#[Day]", DateTime.Now.Day.ToString("00")).Replace("#[Month]", DateTime.Now.Month.ToString("00")).Replace("#[Year]", DateTime.Now.Year.ToString("0000")).Replace("#[Owner]", "Admin").Replace("#[Ext]", Ext).Replace("#[Size]", size);
            if (url)
            {
                return ("/" + Root + ds + nn);
            }
            else
            {
                if (dir)
                    return (ph + ds.Replace("/", "\\"));
                else
                    return (ph + ds.Replace("/", "\\") + nn);
            }

        }

        public bool Validate(HttpPostedFile f)
        {
            if ((LenMin.HasValue && f.ContentLength < LenMin.Value * 1024) || (LenMax.HasValue && f.ContentLength > LenMax.Value * 1024))
            {
                return false;
            }
            if (Exts != null && !Exts.Contains(MimeMapping.GetMimeMapping(f.FileName).ToLower()))
            {
                return false;
            }
            return true;

        }
        public static string ImageToBase64(string path, System.Drawing.Imaging.ImageFormat format)
        {
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
            using (MemoryStream m = new MemoryStream())
            {
                image.Save(m, format);
                byte[] imageBytes = m.ToArray();
                string base64String = Convert.ToBase64String(imageBytes);
                return base64String;
            }
        }
        public class ImageSetting
        {
            public List<string> ImageSizes { get; set; }
            public int? WidthMin { get; set; }
            public int? WidthMax { get; set; }
            public int? HeightMin { get; set; }
            public int? HeightMax { get; set; }
            public int? RatioMin { get; set; }
            public int? RatioMax { get; set; }
        }
    }
}
