/*
 * Assembles an uploaded file from chunks and saves it under the Musics folder. Each request
 * without Done carries hex text in Data, decodes it to bytes and appends them to the buffer kept
 * for its Key in the static FtpCache. A later request with Done true and the same Key writes that
 * buffer to a new randomly named file and drops the buffer. Every chunk for a Key must arrive
 * before its Done request. Both paths touch FtpCache.Files only while holding FtpCache.Sync.
 */
using Prop.UI.Areas.Services.Models.Publish;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace Prop.UI.Areas.Services.Controllers
{
    public class FtpController : ApiBaseController<Nan, Nan, FTPModel, NanEnum, long>
    {
        protected override object Action(NanEnum action, FTPModel helper)
        {
            // Only Done == true finishes an upload; null or false means the request is another
            // chunk.
            if (helper.Done == true)
            {
                var serverSave = HttpContext.Current.Server.MapPath(".");
                // A Guid with its dashes turned into underscores gives a fresh name for each
                // upload.
                var name = Guid.NewGuid().ToString().Replace("-", "_");

                if (string.IsNullOrEmpty(helper.Extension))
                    helper.Extension = "mp4";

                // Musics is served as it is: only the media kinds it holds, no page or script the server would run
                if (helper.Extension.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0
                    || !new[] { "mp4", "mp3", "m4a", "aac", "wav", "ogg", "webm" }.Contains(helper.Extension.ToLowerInvariant()))
                {
                    ApiUtility.ThrowEx("Invalid file extension");
                    return null;
                }

                // The target folder comes from the request's mapped path, with slashes made
                // backslashes and the segment api\ftp swapped for Musics, ignoring case; for
                // example C:\site\api\ftp becomes C:\site\Musics\<name>.mp4.
                var fileSave = System.Text.RegularExpressions.Regex.Replace(serverSave.Replace("/", "\\"), "api\\\\ftp", "Musics", System.Text.RegularExpressions.RegexOptions.IgnoreCase) + "\\" + name + "." + helper.Extension;
                lock (FtpCache.Sync)
                {
                    var stream = new System.IO.FileStream(fileSave, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write, System.IO.FileShare.Write);
                    // The Key must already hold chunks, because the Dictionary indexer throws
                    // KeyNotFoundException for a missing key.
                    var all = FtpCache.Files[helper.Key].ToArray();
                    stream.Write(all, 0, all.Length);
                    stream.Close();
                    // The buffer is removed once it is written, so a second Done for the same Key
                    // finds nothing.
                    FtpCache.Files.Remove(helper.Key);
                }
                // The returned web path /Musics/<name>.<ext> points at the file just written.
                return new List<object>().AddItem<object>(new { path = "/Musics/" + name + "." + helper.Extension });
            }

            // Each even index starts a two-character hex pair, so "0aFF" gives bytes 0x0A and
            // 0xFF; an odd-length string makes the final Substring throw, and a non-hex pair makes
            // Convert.ToByte throw.
            var bytes = Enumerable.Range(0, helper.Data.Length)
                                  .Where(x => x % 2 == 0)
                                  .Select(x => Convert.ToByte(helper.Data.Substring(x, 2), 16)).ToArray().ToList();


            lock (FtpCache.Sync)
            {
                // The dictionary is created lazily inside the lock, so two first requests cannot
                // both create it.
                if (FtpCache.Files == null)
                    FtpCache.Files = new Dictionary<Guid, List<byte>>();

                // The first chunk for a Key becomes its list and later chunks append to it, so the
                // bytes are joined in the order the requests take the lock.
                if (!FtpCache.Files.Keys.Contains(helper.Key))
                    FtpCache.Files.Add(helper.Key, bytes);
                else
                {
                    FtpCache.Files[helper.Key].AddRange(bytes);
                }
            }


            // Returns the count of bytes decoded from this chunk, which is half the length of
            // Data.
            return bytes.Count();
        }
    }

    /// <summary>
    /// Holds the process-wide upload buffers, keyed by upload Key. They live only in memory, so
    /// they last only as long as the application.
    /// </summary>
    public class FtpCache
    {
        public static Dictionary<Guid, List<byte>> Files { get; set; }
        // uploads reach Files and its lists from several requests at once: under this lock
        public static readonly object Sync = new object();

    }
    /// <summary>
    /// Request body for one upload step: Data is the hex chunk, Key groups the chunks, Done asks
    /// for the save, and Extension names the file type.
    /// </summary>
    public class FTPModel
    {
        public string Data { get; set; }
        public Guid Key { get; set; }
        public bool? Done { get; set; }
        public string Extension { get; set; }
    }
}
