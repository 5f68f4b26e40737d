/*
 * Covers shared pieces of the service. These are the configuration's save and load round trip and
 * its refusal to overwrite a file, and the way ItemId names from several vocabularies alias one
 * another and are classified. They also include the single-instance app lock while another process
 * holds it through flock, reading the brand string and throttle bits through MSRs, and reading
 * both XMP profiles from the DIMMs' SPD bytes. ProcessExtensions adds a helper that waits for a
 * process and returns its exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Config;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.PerfTune.ServerUtilities;
using Intel.PerfTune.ServerUtilities.ProcessorDetails;
using Intel.PerfTune.ServerUtilities.XMP;
using Xunit;

namespace PerfTune.Tests
{
    public class ConfigAndCommonDefsTests
    {
        [Fact]
        public void TheConfigIsWrittenAndReadBackAndNeverOverwritten()
        {
            // A new GUID name, so the file does not exist yet and the first save can succeed.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            PerfTuneConfig config = new PerfTuneConfig();
            config.ManualTune.DefaultWdtBootTimeout = 300;
            config.ManualTune.MaxFanSpeeds[FanUsages.Fan_CPU] = 3000;
            // The inner dictionary has to exist before the next line writes into it.
            config.ManualTune.FanControllerLimits[1] = new Intel.Utilities.SerializableDictionaryNullableValue<HardwareConfiguration.Limits, float>();
            config.ManualTune.FanControllerLimits[1][HardwareConfiguration.Limits.Max] = 80f;
            try
            {
                PerfTuneConfig.SaveConfiguration(file, config);
                PerfTuneConfig loaded = PerfTuneConfig.LoadConfiguration(file);

                Assert.Equal(300u, loaded.ManualTune.DefaultWdtBootTimeout);
                Assert.Equal((ushort)3000, loaded.ManualTune.MaxFanSpeeds[FanUsages.Fan_CPU]);
                Assert.Equal(80f, loaded.ManualTune.FanControllerLimits[1][HardwareConfiguration.Limits.Max]);
                // This value is never set above, so the true here comes from a new configuration's
                // defaults surviving the round trip.
                Assert.True(loaded.AutoTune.EnabledParameters[InputParameters.AutoTune.AllowReboots]);
                // A save to a file that already exists throws IOException rather than replacing
                // it.
                Assert.Throws<IOException>(() => PerfTuneConfig.SaveConfiguration(file, new PerfTuneConfig()));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void EachVocabularysNameOfAnItemIsClassifiedByItsPlaceInTheLayout()
        {
            // handler, virtual device and device data names of one tuning setting
            Assert.Equal(ItemId.TURBO_MODE_TWO_CORE_MAX_RATIO, ItemId.CPU_2CORE_MAX);
            // These equalities hold because the names share one enum value, so each vocabulary's
            // name reaches the same item.
            Assert.Equal(ItemId.CPU_2CORE_MAX, ItemId.CpuCoreFrequency2);
            Assert.Equal(ItemType.SETTING_ITEM_TYPE, ItemIdUtil.GetItemType(ItemId.BootPstate));
            Assert.Equal(typeof(float), ItemIdUtil.GetType(ItemId.CPU_2CORE_MAX));

            // a derived value, as the handler, the clock device and the clock data name it
            Assert.Equal(ItemId.DerivedCoreClock, ItemId.ia_cpu_speed);
            Assert.Equal(ItemType.Derived, ItemIdUtil.GetItemType(ItemId.CFG_RO_ClockCore00));

            // monitors: fan speed in RPM, temperature and voltage in float
            Assert.Equal(ItemType.MONITORING_ITEM_TYPE, ItemIdUtil.GetItemType(ItemId.CFG_RO_FAN_UNIT_RPM_1));
            Assert.Equal(typeof(ushort), ItemIdUtil.GetType(ItemId.hidden_mem_ctrl_first_ddr3_channel));
            Assert.Equal(typeof(float), ItemIdUtil.GetType(ItemId.ATD_RW_AcpiThermalTemperatureData_07));
            Assert.Equal(ItemId.FanSpeedMonitor1, ItemId.ATD_RW_AcpiThermalVoltageData_00);
            Assert.Equal(typeof(float), ItemIdUtil.GetType(ItemId.FanSpeedMonitor1));

            // an item the layout does not hold is no type at all
            Assert.Throws<ArgumentException>(() => ItemIdUtil.GetItemType(ItemId.Platform_Type));
        }

        [Fact]
        public void TheAppLockIsRefusedWhileAnotherProcessHoldsIt()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lock");
            // Points the app lock at a new file, so only the flock processes below compete for it.
            Environment.SetEnvironmentVariable("PERFTUNE_APPMUTEX_FILE", file);
            // flock holds an exclusive lock on the file while it runs sleep 2, that is, for about
            // two seconds.
            Process other = Process.Start(new ProcessStartInfo("flock", "\"" + file + "\" -c \"sleep 2\"") { UseShellExecute = false });
            try
            {
                // flock -n exits with 0 only when it gets the lock at once. Polling every 50 ms
                // until it fails ensures the other process holds the lock before AcquireLock is
                // tried.
                while (Process.Start(new ProcessStartInfo("flock", "-n \"" + file + "\" true") { UseShellExecute = false }).WaitForExitCode() == 0)
                    Thread.Sleep(50);

                Assert.False(PerfTuneAppMutex.AcquireLock());
                other.WaitForExit();
                // Once the holder has exited, the lock is free again.
                Assert.True(PerfTuneAppMutex.AcquireLock());
                Assert.True(PerfTuneAppMutex.ReleaseLock());
                // A second release fails because nothing is held any more.
                Assert.False(PerfTuneAppMutex.ReleaseLock());
            }
            finally
            {
                // Also waits here, so the file is deleted only after the holder is gone, even when
                // an assertion failed.
                other.WaitForExit();
                File.Delete(file);
            }
        }

        [Fact]
        public void TheBrandStringAndTheThrottleBitsAreReadThroughTheMsrs()
        {
            ChipsetAccessLib.MsrControlClass msr = new ChipsetAccessLib.MsrControlClass();
            ulong status = 0;
            // The current value is kept so the finally block can restore it.
            msr.MsrRead(16, ref status);

            Assert.Equal("Simulated Quad-Core Processor @ 2.67GHz", ProcessorDetails.GetProcessorBrandString().TrimEnd('\0'));
            Assert.False(ProcessorDetails.ReadThrottledBits());
            msr.MsrWrite(16, status | 0x4); // PROCHOT active
            try
            {
                Assert.True(ProcessorDetails.ReadThrottledBits());
            }
            finally
            {
                // Puts the register back, so later readers of the throttle bits see it unchanged.
                msr.MsrWrite(16, status);
            }
        }
    }

    public class XmpTests
    {
        [Fact]
        public void BothXmpProfilesAreReadFromTheSpdBytesOfTheDimms()
        {
            IManualTune manualTune = Intel.PerfTune.Implementation.PerfTuneFactory.CreatePerfTune().ManualTune;
            XmpSupport xmp = new XmpSupport();
            // ReadXmpData comes first; JoinReadXmpData then puts what it read into manualTune's
            // XmpSupport.
            xmp.ReadXmpData();
            xmp.JoinReadXmpData(manualTune);

            // The status is a set of flags, so only the Success bit is checked; other bits set
            // alongside it do not fail the test.
            Assert.Equal(XmpStatus.Success, manualTune.XmpSupport.XmpSupportStatus & XmpStatus.Success);
            IXmpProfile a = manualTune.XmpSupport.GetXmpProfile(XmpSelection.A);
            IXmpProfile b = manualTune.XmpSupport.GetXmpProfile(XmpSelection.B);
            Assert.Equal(1600f, a.ProfileSettings[XmpProfileSettings.FrequencyMHz].Profile.Value);
            // Converted because the profile value comes back as object and may hold a numeric type
            // other than int, which Assert.Equal would treat as unequal.
            Assert.Equal(8, Convert.ToInt32(a.ProfileSettings[XmpProfileSettings.MinCasLatency].Profile.Value));
            Assert.Equal(1.65f, a.ProfileSettings[XmpProfileSettings.VDD].Profile.Value);
            Assert.Equal(1333f, b.ProfileSettings[XmpProfileSettings.FrequencyMHz].Profile.Value);
            Assert.Equal(7, Convert.ToInt32(b.ProfileSettings[XmpProfileSettings.MinCasLatency].Profile.Value));
        }
    }

    static class ProcessExtensions
    {
        /// <summary>
        /// ExitCode can only be read after the process has exited, so the wait comes first.
        /// </summary>
        public static int WaitForExitCode(this Process p)
        {
            p.WaitForExit();
            return p.ExitCode;
        }
    }
}
