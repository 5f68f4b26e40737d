/*
 * Drives one shared VirtualDeviceCommandProcessor with init, read, apply, commit and derived-value
 * commands, and checks the answers the simulated hardware gives. Each command carries a response
 * callback. Send registers error info for the command's event id, posts the command, blocks until
 * the callback fires, then removes the error info and returns the status and value. A command sent
 * with no callback is seen only through the processor's OnItemNotSupported event. The fixture
 * collects those reports in a locked list and signals them with an auto-reset event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Config;
using Intel.PerfTune.DeviceData;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.VirtualDevices;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// One virtual device command processor on the simulated machine for the tests below.
    /// </summary>
    public sealed class VirtualDeviceFixture : IDisposable
    {
        /// <summary>
        /// Built with a default configuration and shared by every test in the class; shut down once
        /// in Dispose.
        /// </summary>
        public readonly VirtualDeviceCommandProcessor Processor = new VirtualDeviceCommandProcessor(new PerfTuneConfig());
        /// <summary>
        /// Filled by the event handler and read by the tests, with both sides locking on the list
        /// itself.
        /// </summary>
        public readonly List<ItemId> Unsupported = new List<ItemId>();
        /// <summary>
        /// Each Set releases a single wait and then resets, so every wait needs a fresh report.
        /// </summary>
        public readonly AutoResetEvent UnsupportedReported = new AutoResetEvent(false);

        public VirtualDeviceFixture()
        {
            Processor.OnItemNotSupported += delegate(ItemId item)
            {
                lock (Unsupported) Unsupported.Add(item);
                UnsupportedReported.Set();
            };
        }

        public void Dispose()
        {
            Processor.Shutdown();
        }
    }

    /// <summary>
    /// Commands sent to the virtual devices as the command handlers send them, answered through the
    /// hardware stand-ins.
    /// </summary>
    public class VirtualDeviceTests : IClassFixture<VirtualDeviceFixture>
    {
        private readonly VirtualDeviceFixture m_Fixture;

        public VirtualDeviceTests(VirtualDeviceFixture fixture)
        {
            m_Fixture = fixture;
        }

        /// <summary>Sends a command and waits for its answer: status and value.</summary>
        private KeyValuePair<ErrorTypes, object> Send(Func<VirtualDeviceResponse, IVirtualDeviceCommandMessage> make)
        {
            // Written by the callback; the wait below ensures it is set before it is returned.
            KeyValuePair<ErrorTypes, object> answer = new KeyValuePair<ErrorTypes, object>();
            ManualResetEvent answered = new ManualResetEvent(false);
            // The callback keeps only the status and the value, ignoring sender, event id, item
            // and errors.
            IVirtualDeviceCommandMessage command = make((sender, eventId, item, status, value, errors) =>
            {
                answer = new KeyValuePair<ErrorTypes, object>(status, value);
                answered.Set();
            });
            // Error info is in place before the command is posted and removed only after the
            // answer, so it exists for the whole time the command is handled.
            m_Fixture.Processor.AddErrorInfo(command.IdOfEvent);
            Assert.True(m_Fixture.Processor.SendMessage(command));
            // Waits at most 20 seconds for the callback.
            Assert.True(answered.WaitOne(20000));
            m_Fixture.Processor.RemoveErrorInfo(command.IdOfEvent);
            return answer;
        }

        private object Value(Func<VirtualDeviceResponse, IVirtualDeviceCommandMessage> make)
        {
            // Any status other than SUCCESS fails the test here, so callers receive only values
            // from successful commands.
            KeyValuePair<ErrorTypes, object> answer = Send(make);
            Assert.Equal(ErrorTypes.SUCCESS, answer.Key);
            return answer.Value;
        }

        private object Init(ItemId item)
        {
            // An init answer is an IItemData; only its Value is returned.
            return ((IItemData)Value(r => new VirtualDeviceInitCommand(item, r))).Value;
        }

        [Fact]
        public void ItemsInitializeAndReadFromTheHardware()
        {
            Assert.Equal(21f, Init(ItemId.ProcessorFamily));
            Assert.Equal(100f, Init(ItemId.AppliedSocketCoreRatio));
            Assert.Equal(46f, Init(ItemId.CPU_CORE_TEMPERATURE_MONITOR));
            // A read after init returns the same ratio that init reported.
            Assert.Equal(100f, Value(r => new VirtualDeviceReadCommand(ItemId.AppliedSocketCoreRatio, r)));
        }

        [Fact]
        public void AppliedAndCommittedValuesReachTheHardware()
        {
            Assert.Equal(21f, Init(ItemId.BootPstate));
            // A successful apply answers true, and a read right after shows the new value.
            Assert.Equal(true, Value(r => new VirtualDeviceApplyCommand(ItemId.BootPstate, r, 24f)));
            Assert.Equal(24f, Value(r => new VirtualDeviceReadCommand(ItemId.BootPstate, r)));

            // Voltages go there in steps; the regulator then holds the new value.
            Assert.Equal(1.5f, Init(ItemId.DRAM1Voltage));
            Assert.Equal(true, Value(r => new VirtualDeviceApplyCommand(ItemId.DRAM1Voltage, r, 1.7f)));
            Assert.Equal(1.7f, Value(r => new VirtualDeviceReadCommand(ItemId.DRAM1Voltage, r)));

            // The regulator keeps nothing over a restart: the disk store keeps what is committed.
            Assert.Equal(true, Value(r => new VirtualDeviceCommitCommand(ItemId.DRAM1Voltage, r, 1.7f)));
            // Read straight from the disk store, not through a command.
            Assert.Equal(1.7f, DiskStoreDevice.ReadCurrentValue(ItemId.DRAM1Voltage));
            // The whole init answer is kept so CommitSupported can be checked before committing.
            IItemData fan = (IItemData)Value(r => new VirtualDeviceInitCommand(ItemId.FanControlBackup, r));
            Assert.True(fan.CommitSupported);
            Assert.Equal(true, Value(r => new VirtualDeviceApplyCommand(ItemId.FanControlBackup, r, 60f)));
            Assert.Equal(true, Value(r => new VirtualDeviceCommitCommand(ItemId.FanControlBackup, r, 60f)));
            Assert.Equal(60f, DiskStoreDevice.ReadCurrentValue(ItemId.FanControlBackup));
        }

        [Fact]
        public void DerivedClockIsCalculatedFromItsInputs()
        {
            Dictionary<ItemId, IComparable> inputs = new Dictionary<ItemId, IComparable>();
            inputs.Add(ItemId.HostClockNominalFrequencyMHz, 133.33f);
            inputs.Add(ItemId.ProcessorCoreRatio, 20f);
            // The calculation uses only the given inputs: 133.33 × 20, about 2666.6.
            Assert.Equal(133.33f * 20f, Value(r => new VirtualDeviceCalculateDerivedValueCommand(ItemId.DerivedCoreClock, r, inputs)));

            // A read gathers the inputs from their own devices.
            float clock = (float)Value(r => new VirtualDeviceReadBootValueCommand(ItemId.HostClockNominalFrequencyMHz, r));
            float ratio = (float)Value(r => new VirtualDeviceReadBootValueCommand(ItemId.ProcessorCoreRatio, r));
            // The boot values of both inputs are read separately, and their product must match the
            // read.
            Assert.Equal(clock * ratio, Value(r => new VirtualDeviceReadCommand(ItemId.DerivedCoreClock, r)));
            // The ratio's boot value is 20, the same as the explicit input above.
            Assert.Equal(20f, ratio);
        }

        [Fact]
        public void CommandsTheHardwareCannotServeAreErrors()
        {
            // A voltage regulator the machine lacks: reported as not supported.
            Assert.True(m_Fixture.Processor.SendMessage(new VirtualDeviceInitCommand(ItemId.GTVoltage, null)));
            Assert.True(m_Fixture.UnsupportedReported.WaitOne(20000));
            // Takes the same lock the fixture's handler uses when adding.
            lock (m_Fixture.Unsupported) Assert.Contains(ItemId.GTVoltage, m_Fixture.Unsupported);

            // A value the regulator has no setting for.
            Assert.NotEqual(ErrorTypes.SUCCESS, Send(r => new VirtualDeviceApplyCommand(ItemId.CoreVoltage, r, 5f)).Key);
        }
    }
}
