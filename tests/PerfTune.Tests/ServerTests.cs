using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

using Intel.PerfTune.Public;
using Intel.PerfTune.Server;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The server started in this process on the stand-ins and published on its IPC channels;
    /// the tests reach it through the factory at the URL the client builds.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly PerfTuneServer Server;
        public readonly IPerfTunePublicFactory Factory;

        public ServerFixture()
        {
            string config = Path.Combine(Path.GetTempPath(), "PerfTune.ServerTests.config.xml");
            // Power-event switching reads the battery through WinForms, which Mono does not implement.
            File.WriteAllText(config, "<PerfTuneConfig><ManualTune><EnablePowerEventSwitching>false</EnablePowerEventSwitching></ManualTune></PerfTuneConfig>");
            // Mono gives the test host no entry assembly, whose version the server logs as it
            // starts; running a small program of the build in this domain sets one.
            if (Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(Path.GetDirectoryName(typeof(PerfTuneServer).Assembly.Location), "PlatformCheckExample.exe"));
            Server = new PerfTuneServer(false, config);
            Assert.True(Server.Start(typeof(PreferredClient)));
            Factory = (IPerfTunePublicFactory)Activator.GetObject(typeof(IPerfTunePublicFactory), "ipc://PerfTuneDaemonPort_0/" + typeof(IPerfTunePublicFactory));
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class Client : MarshalByRefObject
    {
    }

    public class PreferredClient : MarshalByRefObject
    {
    }

    [Collection("IPC channels")]
    public class ServerTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture m_Server;

        public ServerTests(ServerFixture server)
        {
            m_Server = server;
        }

        [Fact]
        public void ProposedRatioIsAppliedThroughTheClientsWrapper()
        {
            IPerfTunePublicFactory factory = m_Server.Factory;
            IPerfTuneReader reader = factory.GetPerfTuneReadOnly();
            IPerfTuneInput input = factory.GetPerfTuneInput(new Client());
            try
            {
                var ratio = input.ManualTune.Processor.Multiplier;
                float target = ratio.SupportedValues.First(v => v != ratio.Value);
                ratio.Value = target;
                Assert.Equal(target, ratio.ProposedValue);
                Assert.NotEqual(target, ratio.Value);

                IApplyCommitTransaction done = null;
                ManualResetEvent completed = new ManualResetEvent(false);
                input.OnApplyCommitTransactionComplete += (sender, transaction) => { done = transaction; completed.Set(); };
                long id = input.ApplyManualTune();
                Assert.True(completed.WaitOne(20000));
                Assert.Equal(id, done.TransactionID);
                Assert.Equal(target, ratio.Value);
                Assert.Equal(target, reader.ManualTune.Processor.Multiplier.Value);
                // The processor speed is read back from the stand-in: ratio times host clock.
                float clock = reader.ManualTune.Processor.HostClockFrequency.Value;
                Assert.Equal(target * clock, Convert.ToSingle(reader.GetSystemStateSnapshot()["CPU_SPEED_MONITOR"]), 1);
                Assert.Throws<InvalidOperationException>(() => ((Intel.GenericParameters.Input.IParameterInput<float>)reader.ManualTune.Processor.Multiplier).Value = target);
            }
            finally
            {
                factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void OneWriterAtATimeUnlessThePreferredClientTakesOver()
        {
            IPerfTunePublicFactory factory = m_Server.Factory;
            IPerfTuneInput first = factory.GetPerfTuneInput(new Client());
            DisconnectFlags? told = null;
            first.OnDisconnect += (sender, flags) => told = flags;
            Assert.False(factory.IsExclusiveWriteAccessAvailable);
            Assert.ThrowsAny<InvalidOperationException>(() => factory.GetPerfTuneInput(new Client()));

            IPerfTuneInput preferred = factory.GetPerfTuneInput(new PreferredClient());
            Assert.NotNull(preferred.ManualTune);
            SpinWait.SpinUntil(() => told != null, 5000);
            Assert.Equal(DisconnectFlags.ServerOutOfRange_XtuServiceShutdown, told);
            factory.ReleasePerfTuneInput(preferred);
            Assert.True(factory.IsExclusiveWriteAccessAvailable);
        }
    }
}
