/*
 * Runs the built service as a separate mono-service process with a generated config and checks it
 * from outside: an HttpListener catches what it posts, and event log entries, written as files
 * under the test folder, are searched for expected source and message text. StartService must run
 * first, since HasEntry, WaitFor polling and Stop rely on the folder and process it sets up;
 * Dispose kills the process if a test fails before reaching Stop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace SigmaJoFotraWS.Tests
{
    /// <summary>
    /// Each test runs the built RalteNia.exe under mono-service, on a copy in its own folder with
    /// its own RalteNia.exe.config and event log, since the config is read once per process.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets a fresh folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "SigmaJoFotraWS.Tests", Guid.NewGuid().ToString());
        Process service;

        // A failed test leaves no service running behind it.
        public void Dispose()
        {
            if (service != null && !service.HasExited)
                service.Kill();
        }

        [Fact]
        public void PostsMessageOnScheduleLogsFailuresAndStopsOnSigterm()
        {
            Directory.CreateDirectory(Path.Combine(folder, "messages"));
            File.WriteAllText(Path.Combine(folder, "messages", "message.xml"), "<Message>Hello</Message>");
            string url = "http://127.0.0.1:" + FreePort() + "/ReceiveLocation/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();

            // Orchestration values here have three @-separated parts (file name, 1, listener URL);
            // Broken lacks that shape, Post names the file written above, and Missing names a file
            // that does not exist.
            StartService(
                "<add key='StartTimeInterval' value='500' />" +
                "<add key='MessagesPath' value='" + Path.Combine(folder, "messages") + "' />" +
                "<add key='Orchestration_Broken' value='broken' />" +
                "<add key='Orchestration_Post' value='message.xml@1@" + url + "' />" +
                "<add key='Orchestration_Missing' value='missing.xml@1@" + url + "' />");
            // A timed wait on the async handle makes a silent service fail the test instead of
            // blocking forever.
            IAsyncResult received = listener.BeginGetContext(null, null);
            Assert.True(received.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(90)), "no POST arrived");
            HttpListenerContext context = listener.EndGetContext(received);
            Assert.Equal("text/xml", context.Request.ContentType);
            Assert.Equal("<Message>Hello</Message>", new StreamReader(context.Request.InputStream).ReadToEnd());
            context.Response.Close();

            Assert.True(HasEntry("SigmaJoFotraWS", "START"));
            Assert.True(HasEntry("Orchestration_Missing", "Fail Read Message"));
            // Polled, as this entry may not yet be written when the POST arrives; the text must
            // match the logged message exactly, double space included.
            Assert.True(WaitFor(() => HasEntry("Orchestration_Missing", "Fail in Send Message  to url : " + url)));
            Stop();
            listener.Stop();
        }

        [Fact]
        public void StartsWithDefaultIntervalWhenStartTimeIntervalIsMissing()
        {
            StartService("<add key='MessagesPath' value='" + folder + "' />");

            Assert.True(WaitFor(() => HasEntry("SigmaJoFotraWS", "END")), "the start did not finish");
            // False means the process is still running two seconds after END, so starting without
            // StartTimeInterval did not stop the service.
            Assert.False(service.WaitForExit(2000));
            Stop();
        }

        [Fact]
        public void RefusesStartWhenMessagesPathIsMissing()
        {
            StartService("<add key='StartTimeInterval' value='500' />");

            // Without MessagesPath the process is expected to exit by itself, with a non-zero
            // code, within 30 seconds.
            Assert.True(service.WaitForExit(30000));
            Assert.NotEqual(0, service.ExitCode);
        }

        /// <summary>
        /// Binding port 0 lets the OS pick a free loopback port, which is read and then released
        /// for the caller.
        /// </summary>
        internal static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void StartService(string appSettings)
        {
            Directory.CreateDirectory(folder);
            // Copies the exe and its library beside the config so mono-service loads this folder's
            // RalteNia.exe.config.
            foreach (string file in new[] { "RalteNia.exe", "SigmaJoFotraWS.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
            File.WriteAllText(Path.Combine(folder, "RalteNia.exe.config"),
                "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");

            // The -l lock file lives in the test folder, so each test's service has its own lock.
            ProcessStartInfo info = new ProcessStartInfo("mono-service", "--debug -l:" + Path.Combine(folder, "lock") + " RalteNia.exe");
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Routes event log writes to files under folder/eventlog, which HasEntry reads.
            info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(folder, "eventlog");
            service = Process.Start(info);
        }

        bool HasEntry(string source, string message)
        {
            string log = Path.Combine(folder, "eventlog", "Application");
            // Each entry is a file; matching "Source: name" up to the newline stops one source
            // name from matching another that starts with it.
            return Directory.Exists(log) && Directory.GetFiles(log).Select(File.ReadAllText)
                .Any(entry => entry.Contains("Source: " + source + "\n") && entry.Contains(message));
        }

        static bool WaitFor(Func<bool> condition)
        {
            // Up to 100 checks 100 ms apart, about ten seconds, then one last check gives the
            // result.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        void Stop()
        {
            // Sends SIGTERM through the kill command and waits for kill itself; the service then
            // has ten seconds to exit.
            Process.Start("kill", "-TERM " + service.Id).WaitForExit();
            Assert.True(service.WaitForExit(10000), "SIGTERM did not end the service");
        }
    }
}
