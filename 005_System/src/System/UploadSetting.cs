/*
 * Decides where an uploaded file is stored and checks it. GetPath fills the #[..] placeholders in
 * DirFormat and NameFormat from Name, Group, Ext and the current time. It then returns either a
 * URL under Root or a disk path, built by replacing the term part of mapPath with Root. UploadRaw
 * and UploadUniqe set Name and Ext on this instance, then call GetPath for the folder, the file
 * path and the URL, so those values stay on the object afterward. Validate checks the size in KiB
 * and the MIME type.
 */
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
        /// <summary>
        /// With these defaults, a file "a.png" gets the URL "/Uploaded/General/a.png". LenMax 750
        /// rejects files over 768000 bytes in Validate.
        /// </summary>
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

        public string UploadRaw(HttpPostedFile file, string mapPath, string term)
        {
            // Keeps only the last segment of the client file name, splitting on both slash kinds.
            // Ext is the text after the last dot. Every ".Ext" is removed to get Name, so "a.b.b"
            // gives Name "a". A name with no dot, such as "readme", gets Ext "readme", Name
            // "readme", and the default file name "readme.readme".
            var pathParts = file.FileName.Split(new string[] { "/", "\\" }, StringSplitOptions.RemoveEmptyEntries);
            var fileName = pathParts.LastOrDefault();
            this.Ext = fileName.Split('.').LastOrDefault();
            this.Name = fileName.Replace("." + this.Ext, "");
            var dirPath = this.GetPath(mapPath, term, "", false, true);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            var filePath = this.GetPath(mapPath, term, "", false);
            // An existing file is kept, not replaced, and its URL is still returned.
            if (Directory.Exists(dirPath))
                if (!File.Exists(filePath))
                    file.SaveAs(filePath);
            return (this.GetPath(mapPath, term, "", true, false));
        }


        public string UploadUniqe(HttpPostedFile file, string mapPath, string term, string name = "", bool overwrite = false)
        {
            var pathParts = file.FileName.Split(new string[] { "/", "\\" }, StringSplitOptions.RemoveEmptyEntries);
            var fileName = pathParts.LastOrDefault();

            this.Ext = fileName.Split('.').LastOrDefault();
            // A GUID with its hyphens turned into 'u' gives a fresh name each time, so a collision
            // is unlikely even without overwrite.
            if (name == "")
                this.Name = Guid.NewGuid().ToString().Replace("_", "U").Replace("-", "u");
            else
            {
                this.Name = name;
            }
            var dirPath = this.GetPath(mapPath, term, "", false, true);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            var filePath = this.GetPath(mapPath, term, "", false);
            if (Directory.Exists(dirPath))
                if ((overwrite || !File.Exists(filePath)))
                    file.SaveAs(filePath);

            return (this.GetPath(mapPath, term, "", true));
        }

        public string GetPath(string mapPath, string term, string size = "", bool url = true, bool dir = false)
        {
            // mapPath and term are switched to backslashes, and every case-insensitive occurrence
            // of term is replaced by Root. For example, "C:\site\temp" with term "temp" and Root
            // "Uploaded" gives "C:\site\Uploaded".
            var rootPath = Text.RegularExpressions.Regex.Replace(mapPath.Replace("/", "\\"), Text.RegularExpressions.Regex.Escape(term.Replace("/", "\\")), this.Root.Replace("/", "\\"), Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Placeholders use local time; #[Owner] is always "Admin", and #[Size] takes the size
            // argument. The directory and file name are built the same way, so any placeholder
            // works in either format.
            var directory = DirFormat.Replace("#[Name]", Name).Replace("#[Group]", Group).Replace("#[Hour]", DateTime.Now.Hour.ToString("00")).Replace("#[Day]", DateTime.Now.Day.ToString("00")).Replace("#[Month]", DateTime.Now.Month.ToString("00")).Replace("#[Year]", DateTime.Now.Year.ToString("0000")).Replace("#[Owner]", "Admin").Replace("#[Ext]", Ext).Replace("#[Size]", size);
            var fileName = NameFormat.Replace("#[Name]", Name).Replace("#[Group]", Group).Replace("#[Hour]", DateTime.Now.Hour.ToString("00")).Replace("#[Day]", DateTime.Now.Day.ToString("00")).Replace("#[Month]", DateTime.Now.Month.ToString("00")).Replace("#[Year]", DateTime.Now.Year.ToString("0000")).Replace("#[Owner]", "Admin").Replace("#[Ext]", Ext).Replace("#[Size]", size);
            // The URL keeps forward slashes and is rooted at "/" plus Root. Disk paths switch the
            // directory to backslashes and, when dir is true, stop before the file name.
            if (url)
            {
                return ("/" + Root + directory + fileName);
            }
            else
            {
                if (dir)
                    return (rootPath + directory.Replace("/", "\\"));
                else
                    return (rootPath + directory.Replace("/", "\\") + fileName);
            }

        }

        public bool Validate(HttpPostedFile file)
        {
            // Limits are in KiB. With LenMax 750, ContentLength 768001 fails, and LenMin null
            // means no lower bound.
            if ((LenMin.HasValue && file.ContentLength < LenMin.Value * 1024) || (LenMax.HasValue && file.ContentLength > LenMax.Value * 1024))
            {
                return false;
            }
            // Exts holds lowercase MIME types, such as "image/png", not file extensions. The type
            // is derived from the file name's extension, and a null list skips the check.
            if (Exts != null && !Exts.Contains(MimeMapping.GetMimeMapping(file.FileName).ToLower()))
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// Loads the image from disk, re-encodes it in the given format and returns the bytes as
        /// Base64. The image and the stream are disposed on return.
        /// </summary>
        public static string ImageToBase64(string path, System.Drawing.Imaging.ImageFormat format)
        {
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, format);
                byte[] imageBytes = stream.ToArray();
                return Convert.ToBase64String(imageBytes);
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
