/*
 * Windows service that defers its real start: OnStart arms a one-shot timer, and when it fires,
 * Run builds one OrchestrationScheduler for each Orchestration_ entry and keeps them in
 * threadsList.
 */
using System.Diagnostics;
using System.ServiceProcess;
using System.Collections;

namespace SigmaJoFotraWS
{
    public partial class SigmaJoFotraWS : ServiceBase
    {
        // The main timer for the service, starts the schedulers
        private System.Timers.Timer StartTimer;

        private ArrayList threadsList;


        public SigmaJoFotraWS()
        {
            InitializeComponent();
        }


        //the function start all the scheduler 
        void Run(object source, System.Timers.ElapsedEventArgs args)
        {

            int conncetionsCount =ConfigirationManager.OrchestrationList.Count;
            for (int i = 0; i < conncetionsCount; i++)
            {

                string threadName = ConfigirationManager.OrchestrationList.Keys[i];

                string connectionString = ConfigirationManager.OrchestrationList[i];

                // Entries rejected by parsing are still added to the list, but their timers never
                // start.
                threadsList.Add(new OrchestrationScheduler(threadName, connectionString));
                
            }

        }


        protected override void OnStart(string[] args)
        {             


            // TRACER

            EventLog.WriteEntry("SigmaJoFotraWS", "START"); 

            StartTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.Run);


            // TRACER

            EventLog.WriteEntry("SigmaJoFotraWS", "Timer");


            // The first use of ConfigirationManager runs its static constructor; a missing
            // MessagesPath then throws here and OnStart fails.
            StartTimer.Interval = ConfigirationManager.StartTimeInterval;

            // TRACER

            EventLog.WriteEntry("SigmaJoFotraWS", "cONFIG");

            // Run fires only once; a repeating timer would add another scheduler for every entry
            // on each tick.
            StartTimer.AutoReset = false; // will stop once 
            StartTimer.Start();


            // TRACER
            EventLog.WriteEntry("SigmaJoFotraWS", "END");
        }

        protected override void OnStop()
        {
        }
    }
}
