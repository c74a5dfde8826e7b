// Stands in for the outside mail server (smtp.gmail.com:587) that api/Send (SendController) mails through and that
// can't be reached here. Listens on 127.0.0.1 and speaks the SMTP that System.Net.Mail.SmtpClient needs (EHLO/HELO,
// MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT; no AUTH, no STARTTLS). Each message it receives is kept as one JSON file
// {"From","To":[...],"Subject","Body"} in the folder given: From/To are the envelope addresses, Subject and Body are
// decoded (encoded-words, quoted-printable, base64, charset).
//   mono SmtpStub.exe [port=2525] [folder=mail]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SmtpStub
{
    /// <summary>
    /// Accepts loopback SMTP connections, each on its own background thread, and runs the command
    /// dialogue in Talk, which hands every completed DATA block, dot-unstuffed, to Keep with the
    /// envelope sender and recipients. Keep splits the header from the body and unfolds the header
    /// lines. It decodes the body by its transfer encoding and charset, and the Subject through
    /// Words. It then writes the JSON under a temporary name and renames it to .json.
    /// </summary>
    public static class Program
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1"); // one char per byte, bytes kept as sent
        static string folder;
        static int count;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 2525;
            folder = Path.GetFullPath(args.Length > 1 ? args[1] : "mail");
            Directory.CreateDirectory(folder);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SmtpStub on 127.0.0.1:{0}, messages in {1}", port, folder);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try { Talk(stream); }
                catch (IOException) { }
            }
        }

        static void Talk(Stream stream)
        {
            Action<string> reply = text => { var b = Latin1.GetBytes(text + "\r\n"); stream.Write(b, 0, b.Length); };
            string from = null;
            var to = new List<string>();
            reply("220 127.0.0.1 SmtpStub ready");
            string line;
            while ((line = ReadLine(stream)) != null)
            {
                string verb = line.Split(' ')[0].ToUpperInvariant();
                if (verb == "EHLO") { reply("250-127.0.0.1 hello"); reply("250 8BITMIME"); }
                else if (verb == "HELO") reply("250 127.0.0.1 hello");
                else if (verb == "MAIL" && line.ToUpperInvariant().StartsWith("MAIL FROM:")) { from = Address(line.Substring(10)); to.Clear(); reply("250 OK"); }
                else if (verb == "RCPT" && line.ToUpperInvariant().StartsWith("RCPT TO:"))
                {
                    if (from == null) { reply("503 MAIL first"); continue; }
                    // Every recipient is taken without any check of its address or domain, whereas
                    // a real server can refuse one with a 5xx reply.
                    to.Add(Address(line.Substring(8))); reply("250 OK");
                }
                else if (verb == "DATA")
                {
                    if (to.Count == 0) { reply("503 RCPT first"); continue; }
                    reply("354 End data with <CR><LF>.<CR><LF>");
                    var data = new StringBuilder();
                    while ((line = ReadLine(stream)) != null && line != ".")
                        data.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                    if (line == null) return;
                    Keep(from, to, data.ToString());
                    from = null; to.Clear();
                    // Nothing is relayed onward: the message ends only as a file in the folder,
                    // and no recipient ever receives it.
                    reply("250 OK kept");
                }
                else if (verb == "RSET") { from = null; to.Clear(); reply("250 OK"); }
                else if (verb == "NOOP") reply("250 OK");
                else if (verb == "QUIT") { reply("221 Bye"); return; }
                else reply("502 Command not implemented");
            }
        }

        // One line without its CR LF, bytes as Latin-1 chars; null at the end of the stream.
        static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n') bytes.Add((byte)b);
            if (b == -1 && bytes.Count == 0) return null;
            if (bytes.Count > 0 && bytes[bytes.Count - 1] == '\r') bytes.RemoveAt(bytes.Count - 1);
            return Latin1.GetString(bytes.ToArray());
        }

        static string Address(string arg)
        {
            arg = arg.Trim();
            int lt = arg.IndexOf('<'), gt = arg.IndexOf('>');
            return lt >= 0 && gt > lt ? arg.Substring(lt + 1, gt - lt - 1) : arg.Split(' ')[0];
        }

        static void Keep(string from, List<string> to, string message)
        {
            int split = message.IndexOf("\r\n\r\n");
            string head = split < 0 ? message : message.Substring(0, split);
            string body = split < 0 ? "" : message.Substring(split + 4);
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in Regex.Replace(head, @"\r\n(?=[ \t])", "").Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                int colon = h.IndexOf(':');
                if (colon > 0) headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
            }
            string type, encoding, subject;
            headers.TryGetValue("Content-Type", out type);
            headers.TryGetValue("Content-Transfer-Encoding", out encoding);
            headers.TryGetValue("Subject", out subject);
            var charset = Regex.Match(type ?? "", @"charset=""?([^"";\s]+)", RegexOptions.IgnoreCase);
            string text = Charset(charset.Success ? charset.Groups[1].Value : "utf-8")
                .GetString(Decode(body, (encoding ?? "").Trim().ToLowerInvariant()));
            if (text.EndsWith("\r\n") && (encoding ?? "").ToLowerInvariant() != "base64") text = text.Substring(0, text.Length - 2);

            string json = "{\n  \"From\": " + Json(from) + ",\n  \"To\": [" + string.Join(", ", to.Select(Json)) +
                "],\n  \"Subject\": " + Json(Words(subject ?? "")) + ",\n  \"Body\": " + Json(text) + "\n}\n";
            string name = DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref count).ToString("D4");
            string temp = Path.Combine(folder, name + ".tmp");
            File.WriteAllText(temp, json, new UTF8Encoding(false));
            File.Move(temp, Path.Combine(folder, name + ".json")); // whole files only for a reader
        }

        static byte[] Decode(string body, string encoding)
        {
            if (encoding == "base64") return Convert.FromBase64String(Regex.Replace(body, @"\s", ""));
            if (encoding == "quoted-printable") return QuotedPrintable(Regex.Replace(body, @"=\r\n", ""), false);
            return Latin1.GetBytes(body);
        }

        static byte[] QuotedPrintable(string s, bool underscoreIsSpace)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '=' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                { bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.Add(underscoreIsSpace && s[i] == '_' ? (byte)' ' : (byte)s[i]);
            }
            return bytes.ToArray();
        }

        // RFC 2047 encoded-words; adjacent words of one charset are joined before decoding (a letter may be split).
        static string Words(string header)
        {
            var result = new StringBuilder();
            var pending = new List<byte>();
            string pendingCharset = null;
            int last = 0;
            Action flush = () =>
            {
                if (pendingCharset != null) result.Append(Charset(pendingCharset).GetString(pending.ToArray()));
                pending.Clear(); pendingCharset = null;
            };
            foreach (Match m in Regex.Matches(header, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?="))
            {
                string gap = header.Substring(last, m.Index - last), cs = m.Groups[1].Value.Split('*')[0];
                bool adjacent = pendingCharset != null && gap.Trim().Length == 0; // blank between two words is dropped
                if (!adjacent || !cs.Equals(pendingCharset, StringComparison.OrdinalIgnoreCase)) flush();
                if (!adjacent) result.Append(gap);
                pendingCharset = cs;
                pending.AddRange(m.Groups[2].Value.ToUpperInvariant() == "B"
                    ? Convert.FromBase64String(m.Groups[3].Value) : QuotedPrintable(m.Groups[3].Value, true));
                last = m.Index + m.Length;
            }
            flush();
            result.Append(header.Substring(last));
            return result.ToString();
        }

        static Encoding Charset(string name)
        {
            try { return Encoding.GetEncoding(name); }
            catch (ArgumentException) { return Encoding.UTF8; }
        }

        static string Json(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s ?? "")
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\t') sb.Append("\\t");
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}
