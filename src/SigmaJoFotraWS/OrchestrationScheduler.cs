/*
 * Posts a fixed XML message file to an HTTP endpoint on a repeating timer, with one scheduler for
 * each configured entry. The scheduler builds an OrchestrationThread, which parses the entry and
 * reads the file once, then wires the timer's Elapsed event to its send method. Each tick resends
 * the same bytes through ServiceActions.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Timers;

namespace SigmaJoFotraWS
{
    class OrchestrationScheduler
    {
        System.Timers.Timer timer;


        public OrchestrationScheduler(string threadName, string connectionString)
        {

            OrchestrationThread Orchestrator = new OrchestrationThread(threadName, connectionString);
            timer = new System.Timers.Timer();

            timer.Elapsed += new System.Timers.ElapsedEventHandler(Orchestrator.StartOrchestration);
            // Interval is in milliseconds; a malformed entry gives 0, which the Timer setter refuses,
            // so that entry is not scheduled and the entries after it still are.
            if (Orchestrator.Interval <= 0)
                return;
            timer.Interval = Orchestrator.Interval;
            timer.AutoReset = true;
            timer.Start();

        }


        class OrchestrationThread
        {
            private string uri;

            private string threadName;
            private string fileName;
            private string connectionString;
            /// <summary>
            /// Stored in milliseconds: Init multiplies the configured minutes by 60000, so 5
            /// becomes 300000.
            /// </summary>
            private double interval = 0;    // minutes
            private byte[] messageBytes;

            public double Interval
            {
                get { return interval; }
            }

            public OrchestrationThread(string threadName, string connectionString)
            {

                this.threadName = threadName;
                this.connectionString = connectionString;

                Init();
            }


            private void Init()
            {
                string[] connectionParts = connectionString.Split(new char[] { '@' });

                // Requires exactly three '@'-separated parts: file name, minutes and URI. A URI
                // that contains '@' gives four parts and is rejected.
                if (connectionParts == null | !(connectionParts.Length == 3))
                {
                    uri = string.Empty;
                    fileName = string.Empty;
                    interval = 0;
                    return;
                }

                fileName = connectionParts[0].Trim();
                // Non-numeric minutes such as "5.5", or an empty part, fall back to 1800000 ms (30
                // minutes). A value of "-5" parses to -300000, which the constructor leaves
                // unscheduled.
                try
                {
                    // mint
                    // ms = mint * 60000
                    interval = Convert.ToInt32(connectionParts[1].Trim()) * 60000d;
                }
                catch (Exception) { interval = 3000 * 60 * 10; }   // 30 minutes
                uri = connectionParts[2].Trim();

                // Trailing backslashes are trimmed before a single one is added, so msgs\ and msgs
                // joined with a.xml both give msgs\a.xml.
                string messagePath = ConfigirationManager.MessagePath.Trim().TrimEnd(new char[] { '\\' }) + "\\" + fileName;


                // Read File 
                messageBytes = ServiceActions.ReadFileAsBytes(messagePath, threadName);

            }

            /// <summary>
            /// Runs on a thread-pool thread at every tick; because AutoReset is set, a slow send
            /// can overlap the next tick.
            /// </summary>
            public void StartOrchestration(object source, System.Timers.ElapsedEventArgs args)
            {
                try
                {
                    // TRACER
                    ServiceActions.SendXMLMessageToHTTPRecieveLocation(uri, messageBytes, threadName);

                }
                catch (Exception ex)
                {
                    // TRACER
                    EventLog.WriteEntry(threadName, " Fail Send Message  Ex.Message :" + ex.Message);
                }
            }
        }
    }
}
