using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using Intel.PerfTune.Public;
using Intel.PerfTune.Service;
using Microsoft.Win32;
using PerfTuneServerFullTestApp;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The simulator publishes on the server's IPC channels, so it runs apart from the server's tests.
    /// </summary>
    [Collection("IPC channels")]
    public class SimulatorServiceTests
    {
        [Fact]
        public void SimulatedMetersMoveForAClientOverIpc()
        {
            Simulator simulator = new Simulator(Simulator.SimulatorMode.Smackover, 0, null);
            Assert.True(simulator.Start(null));
            try
            {
                IPerfTunePublicFactory factory = (IPerfTunePublicFactory)Activator.GetObject(typeof(IPerfTunePublicFactory), "ipc://PerfTuneDaemonPort_0/" + typeof(IPerfTunePublicFactory));
                ReadOnlyCollection<IMeterReader<int>> fans = factory.GetPerfTuneReadOnly().HardwareMonitor.FanSpeeds;
                int[] before = fans.Select(f => f.Value).ToArray();
                simulator.BeginSimulation();
                Thread.Sleep(1500);
                simulator.EndSimulation();
                Assert.NotEqual(before, fans.Select(f => f.Value).ToArray());
            }
            finally
            {
                simulator.Stop();
            }
        }

        class Service : PerfTuneService
        {
            public void Start()
            {
                OnStart(new string[0]);
            }
        }

        [Fact]
        public void ServiceDoesNotStartWithoutTheClientTypeValue()
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Intel\XTUservice");
            object clientType = key.GetValue("ClientType");
            key.DeleteValue("ClientType", false);
            try
            {
                Exception e = Assert.Throws<Exception>(() => new Service().Start());
                Assert.Contains("ClientType", e.Message);
            }
            finally
            {
                if (clientType != null)
                    key.SetValue("ClientType", clientType);
            }
        }
    }
}
