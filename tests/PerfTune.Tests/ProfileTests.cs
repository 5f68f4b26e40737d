/*
 * Checks that profiles survive a round trip through a temporary file and that bad input is
 * refused. ManualTuneProfile saves and loads through instance methods, while AutoTuneProfile uses
 * static ones and loads into an IAutoTuneInput. One test breaks the saved hardware description and
 * expects a ProfileHardwareChangedException. Another truncates the XML and expects an
 * InvalidOperationException. A last test checks that MeterTypeConversion maps temperature, fan and
 * voltage usages to meter types and back again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;
using Intel.Utilities;
using Xunit;

namespace PerfTune.Tests
{
    public class ProfileTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file. xUnit builds a new instance for each test,
        /// so each test writes its own file, and Dispose deletes it.
        /// </summary>
        private readonly string m_File = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(m_File);
        }

        [Fact]
        public void ManualTuneProfileReadsBackWhatItSaved()
        {
            ManualTuneProfile saved = new ManualTuneProfile();
            saved.Multiplier = new ProfileParameter<float>(21.5f);
            saved.TurboModeEnable = new ProfileParameter<bool>(true);
            saved.Mode = new ProfileParameter<ThermalControlMode>(ThermalControlMode.HecetaAuto);
            ManualTuneProfile.QstTempResponseUnit unit = new ManualTuneProfile.QstTempResponseUnit { Usage = new ProfileParameter<TempUsagesSensors>(TempUsagesSensors.CPU_CORE) };
            saved.TempResponseUnits = new List<ManualTuneProfile.QstTempResponseUnit> { unit };
            // The weights dictionary is keyed by the unit object itself. The same instance is also
            // in TempResponseUnits, which lets the load rebuild that link.
            ManualTuneProfile.QstFanController fan = new ManualTuneProfile.QstFanController { TemperatureResponseUnitWeights = new SerializableDictionary<ManualTuneProfile.QstTempResponseUnit, ProfileParameter<byte>>() };
            fan.TemperatureResponseUnitWeights.Add(unit, new ProfileParameter<byte>(70));
            saved.QstFanControllers = new List<ManualTuneProfile.QstFanController> { fan };
            saved.SaveProfile(m_File);

            ManualTuneProfile loaded = new ManualTuneProfile();
            loaded.LoadProfile(m_File);
            // The loaded profile is read back through the processor reader interface, as tuning
            // code would read it.
            IManualTuneReaderProcessor processor = loaded;
            Assert.Equal(21.5f, processor.Multiplier.Value);
            Assert.True(processor.TurboModeEnable.Value);
            Assert.Equal(ThermalControlMode.HecetaAuto, ((IManualTuneReaderThermals)loaded).Mode.Value);
            // CpuVoltage was never set before saving, so it must come back as null rather than as
            // a default value.
            Assert.Null(processor.CpuVoltage);
            // A QST fan's weight comes back keyed by the loaded temperature response unit.
            var weight = Assert.Single(loaded.QstFanControllers[0].TemperatureResponseUnitWeights);
            // Assert.Same checks that the key is the very object in the loaded TempResponseUnits
            // list, not an equal copy.
            Assert.Same(loaded.TempResponseUnits[0], weight.Key);
            Assert.Equal((byte)70, weight.Value.Value);
        }

        [Fact]
        public void ManualTuneProfileOfOtherHardwareIsRefused()
        {
            new ManualTuneProfile().SaveProfile(m_File);
            // The text "other " is put at the start of the CpuData element, so the saved hardware
            // no longer matches. Loading must then throw instead of applying the settings.
            File.WriteAllText(m_File, File.ReadAllText(m_File).Replace("<CpuData>", "<CpuData>other "));

            Assert.Throws<ProfileHardwareChangedException>(() => new ManualTuneProfile().LoadProfile(m_File));
        }

        [Fact]
        public void AutoTuneProfileReadsBackWhatItSavedAndRefusesBrokenXml()
        {
            AutoTuneProfile saved = new AutoTuneProfile();
            saved.SpecLimit = new ProfileParameter<SpecLimits>(SpecLimits.BeyondSpec);
            saved.ApplicationTarget = new ProfileParameter<ApplicationTargets>(ApplicationTargets.Gaming);
            saved.AcousticLimit = new ProfileParameter<AcousticLimits>(AcousticLimits.Quiet);
            saved.NumCaseFans = new ProfileParameter<int>(3);
            // This is a static call that takes the profile, unlike ManualTuneProfile's instance
            // SaveProfile.
            AutoTuneProfile.SaveProfile(saved, m_File);

            IAutoTuneInput loaded = AutoTuneProfile.LoadProfile(m_File);
            Assert.Equal(SpecLimits.BeyondSpec, loaded.VoltageLimits.SpecLimit.Value);
            Assert.Equal(ApplicationTargets.Gaming, loaded.TuningTarget.ApplicationTarget.Value);
            Assert.Equal(AcousticLimits.Quiet, loaded.Acoustics.AcousticLimit.Value);
            Assert.Equal(3, loaded.Acoustics.CaseFans.NumCaseFans.Value);

            // The XML has unclosed elements, so LoadProfile must throw.
            File.WriteAllText(m_File, "<AutoTuneProfile><SpecLimit>");
            Assert.Throws<InvalidOperationException>(() => AutoTuneProfile.LoadProfile(m_File));
        }

        [Fact]
        public void MeterTypesConvertToEachSensorKindAndBack()
        {
            // Each integer from 0 to 50 is cast to the enum, converted to a meter type and back,
            // and must come out unchanged.
            for (int i = 0; i <= 50; i++)
                Assert.Equal((TempUsagesSensors)i, MeterTypeConversion.ToTempUsage(MeterTypeConversion.FromTempUsage((TempUsagesSensors)i)));
            for (int i = 0; i <= 25; i++)
            {
                Assert.Equal((FanUsages)i, MeterTypeConversion.ToFanUsage(MeterTypeConversion.FromFanUsage((FanUsages)i)));
                Assert.Equal((VoltageUsages)i, MeterTypeConversion.ToVoltageUsage(MeterTypeConversion.FromVoltageUsage((VoltageUsages)i)));
            }
            // These asserts pin one known pair of each kind, because a round trip alone would also
            // pass with a shifted mapping.
            Assert.Equal(MeterTypes.TEMP_CPU, MeterTypeConversion.FromTempUsage(TempUsagesSensors.CPU_CORE));
            Assert.Equal(MeterTypes.PROCESSOR_FAN, MeterTypeConversion.FromFanUsage(FanUsages.Fan_CPU));
            Assert.Equal(MeterTypes.Voltage0, MeterTypeConversion.FromVoltageUsage(VoltageUsages.Voltage_UNKNOWN_OTHER));

            // A meter type of another kind has no usage in the target enum, so each call must
            // throw ArgumentException.
            Assert.Throws<ArgumentException>(() => MeterTypeConversion.ToTempUsage(MeterTypes.Fan0));
            Assert.Throws<ArgumentException>(() => MeterTypeConversion.ToFanUsage(MeterTypes.Voltage0));
            Assert.Throws<ArgumentException>(() => MeterTypeConversion.ToVoltageUsage(MeterTypes.Temperature50));
        }
    }
}
