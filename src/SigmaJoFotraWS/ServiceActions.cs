using System;
using System.Net;
using System.IO;
using System.Diagnostics;

namespace SigmaJoFotraWS
{
    public class ServiceActions
    {

        /// <summary>
        /// The function uses bytes to POST
        /// </summary>
        /// <param name="url">The endpoint uri</param>
        /// <param name="dataBytes">The bytes to POST</param>  
        public static void SendXMLMessageToHTTPRecieveLocation(string url, byte[] dataBytes, string threadName)
        {
            // Prepare web request...
            HttpWebRequest myRequest = null;
            HttpWebResponse response = null;
            Stream newStream = null;
            // Any failure, including a null dataBytes from a failed file read, is logged and
            // swallowed so the timer keeps firing on the next interval.
            try
            {

                myRequest = (HttpWebRequest)WebRequest.Create(url);
                myRequest.Method = "POST";
                myRequest.ContentType = "text/xml";
                // ContentLength must equal the bytes written below, or the request stream throws
                // when closed short or overrun.
                myRequest.ContentLength = dataBytes.Length;

                newStream = myRequest.GetRequestStream();
                // Send the data.
                newStream.Write(dataBytes, 0, dataBytes.Length);
                newStream.Flush();
                //Get response
                response = (HttpWebResponse)myRequest.GetResponse();

            }
            catch (Exception ex)
            {
                // TRACER
                EventLog.WriteEntry(threadName, " Fail in Send Message  to url : " + url + " Ex.Message :" + ex.Message);
            }
            finally
            {
                // Cleanup errors are logged under the same message as send errors, so the two
                // cannot be told apart in the event log.
                try
                {
                    if (newStream != null)
                        newStream.Close();
                    if (response != null)
                        response.Close();
                    if (myRequest != null)
                        myRequest.Abort();

                }
                catch (Exception ex)
                {
                    // TRACER
                    EventLog.WriteEntry(threadName, " Fail in Send Message  to url : " + url + " Ex.Message :" + ex.Message);
                }
            }
        }

        /// <summary>
        /// The function reads a message file to bytes and returns it
        /// </summary>
        /// <param name="messagePath">The full file pathe</param>
        /// <returns>The contet of the file as byte arraye or null if failed</returns>
        public static byte[] ReadFileAsBytes(string messagePath, string threadName)
        {
            StreamReader reader = null;
            byte[] messageBytes = null;
            try
            {
                // StreamReader detects a byte order mark and otherwise decodes as UTF-8, so the
                // file is re-encoded to UTF-8 without any BOM it had.
                reader = new StreamReader(messagePath);
                String messageString = reader.ReadToEnd();
                messageBytes = System.Text.Encoding.UTF8.GetBytes(messageString);
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(threadName, " Fail Read Message  Ex.Message :" + ex.Message);
                // Null tells the caller the read failed; the failure itself is only visible in the
                // event log.
                messageBytes = null;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return messageBytes;
        }

    }
}
