/*
 * Process entry point that passes a single PerfTuneService instance to ServiceBase.Run, which
 * blocks while the service control manager drives it.
 */
using System.ServiceProcess;
using System.Configuration.Install;
using Microsoft.Win32;
using Intel.PerfTune.ServerConsole;
using Intel.PerfTune.ServerUtilities;
using Intel.Utilities;
using Intel.PerfTune.Service.Properties;


namespace Intel.PerfTune.Service
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[] { new PerfTuneService() };
            ServiceBase.Run(ServicesToRun);   
        }
    }
}
