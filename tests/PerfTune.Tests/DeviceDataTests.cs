/*
 * Exercises item data from device detection against the simulated machine. Each item supplies
 * hardware command messages for applying and reading; Run sends them through a
 * HardwareCommandProcessor one at a time, and the item turns the reply back into a value. xUnit
 * creates a new instance for each test, so each test has its own detection and processor, and
 * Dispose shuts the processor down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.DeviceData;
using Intel.PerfTune.HardwareAbstraction;
using Xunit;

namespace PerfTune.Tests
{
    /// <summary>
    /// Items found by the device detection on the simulated machine, read and written through the
    /// hardware command processor as the virtual devices do it.
    /// </summary>
    public class DeviceDataTests : IDisposable
    {
        private readonly DeviceDetection m_Devices = new DeviceDetection(null);
        private readonly HardwareCommandProcessor m_Processor = new HardwareCommandProcessor((e, context) => { });

        public void Dispose()
        {
            m_Processor.Shutdown();
        }

        /// <summary>Sends the messages in order and returns the reply values (one value, or object[] for several).</summary>
        private object Run(List<IHardwareCommandMessage> messages)
        {
            // Each message is sent only after the previous one has replied, so the messages run in
            // list order.
            List<object> values = new List<object>();
            foreach (IHardwareCommandMessage message in messages)
            {
                ManualResetEvent done = new ManualResetEvent(false);
                object value = null;
                // These locals are written inside the handler, so they need starting values before
                // they can be read below.
                ErrorTypes status = ErrorTypes.ErrorUnknown;
                Exception error = null;
                message.ResponseHandler = (sender, s, v, e) => { status = s; value = v; error = e; done.Set(); };
                m_Processor.SendMessage(message, MessagePriority.Normal);
                // A missing reply fails the test after 5 seconds instead of hanging it.
                Assert.True(done.WaitOne(5000));
                // The exception text becomes the assertion message.
                Assert.True(error == null, error == null ? null : error.ToString());
                Assert.Equal(ErrorTypes.ErrorNone, status);
                values.Add(value);
            }
            // Example: a read made of one message yields that message's value itself, while a read
            // made of three yields an object[] of three; this is the shape GetValueFromData is
            // given.
            return values.Count == 1 ? values[0] : values.ToArray();
        }

        private T ApplyAndRead<T>(IItemData<T> item, T value) where T : IComparable
        {
            // Only setting items build apply messages, hence the cast; the replies to the apply
            // are discarded.
            Run(((ISettingItemData)item).GetApplyMessage(value, null, null));
            return item.GetValueFromData(Run(item.GetReadMessage(null, null)));
        }

        [Fact]
        public void MsrSettingIsWrittenAndReadBack()
        {
            IItemData<float> ratio;
            m_Devices.GetProcessorData(ItemId.CpuCoreFrequency, out ratio);
            Assert.Equal(24f, ApplyAndRead(ratio, 24f));
        }

        [Fact]
        public void SmbusAndPortSettingsAreWrittenAndReadBack()
        {
            IItemData<float> voltage, clock, gpio;
            m_Devices.GetVoltageData(ItemId.CoreVoltage, out voltage);
            m_Devices.GetClockData(ItemId.HostClockNominalFrequencyMHz, out clock);
            m_Devices.GetVoltageData(ItemId.CFG_RO_GpioGtCpuVtt_Boot, out gpio);
            Assert.Equal(1.25f, ApplyAndRead(voltage, 1.25f));
            Assert.Equal(150f, ApplyAndRead(clock, 150f));
            Assert.Equal(1.25f, ApplyAndRead(gpio, 1.25f));
        }

        [Fact]
        public void QstAndAcpiMonitorsAreReadAndFanControllerWritten()
        {
            IItemData<float> temperature, voltage, dutyCycle, minimumDutyCycle;
            m_Devices.GetThermalFloat(ItemId.ATD_RW_AcpiThermalTemperatureData_01, out temperature);
            m_Devices.GetVoltageData(ItemId.ATD_RW_AcpiThermalVoltageData_00 + 1, out voltage);
            m_Devices.GetThermalFloat(ItemId.CFG_RW_FAN_CONTROL_DEVICE_INDEX_01 + 1, out dutyCycle);
            m_Devices.GetThermalFloat(ItemId.CFG_RW_FAN_CONTROL_GENERIC_QUIET_SPEED_01 + 1, out minimumDutyCycle);
            Assert.Equal(46f, temperature.GetValueFromData(Run(temperature.GetReadMessage(null, null))));
            Assert.Equal(1.19f, voltage.GetValueFromData(Run(voltage.GetReadMessage(null, null))));
            Assert.Equal(70f, ApplyAndRead(dutyCycle, 70f));
            Assert.Equal(35f, ApplyAndRead(minimumDutyCycle, 35f));
        }

        [Fact]
        public void DiskStoreValueIsWrittenAndReadBack()
        {
            IItemData<float> stored;
            m_Devices.GetFromDisk(ItemId.FanCurveTargetTemp, out stored);
            // The store file exists once the disk item has been obtained, before anything is
            // written.
            Assert.True(File.Exists(DiskStoreDevice.DiskStoreFileName));
            Assert.Equal(61.5f, ApplyAndRead(stored, 61.5f));
        }

        [Fact]
        public void ItemWithoutDeviceIsNotPresent()
        {
            IItemData<float> item;
            // TCL has no device on the simulated machine, so asking for its data throws.
            Assert.Throws<DeviceNotPresentException>(() => m_Devices.GetVoltageData(ItemId.TCL, out item));
        }
    }
}
