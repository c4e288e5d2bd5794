/*
 * Entry point that hands a single SigmaJoFotraWS service instance to the service control manager
 * through ServiceBase.Run.
 */
using System.ServiceProcess;

namespace RalteNia
{
    static class Program
    {
        static void Main()
        {            
            ServiceBase[] ServicesToRun = new ServiceBase[]
            {
                new SigmaJoFotraWS.SigmaJoFotraWS()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
