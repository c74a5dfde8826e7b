/*
 * Tests the running site's api/Send endpoint against a local SMTP stub process, with the port
 * taken from the SmtpPort setting in Web.config. The constructor stops the stub that start.sh
 * launched and waits for the port to go quiet. A test can then start its own stub with
 * StartStandIn, post through Site, and read the mail the stub leaves as a JSON file in a per-test
 * temp folder. Dispose kills the test's stub, deletes the folder, and relaunches the site's stub
 * the way start.sh does.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// api/Send through the started site, with the SMTP stand-in (stubs/SmtpStub) on the port Web.config names.
    /// Each test runs its own stand-in; the one start.sh runs (.run/smtp.pid) is stopped meanwhile and started again after.
    /// </summary>
    public class SendTests : IDisposable
    {
        /// <summary>
        /// Static initializers run in textual order, so Root must stay above Exe, which is built
        /// from it.
        /// </summary>
        static readonly string Root = FindRoot();
        static readonly string Exe = Path.Combine(Root, "stubs", "SmtpStub", "bin", "SmtpStub.exe");
        readonly string pidFile = Path.Combine(Root, ".run", "smtp.pid");
        readonly int port = SmtpPort();
        readonly bool siteStandIn;
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own Guid-named folder
        /// and never reads another test's mail.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "smtpstub-" + Guid.NewGuid().ToString("N"));
        Process standIn;

        public SendTests()
        {
            siteStandIn = StopSiteStandIn();
            // Polls at most 50 times, 100 ms apart, which is about 5 s; the assert fails on the
            // 51st try if the port is still taken after the site's stub was stopped.
            for (int i = 0; Listening(); i++)
            {
                Assert.True(i < 50, "something other than the stand-in listens on 127.0.0.1:" + port);
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            // standIn stays null in tests that never call StartStandIn, such as the no-server
            // test.
            if (standIn != null && !standIn.HasExited) { standIn.Kill(); standIn.WaitForExit(5000); }
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            // This runs only when the constructor actually stopped a stub, and it rewrites
            // .run/smtp.pid so the next test's constructor can find the process again.
            if (siteStandIn) // as start.sh starts it
                Process.Start(new ProcessStartInfo("/bin/sh", "-c \"nohup mono stubs/SmtpStub/bin/SmtpStub.exe " + port +
                    " .run/mail > .run/smtp.log 2>&1 < /dev/null & echo $! > .run/smtp.pid\"")
                { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true }).WaitForExit();
        }

        [Fact]
        public void SendMailsTheSubjectAndTextToTheMailServer()
        {
            // The stub must be listening before the post, or the site gets a send error instead of
            // "true".
            StartStandIn();
            string subject = "تماس با ما " + Guid.NewGuid().ToString("N"), data = "سلام،\r\nthis came through api/Send.";

            Assert.Equal("true", Post(subject, data));

            // Single() fails on zero or several JSON files, so this also proves exactly one mail
            // reached the stub.
            var mail = JObject.Parse(File.ReadAllText(Directory.GetFiles(folder, "*.json").Single()));
            Assert.Equal(subject, (string)mail["Subject"]);
            Assert.Equal(data, (string)mail["Body"]);
            // The request carries only Subject and Data, so both addresses come from the site's
            // side.
            Assert.Equal("sender@mailbox.example", (string)mail["From"]);
            Assert.Equal("inbox@mailbox.example", (string)mail["To"].Single());
        }

        [Fact]
        public void SendAnswersTheErrorMessageWhenNoMailServerListens()
        {
            // The expected text comes from the same SmtpClient failing against the same port,
            // where the constructor made sure nothing listens; the site must answer that message
            // as a JSON string.
            string expected = null;
            try { new SmtpClient("127.0.0.1", port).Send("a@x.example", "b@x.example", "s", "b"); }
            catch (SmtpException x) { expected = x.Message; }
            Assert.NotNull(expected);

            Assert.Equal(JsonConvert.SerializeObject(expected), Post("Nobody", "hears this."));
        }

        static string Post(string subject, string data)
        {
            // Errors are expected inside a success response, so any non-2xx status fails here
            // before the body is compared.
            var answer = Site.Send("POST", "/api/Send/0", JsonConvert.SerializeObject(new { Subject = subject, Data = data }));
            Assert.True(answer.IsSuccessStatusCode, "api/Send answered " + (int)answer.StatusCode);
            return answer.Text();
        }

        void StartStandIn()
        {
            standIn = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\" " + port + " \"" + folder + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Polls for up to about 10 s, and stops early if the stub process has already exited.
            for (int i = 0; !Listening(); i++)
            {
                Assert.False(standIn.HasExited || i > 100, "the SMTP stand-in did not start: " + Exe);
                Thread.Sleep(100);
            }
        }

        bool StopSiteStandIn()
        {
            if (!File.Exists(pidFile)) return false;
            // The pid file can outlive its process and the pid can be reused, so
            // /proc/<pid>/cmdline is checked for SmtpStub.exe before killing anything.
            string pid = File.ReadAllText(pidFile).Trim(), cmdline = "/proc/" + pid + "/cmdline";
            if (!File.Exists(cmdline) || !File.ReadAllText(cmdline).Contains("SmtpStub.exe")) return false;
            var process = Process.GetProcessById(int.Parse(pid));
            process.Kill();
            process.WaitForExit(5000);
            return true;
        }

        bool Listening()
        {
            // A completed connect means something listens; a refused connect throws
            // SocketException.
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        static int SmtpPort()
        {
            var setting = XDocument.Load(Path.Combine(Root, "007_Prop", "Web.config")).Descendants("appSettings").Elements("add")
                .FirstOrDefault(a => (string)a.Attribute("key") == "SmtpPort");
            // If no SmtpPort entry exists, the port is 2525; a value that isn't a number makes
            // int.Parse throw.
            return setting == null ? 2525 : int.Parse((string)setting.Attribute("value"));
        }

        static string FindRoot()
        {
            // Walks up from the test assembly's folder, then from the working directory, until a
            // folder holding Prop.slnx is found.
            foreach (var start in new[] { Path.GetDirectoryName(typeof(SendTests).Assembly.Location), Environment.CurrentDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "Prop.slnx"))) return dir.FullName;
            throw new InvalidOperationException("Prop.slnx not found above the tests or the working folder");
        }
    }
}
