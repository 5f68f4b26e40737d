/*
 * Exercises the tuning model made by PerfTuneFactory without any devices. A test plays the
 * server's part by enabling features, filling in values and finishing initialization, then acts as
 * a client through the input interfaces. xUnit builds a new class instance per test, so features
 * enabled in one test and its FinishedInitialization call do not carry over. The tests cover apply
 * through the OnApplyManualTune delegate, the lock on features after initialization, and restore
 * of last-known-good settings from a saved profile. They also cover meter state changes and the
 * tuned-component statistics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Implementation;
using Intel.PerfTune.Profile;
using Intel.PerfTune.Public;
using Xunit;

namespace PerfTune.Tests
{
    public class ImplementationTests
    {
        /// <summary>
        /// A fresh model per test instance, so every test starts before initialization has
        /// finished.
        /// </summary>
        private readonly IPerfTune m_PerfTune = PerfTuneFactory.CreatePerfTune();

        /// <summary>
        /// What the server does for one tunable: enable it, give it its values at boot and
        /// register it, then finish initialization.
        /// </summary>
        private IParameterDiscrete<float> _InitializeMultiplier()
        {
            IManualTune manual_tune = m_PerfTune.ManualTune;
            // The returned object takes the next EnableFeature call, so Multiplier is enabled
            // after Processor.
            manual_tune.EnableFeature(ManualTuneFeatures.Processor).EnableFeature(ManualTuneFeatures.Multiplier);
            IParameterDiscrete<float> multiplier = manual_tune.Processor.Multiplier;
            // A client may only propose 10 or 12; boot value, proposed value and default are all
            // 10, which the restore test expects back.
            multiplier.SupportedValues = new List<float> { 10f, 12f }.AsReadOnly();
            multiplier.Value = 10f;
            multiplier.ProposedValue = 10f;
            multiplier.IsValueWritable = true;
            // Registered as needing no reboot, which is why the restore finalize delegate later
            // receives false.
            manual_tune.AddParameterAsNoRebootRequired<float>(multiplier, 0f, null);
            manual_tune.SetParameterDefault(multiplier, 10f);
            // Everything above has to come before this call, since features cannot be switched
            // afterwards.
            m_PerfTune.FinishedInitialization();
            return multiplier;
        }

        [Fact]
        public void ProposedValueAppliedByTheServerLeavesTheStateDirty()
        {
            IParameterDiscrete<float> multiplier = _InitializeMultiplier();
            // Plays the server: copies the proposed value into Value and returns 7, which
            // ApplyManualTune hands back to the client unchanged.
            m_PerfTune.OnApplyManualTune += (sender, state) =>
            {
                IManualTune applied = (IManualTune)state;
                applied.Processor.Multiplier.Value = applied.Processor.Multiplier.ProposedValue;
                return 7;
            };
            IPerfTuneInput client = m_PerfTune;

            // Through the client interface, setting Value only proposes it: ProposedValue becomes
            // 12 while Value stays 10 until the apply.
            client.ManualTune.Processor.Multiplier.Value = 12f;
            Assert.Equal(12f, multiplier.ProposedValue);
            Assert.Equal(10f, multiplier.Value);
            Assert.Equal(7, client.ApplyManualTune());

            Assert.Equal(12f, multiplier.Value);
            // The mask isolates the one flag; after the apply, 12 differs from the boot value 10,
            // so the flag is set.
            Assert.Equal(DirtyFlags.ActiveValueNotAtBootValue, client.ManualTune.DirtyFlags & DirtyFlags.ActiveValueNotAtBootValue);
        }

        [Fact]
        public void FeaturesSwitchOnAndOffOnlyBeforeInitialization()
        {
            IManualTune manual_tune = m_PerfTune.ManualTune;
            Assert.Null(manual_tune.Processor);
            manual_tune.EnableFeature(ManualTuneFeatures.Processor);
            Assert.NotNull(manual_tune.Processor);
            manual_tune.EnableFeature(ManualTuneFeatures.Processor, false);
            Assert.Null(manual_tune.Processor);

            m_PerfTune.FinishedInitialization();
            Assert.Throws<InvalidOperationException>(() => manual_tune.EnableFeature(ManualTuneFeatures.Processor));
        }

        [Fact]
        public void LastKnownGoodSettingsSavedAtBootAreRestored()
        {
            IParameterDiscrete<float> multiplier = _InitializeMultiplier();
            IManualTune manual_tune = m_PerfTune.ManualTune;
            string file = Path.GetTempFileName();
            try
            {
                ManualTuneProfile saved = new ManualTuneProfile();
                // The boot-time state, with the multiplier at 10, makes a round trip through a
                // temporary file before it becomes the last known good settings; the file is
                // deleted even if saving or loading throws.
                saved.CopyInputFromEx(manual_tune.CloneAsStateAtBoot(), ProfileSource.InternalFile);
                saved.SaveProfile(file);
                ManualTuneProfile loaded = new ManualTuneProfile();
                loaded.LoadProfile(file);
                manual_tune.UpdateLastKnownGoodSettings(loaded);
            }
            finally
            {
                File.Delete(file);
            }
            bool? reboot_required = null;
            // reboot_required stays null unless the delegate runs, and Assert.False fails on null,
            // so the final assertion also proves the delegate was called.
            manual_tune.SetManualTuneRestoreFinalizeDelegate(reboot => reboot_required = reboot);
            IManualTuneInput client = manual_tune;
            client.Processor.Multiplier.Value = 12f;

            // Brings the proposed multiplier back from 12 to the saved 10.
            client.RestoreLastKnownGoodSettings();

            Assert.Equal(10f, multiplier.ProposedValue);
            Assert.False(reboot_required);
        }

        [Fact]
        public void MeterReadingIsRaisedWithItsState()
        {
            IHardwareMonitor monitor = m_PerfTune.HardwareMonitor;
            IMeter<float> meter = monitor.CreateMeter<float>(MeterTypes.TEMP_CPU, 40f, 0f, 100f, 20f, 70f, 10f, 90f);
            Assert.Same(meter, monitor.GetMeter(MeterTypes.TEMP_CPU));
            List<MeterState<float>> raised = new List<MeterState<float>>();
            meter.OnMeterStateChanged += (sender, state) => raised.Add(state);
            // KeepUpdated is true once a handler is attached.
            Assert.True(meter.KeepUpdated);

            // Each set raises one event: 80 gives Warning and 120 gives Danger. RawValue keeps
            // 120, while the reader interface reports 100.
            meter.Value = 80f;
            meter.Value = 120f;

            Assert.Equal(new List<NumericParameterStates> { NumericParameterStates.Warning, NumericParameterStates.Danger }, raised.ConvertAll(s => s.State));
            Assert.Equal(120f, meter.RawValue);
            Assert.Equal(100f, ((IParameterReader<float>)meter).Value);
        }

        [Fact]
        public void StatisticsCountTheComponentsOfAFinishedAutoTuneRun()
        {
            IAutoTune auto_tune = m_PerfTune.AutoTune;
            // TargetApp, CPU and memory tuning are all enabled, but only OptimizeCPU is set as a
            // target.
            auto_tune.EnableFeature(AutoTuneFeatures.TargetApp, true).EnableFeature(AutoTuneFeatures.CPUTuning, true).EnableFeature(AutoTuneFeatures.MemoryTuning, true);
            auto_tune.TuningTarget.OptimizeCPU.Value = true;
            IPerfTuneReaderStatistics statistics = ((IPerfTuneReader)m_PerfTune).Statistics;

            // A run counts as finished when progress goes from in progress to not; the CPU is then
            // counted as tuned and memory is not, although its feature is enabled.
            m_PerfTune.UpdateAutoTuningProgress(new AutoTuningProgress { InProgress = true });
            m_PerfTune.UpdateAutoTuningProgress(new AutoTuningProgress { InProgress = false });
            Assert.True(statistics.IsCpuTuned.Value);
            Assert.False(statistics.IsMemoryTuned.Value);

            m_PerfTune.UpdateAutoTuningProgress(new AutoTuningProgress { InProgress = true });
            // A cancelled run clears the CPU flag again.
            m_PerfTune.UpdateAutoTuningProgress(new AutoTuningProgress { InProgress = false, Cancelled = true });
            Assert.False(statistics.IsCpuTuned.Value);
        }
    }
}
