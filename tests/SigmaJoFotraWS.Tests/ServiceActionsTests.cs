/*
 * Exercises two static ServiceActions helpers directly, without starting the service: reading a
 * message file into bytes and posting bytes to a URL.
 */
using System.IO;
using System.Text;
using SigmaJoFotraWS;
using Xunit;

namespace SigmaJoFotraWS.Tests
{
    public class ServiceActionsTests
    {
        [Fact]
        public void ReadFileAsBytesDropsByteOrderMarkAndGivesNullForMissingFile()
        {
            string path = Path.GetTempFileName();
            // Written with a UTF-8 byte order mark, so the equality shows ReadFileAsBytes returns
            // the bytes without it; after deletion the same call gives null.
            File.WriteAllText(path, "<Message>é</Message>", new UTF8Encoding(true));

            Assert.Equal(Encoding.UTF8.GetBytes("<Message>é</Message>"), ServiceActions.ReadFileAsBytes(path, "Orchestration_Test"));
            File.Delete(path);
            Assert.Null(ServiceActions.ReadFileAsBytes(path, "Orchestration_Test"));
        }

        [Fact]
        public void SendXMLMessageToHTTPRecieveLocationReturnsWhenNothingListens()
        {
            // Nothing listens on the FreePort port, so the post fails to connect; the test passes
            // only if that failure does not throw.
            ServiceActions.SendXMLMessageToHTTPRecieveLocation("http://127.0.0.1:" + ServiceTests.FreePort() + "/", new byte[] { 60 }, "Orchestration_Test");
        }
    }
}
