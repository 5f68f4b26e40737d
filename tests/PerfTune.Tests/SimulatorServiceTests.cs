/*
 * Checks the simulator from outside and the service's start-up. The simulator is started in a
 * separate application domain and published over IPC; its fan meters are read through the factory.
 * s_Simulator is set and used only inside that domain through DoCallBack, and since statics are
 * per domain, the domain's own copy of the field holds it. A separate test removes the ClientType
 * registry value and expects the service to refuse to start, then puts the value back.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;

using Intel.PerfTune.Public;
using Intel.PerfTune.Service;
using Microsoft.Win32;
using PerfTuneServerFullTestApp;
using Xunit;

namespace PerfTune.Tests
{
    public class SimulatorServiceTests
    {
        [Fact]
        public void SimulatedMetersMoveForAClientOverIpc()
        {
            // A process domain publishes the factory once, so the simulator runs in a domain of its
            // own (the server's tests publish it in this one).
            AppDomain domain = AppDomain.CreateDomain("simulator", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(StartSimulator);
                // "ipc client" is the default channel name, so an earlier test in this process may
                // already have registered it; registering twice would throw.
                if (ChannelServices.GetChannel("ipc client") == null)
                    ChannelServices.RegisterChannel(new IpcClientChannel(), false);
                IPerfTunePublicFactory factory = (IPerfTunePublicFactory)Activator.GetObject(typeof(IPerfTunePublicFactory), "ipc://PerfTuneDaemonPort_0/" + typeof(IPerfTunePublicFactory));
                ReadOnlyCollection<IMeterReader<int>> fans = factory.GetPerfTuneReadOnly().HardwareMonitor.FanSpeeds;
                int[] before = fans.Select(f => f.Value).ToArray();
                // Waits 1.5 s so the simulator can move the meters; at least one fan reading must
                // then differ.
                Thread.Sleep(1500);
                Assert.NotEqual(before, fans.Select(f => f.Value).ToArray());
                // The memory rail's measured value is the memory voltage meter.
                Assert.Equal(MeterTypes.Vccddr, factory.GetPerfTuneReadOnly().ManualTune.Summary.VoltageSummaries[ConfigurableVoltages.Memory].Actual.MeterType);
            }
            finally
            {
                // Stops simulation and simulator inside their domain before it is unloaded.
                domain.DoCallBack(StopSimulator);
                AppDomain.Unload(domain);
            }
        }

        static Simulator s_Simulator;

        static void StartSimulator()
        {
            // The server logs the entry assembly's version; see ServerFixture.
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(Path.GetDirectoryName(typeof(Simulator).Assembly.Location), "PlatformCheckExample.exe"));
            s_Simulator = new Simulator(Simulator.SimulatorMode.Smackover, 0, null);
            // Start must succeed before the simulation begins.
            Assert.True(s_Simulator.Start(null));
            s_Simulator.BeginSimulation();
        }

        static void StopSimulator()
        {
            s_Simulator.EndSimulation();
            s_Simulator.Stop();
        }

        /// <summary>
        /// Exposes the protected OnStart so the test can start the service without the service
        /// controller.
        /// </summary>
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
            // The value is read first and deleted without error if absent; the finally block puts
            // it back only if it existed.
            key.DeleteValue("ClientType", false);
            try
            {
                // Assert.Throws requires exactly Exception, not a subclass, and the message must
                // name the missing value.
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
