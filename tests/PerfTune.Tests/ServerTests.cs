/*
 * Starts the server in its own application domain on the simulated machine, with a default
 * configuration it writes itself, and drives it over IPC through the public factory. ServerHost
 * lives in that domain and owns the server. Client, PreferredClient, Listener and FailingListener
 * are remotable objects handed to the server, and the last two receive its callbacks back in the
 * tests' domain. All tests of the class share one fixture and open and release their own writer
 * sessions, because the server grants a single writer at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;

using Intel.PerfTune.Public;
using Intel.PerfTune.Server;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// The server started in this process on the stand-ins, in a domain of its own (its handlers
    /// are one per process, as are the handler tests'), and published on its IPC channels; the
    /// tests reach it through the factory at the URL the client builds.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// Proxy to the ServerHost in the server's domain.
        /// </summary>
        public readonly ServerHost Host;
        /// <summary>
        /// Remote factory at the URL the client builds from the port name and the interface's full
        /// type name.
        /// </summary>
        public readonly IPerfTunePublicFactory Factory;

        public ServerFixture()
        {
            string bin = Path.GetDirectoryName(typeof(ServerFixture).Assembly.Location);
            // ApplicationBase set to the output folder lets the new domain load the same
            // assemblies.
            AppDomain domain = AppDomain.CreateDomain("PerfTuneServer", null, new AppDomainSetup { ApplicationBase = bin });
            // The server logs the version of the entry assembly, which a program run in the domain sets.
            domain.ExecuteAssembly(Path.Combine(bin, "PlatformCheckExample.exe"));
            Host = (ServerHost)domain.CreateInstanceAndUnwrap(typeof(ServerHost).Assembly.FullName, typeof(ServerHost).FullName);
            // PreferredClient is the type the server lets take write access from another writer.
            Assert.True(Host.Start(typeof(PreferredClient)));
            // Registers the IPC client channel once in the tests' domain so the proxy below can
            // reach the server; registering a second channel under the same name would throw.
            ChannelServices.RegisterChannel(new IpcClientChannel("ServerTests", new BinaryClientFormatterSinkProvider()), false);
            Factory = (IPerfTunePublicFactory)Activator.GetObject(typeof(IPerfTunePublicFactory), "ipc://PerfTuneDaemonPort_0/" + typeof(IPerfTunePublicFactory));
        }

        public void Dispose()
        {
            Host.Stop();
        }
    }

    public class ServerHost : MarshalByRefObject
    {
        /// <summary>
        /// Set by Start and used by Stop and NotifyAllofShutdown.
        /// </summary>
        PerfTuneServer m_Server;

        public bool Start(Type preferred_client_type)
        {
            // No file yet: the server writes the default configuration and runs with it.
            string config = Path.Combine(Path.GetTempPath(), "PerfTune.ServerTests.config.xml");
            File.Delete(config);
            m_Server = new PerfTuneServer(false, config);
            return m_Server.Start(preferred_client_type);
        }

        public void Stop()
        {
            m_Server.Stop();
        }

        /// <summary>
        /// Forwards the shutdown notice with the given flags to the server's PerfTune object.
        /// </summary>
        public void NotifyAllofShutdown(DisconnectFlags flags)
        {
            m_Server.PerfTune.NotifyAllofShutdown(flags);
        }
    }

    /// <summary>
    /// Empty remotable object passed as a session's client; unlike PreferredClient, it cannot take
    /// write access from an open writer.
    /// </summary>
    public class Client : MarshalByRefObject
    {
    }

    /// <summary>
    /// A session opened with this type ends the current writer's session, which is told through
    /// OnDisconnect.
    /// </summary>
    public class PreferredClient : MarshalByRefObject
    {
    }

    /// <summary>
    /// Receives the server's notices in the tests' domain.
    /// </summary>
    public class Listener : MarshalByRefObject
    {
        /// <summary>
        /// Manual reset: once set it stays set until reset, which the ID loop in
        /// ServerJobsTests.Apply relies on.
        /// </summary>
        public readonly ManualResetEvent Told = new ManualResetEvent(false);
        /// <summary>
        /// Last transaction reported; each later notice overwrites it.
        /// </summary>
        public IApplyCommitTransaction Transaction;
        public DisconnectFlags Flags;

        public void OnTransactionComplete(IPerfTuneInput sender, IApplyCommitTransaction transaction)
        {
            Transaction = transaction;
            Told.Set();
        }

        public void OnDisconnect(IPerfTuneReader sender, DisconnectFlags flags)
        {
            Flags = flags;
            Told.Set();
        }
    }

    /// <summary>
    /// A subscriber whose handler fails.
    /// </summary>
    public class FailingListener : MarshalByRefObject
    {
        /// <summary>
        /// Counted with Interlocked, as notices may arrive on other threads than the test's.
        /// </summary>
        public int Calls;

        public void OnChanged(Intel.GenericParameters.ReadOnly.IParameterReader<float> sender, float value)
        {
            Interlocked.Increment(ref Calls);
            // Fails every notice; the test expects the server to drop this subscriber after the
            // first.
            throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Shares a collection with the handler tests so xUnit never runs them at the same time.
    /// </summary>
    [Collection("Handlers")]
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
                // The first supported value above the current one; the test needs such a value to
                // exist.
                float target = ratio.SupportedValues.First(v => v > ratio.Value);
                ratio.Value = target;
                // Setting Value only proposes; the applied value changes after ApplyManualTune.
                Assert.Equal(target, ratio.ProposedValue);
                Assert.NotEqual(target, ratio.Value);

                Listener listener = new Listener();
                input.OnApplyCommitTransactionComplete += listener.OnTransactionComplete;
                long id = input.ApplyManualTune();
                Assert.True(listener.Told.WaitOne(20000));
                // The notice must belong to the transaction this call started.
                Assert.Equal(id, listener.Transaction.TransactionID);
                Assert.Equal(target, ratio.Value);
                Assert.Equal(target, reader.ManualTune.Processor.Multiplier.Value);
                // The processor speed is read back from the stand-in: ratio times host clock, once
                // the monitor's next reading (1 Hz) has taken it.
                float clock = reader.ManualTune.Processor.HostClockFrequency.Value;
                // The result of SpinUntil is ignored; the next line does the check, equal after
                // rounding to one decimal place.
                SpinWait.SpinUntil(() => Math.Abs(target * clock - Convert.ToSingle(reader.GetSystemStateSnapshot()["CPU_SPEED_MONITOR"])) < 0.1, 5000);
                Assert.Equal(target * clock, Convert.ToSingle(reader.GetSystemStateSnapshot()["CPU_SPEED_MONITOR"]), 1);
                // The read-only session's parameter refuses writes even when cast to the input
                // interface.
                Assert.Throws<InvalidOperationException>(() => ((Intel.GenericParameters.Input.IParameterInput<float>)reader.ManualTune.Processor.Multiplier).Value = target);
            }
            finally
            {
                factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void SubscriberWhoseHandlerFailsIsRemoved()
        {
            IPerfTuneInput input = m_Server.Factory.GetPerfTuneInput(new Client());
            try
            {
                var ratio = input.ManualTune.Processor.Multiplier;
                FailingListener listener = new FailingListener();
                ratio.OnProposedValueChanged += listener.OnChanged;
                ratio.Value = ratio.SupportedValues.First(v => v > ratio.Value);
                // The first change reaches the listener exactly once, and that call throws.
                Assert.True(SpinWait.SpinUntil(() => listener.Calls == 1, 5000));
                Thread.Sleep(1000);
                // A second proposal after a pause; the count staying at 1 shows the failed
                // subscriber no longer gets notices.
                ratio.Value = ratio.SupportedValues.First(v => v > ratio.ProposedValue);
                Thread.Sleep(1000);
                Assert.Equal(1, listener.Calls);
            }
            finally
            {
                // Drops the proposals so later tests find the applied values only.
                input.ManualTune.ResetProposedValue(ResetOperations.ToCurrentValue);
                m_Server.Factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void ReadOnlySessionReadsTheMemoryTimingsTheWriterReads()
        {
            IPerfTunePublicFactory factory = m_Server.Factory;
            IMemoryTimingReader timing = factory.GetPerfTuneReadOnly().ManualTune.MemoryTiming.SystemMemoryTiming;
            IPerfTuneInput input = factory.GetPerfTuneInput(new Client());
            try
            {
                IMemoryTimingReader written = input.ManualTune.MemoryTiming.SystemMemoryTiming;
                // The simulated memory reports tCL 7, here by property, by parameter lookup and on
                // the first stick.
                Assert.Equal(7, timing.tCL.Value);
                // The read-only and writer sessions must report the same remaining timings.
                Assert.Equal(new[] { written.tRCD.Value, written.tRP.Value, written.tRASmin.Value, written.CPC.Value },
                    new[] { timing.tRCD.Value, timing.tRP.Value, timing.tRASmin.Value, timing.CPC.Value });
                Assert.Equal(7, ((Intel.GenericParameters.ReadOnly.IParameterReader<int>)timing.GetTimingParameter(MemoryTimingParameters.tCL)).Value);
                Assert.Equal(7, factory.GetPerfTuneReadOnly().ManualTune.MemoryTiming.MemorySticks[0].TimingInfo.tCL.Value);
            }
            finally
            {
                factory.ReleasePerfTuneInput(input);
            }
        }

        /// <summary>
        /// A read-only session reads the named properties and the state at boot: its properties
        /// and timings are those the server started with, and the writer's proposals stay out of it.
        /// </summary>
        [Fact]
        public void ReadOnlySessionReadsThePropertiesAndTheStateAtBoot()
        {
            IPerfTunePublicFactory factory = m_Server.Factory;
            IPerfTuneReader reader = factory.GetPerfTuneReadOnly();
            // Trailing NUL characters in the brand string are trimmed before comparing.
            Assert.Equal("Simulated Quad-Core Processor @ 2.67GHz", ((string)reader.ManualTune.Properties["CPUBrandString"]).TrimEnd('\0'));
            Assert.Equal(reader.ManualTune.Properties["CPUBrandString"], reader.StateAtBoot.Properties["CPUBrandString"]);
            IMemoryTimingReader boot = reader.StateAtBoot.MemoryTiming.SystemMemoryTiming;
            IMemoryTimingReader live = reader.ManualTune.MemoryTiming.SystemMemoryTiming;
            // ?. allows a timing to be absent; null on both sides still compares equal.
            Assert.Equal(new[] { live.tFAW?.Value, live.tRC?.Value }, new[] { boot.tFAW?.Value, boot.tRC?.Value });

            IPerfTuneInput input = factory.GetPerfTuneInput(new Client());
            var tCL = input.ManualTune.MemoryTiming.SystemMemoryTiming.tCL;
            try
            {
                tCL.Value = 8;
                Assert.Equal(8, tCL.ProposedValue);
                // The boot state keeps 7 though the writer has proposed 8.
                Assert.Equal(7, boot.tCL.ProposedValue);
            }
            finally
            {
                // Puts the proposal back before the session is released.
                tCL.Value = 7;
                factory.ReleasePerfTuneInput(input);
            }
        }

        [Fact]
        public void OneWriterAtATimeUnlessThePreferredClientTakesOver()
        {
            IPerfTunePublicFactory factory = m_Server.Factory;
            IPerfTuneInput first = factory.GetPerfTuneInput(new Client());
            Listener listener = new Listener();
            first.OnDisconnect += listener.OnDisconnect;
            // With a writer open, exclusive access is reported as taken and a second Client is
            // refused.
            Assert.False(factory.IsExclusiveWriteAccessAvailable);
            Assert.ThrowsAny<InvalidOperationException>(() => factory.GetPerfTuneInput(new Client()));

            // The preferred client gets a session despite the open writer, and the first writer is
            // told with the flags checked below.
            IPerfTuneInput preferred = factory.GetPerfTuneInput(new PreferredClient());
            Assert.NotNull(preferred.ManualTune);
            Assert.True(listener.Told.WaitOne(5000));
            Assert.Equal(DisconnectFlags.ServerOutOfRange_XtuServiceShutdown, listener.Flags);
            // The first session is not released here: the takeover already ended it, as the
            // availability check confirms.
            factory.ReleasePerfTuneInput(preferred);
            Assert.True(factory.IsExclusiveWriteAccessAvailable);
        }
    }
}
