/*
 * Simulates a tuning server with no real hardware behind it. The Simulator subclass of
 * PerfTuneServer fills in the base class's initialization hooks: it creates hardware meters and
 * auto-tune options, plus many manual-tune parameters, each with its supported values,
 * writability, default and change callback. Most manual-tune callbacks log to the console and pass
 * the parameter to queue, which records it once in changeLog and recomputes the summary speeds;
 * _OnManualTuneApply later copies each queued parameter's ProposedValue into its Value and empties
 * the log. The SimulatorMode given to the constructor decides which processor and memory
 * parameters exist. _InitManualTune assigns m_ManualTune, which UpdateSummary and
 * UpdateTurboModeState dereference, so both depend on that hook having run. BeginSimulation starts
 * a 500 ms timer whose handler writes random fan, temperature and voltage readings, and
 * EndSimulation stops it.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Collections.ObjectModel;

using Test;
using Intel.PerfTune.Server;
using Intel.PerfTune.Config;
using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.FullControl;

using Microsoft.Win32;
using Intel.Utilities;

namespace PerfTuneServerFullTestApp
{
    /// <summary>
    /// Each protected override receives the object it must fill from its caller. The init hooks
    /// also receive a ManualResetEvent, which they set once their work is done.
    /// </summary>
    public class Simulator : PerfTuneServer
    {
        /// <summary>
        /// Selects the parameter set. Smackover gets turbo, uncore, QPI, IOH and PLL settings plus
        /// a memory multiplier. Any other value, Bearlake here, takes the else branches with FSB,
        /// MCH and ICH voltages and with reference and memory frequencies.
        /// </summary>
        public enum SimulatorMode { Bearlake, Smackover };
        /// <summary>
        /// Set once in the constructor and read by _InitManualTune, UpdateSummary and
        /// UpdateTurboModeState.
        /// </summary>
        private SimulatorMode m_mode;
        /// <summary>
        /// Four base speeds, one per fan meter. The meters start at BaseFanSpeed[0]. The timer
        /// handler adds RND.Next(3000, 5000), whose upper bound is exclusive, to the matching
        /// entry, so fan 0 reads 5001 to 7000.
        /// </summary>
        int[] BaseFanSpeed = new int[] { 2001, 2002, 2003, 2004 };
        /// <summary>
        /// The timer adds RND.Next(-20, -10) to each entry, which is a whole number from -20 to
        /// -11. Entry 0 (40.1) therefore gives readings from 20.1 to 29.1.
        /// </summary>
        float[] BaseTemp = new float[] { 40.1f, 40.2f, 40.3f, 40.4f };
        /// <summary>
        /// Seven nominal rails, used as meter start values and as the first entry of several
        /// supported-value lists. Index 3 (1.5) feeds the CPU meter and the CPU voltage list, index
        /// 5 (1.525) the MCH meter and the MCH and ICH lists, and index 6 (1.75) the DDR meter and
        /// the FSB list. The timer handler derives readings from each meter's Minimum and Maximum,
        /// not from these values.
        /// </summary>
        float[] BaseVoltage = new float[] { 12.0f, 5.0f, 3.0f, 1.5f, 3.3f, 1.525f, 1.75f };

        private int StateChangeCount = 0;
        /// <summary>
        /// Meters returned by CreateMeter for the CPU, MCH and DDR rails, whose bands are computed
        /// as percentages of BaseVoltage.
        /// </summary>
        private IMeter<float> m_VCPU;
        private IMeter<float> m_VMCH;
        private IMeter<float> m_VMEM;
        /// <summary>
        /// Set in _InitManualTune. UpdateSummary and UpdateTurboModeState read it without a null
        /// check, so calling either before that hook raises a NullReferenceException.
        /// </summary>
        private IManualTune m_ManualTune;
        /// <summary>
        /// One generator shared by every timer tick, so successive ticks continue a single random
        /// sequence.
        /// </summary>
        System.Random RND = new System.Random();

        /// <summary>
        /// Parameters with a change not yet applied. queue adds each one at most once and
        /// _OnManualTuneApply drains the list. Both take a lock on the list itself, so an add and a
        /// drain never interleave.
        /// </summary>
        List<IParameter> changeLog = new List<IParameter>();


        /// <summary>
        /// Ticks every 500 ms once BeginSimulation starts it. With no SynchronizingObject set,
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so HandleTimerElapsed runs
        /// off the caller's thread.
        /// </summary>
        System.Timers.Timer m_Timer = new System.Timers.Timer(500);

        /// <summary>
        /// Passes true, the reboot countdown and the config file path straight to PerfTuneServer
        /// and only records the mode. Everything else is set up later by the overrides.
        /// </summary>
        public Simulator(SimulatorMode mode, int reboot_countdown_seconds, string config_file)
            : base(true, reboot_countdown_seconds, config_file)
        {
            m_mode = mode;
        }

        /// <summary>
        /// Starts from a fresh PerfTuneConfig and does not read config_file here. _InitAutoTune
        /// later checks AutoTune.Enabled on this object and passes its AutoTune section to
        /// _ApplyAutoTuneConfiguration.
        /// </summary>
        protected override void _LoadConfigurationData()
        {
            m_Configuration = new PerfTuneConfig();
            // The simulated voltages are this class's own parameters, not items of the manual
            // tuning handler, so none is configured from the handler (which would find no item
            // and withdraw the voltage's limits that InitAutoTuneVoltageLimits sets).
            m_Configuration.AutoTune.MaxVoltageLimitPercentage.Clear();
        }

        /// <summary>
        /// Registers the simulated sensors: four fans, four temperatures and seven voltages,
        /// matching the loop counts in HandleTimerElapsed. Each CreateMeter call takes a start
        /// value, a minimum and a maximum, then two low/high pairs where the second pair is at
        /// least as wide as the first. For the fans that is 500–5000, then 300–8000.
        /// </summary>
        protected override void _InitHardwareMonitor(IManualTune manual_tune, IHardwareMonitor hardware_monitor, ManualResetEvent completed)
        {
            hardware_monitor.CreateMeter<int>(Intel.PerfTune.Public.MeterTypes.CHASSIS_FAN1, BaseFanSpeed[0], 0, 10000, 500, 5000, 300, 8000);
            hardware_monitor.CreateMeter<int>(Intel.PerfTune.Public.MeterTypes.CHASSIS_FAN2, BaseFanSpeed[0], 0, 10000, 500, 5000, 300, 8000);
            // The third chassis fan's outer high bound is 6000 and the processor fan's is 10000,
            // unlike the 8000 of the first two fans.
            hardware_monitor.CreateMeter<int>(Intel.PerfTune.Public.MeterTypes.CHASSIS_FAN3, BaseFanSpeed[0], 0, 10000, 500, 5000, 300, 6000);
            hardware_monitor.CreateMeter<int>(Intel.PerfTune.Public.MeterTypes.PROCESSOR_FAN, BaseFanSpeed[0], 0, 10000, 500, 5000, 300, 10000);

            // All four temperature meters share one range and start at BaseTemp[0]. The timer's
            // readings of roughly 20 to 29 degrees fall inside the -10 to 50 band.
            hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.TEMP_AMBIENT, BaseTemp[0], (float)-20.0f, (float)100.0f, (float)-10.0f, (float)50.0f, (float)-10.0f, (float)60.0f);
            hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.TEMP_MCH, BaseTemp[0], (float)-20.0f, (float)100.0f, (float)-10.0f, (float)50.0f, (float)-10.0f, (float)60.0f);
            hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.TEMP_ICH, BaseTemp[0], (float)-20.0f, (float)100.0f, (float)-10.0f, (float)50.0f, (float)-10.0f, (float)60.0f);
            hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.TEMP_CPU, BaseTemp[0], (float)-20.0f, (float)100.0f, (float)-10.0f, (float)50.0f, (float)-10.0f, (float)60.0f);

            // For the fixed rails, both bands bracket the nominal value. For example, VCCP has
            // 11.5–12.5 inside 11.0–13.0 around 12.0.
            hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.VCCP, BaseVoltage[0], (float)8.0f, (float)16.0f, (float)11.5f, (float)12.5f, (float)11.0f, (float)13.0f);
            hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.VCC5, BaseVoltage[1], (float)2.0f, (float)8.0f, (float)4.5f, (float)5.5f, (float)4.0f, (float)6.0f);
            hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.VCC33, BaseVoltage[2], (float)1.0f, (float)5.0f, (float)3.1f, (float)3.5f, (float)3.0f, (float)3.6f);
            hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.VCC5SB, BaseVoltage[3], (float)1.0f, (float)3.0f, (float)1.4f, (float)1.6f, (float)1.2f, (float)1.8f);
            // These bands are derived from the nominal value. BaseVoltage[3] is a float and 0.20
            // is a double, so the arithmetic runs in double before the cast. With 1.5, the inner
            // band is 1.2 to 1.8 (±20%) and the outer band is 1.05 to 1.95 (±30%).
            m_VCPU = hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.VCCCPU, BaseVoltage[3], (float)0.5f, (float)2.5f, (float)(BaseVoltage[3] - (BaseVoltage[3] * 0.20)), (float)(BaseVoltage[3] + (BaseVoltage[3] * 0.20)), (float)(BaseVoltage[3] - (BaseVoltage[3] * 0.30)), (float)(BaseVoltage[3] + (BaseVoltage[3] * 0.30)));
            // Same scheme around 1.525: ±20% gives 1.22 to 1.83, and ±30% gives 1.0675 to 1.9825.
            m_VMCH = hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.VCCMCH, BaseVoltage[5], (float)0.5f, (float)2.5f, (float)(BaseVoltage[5] - (BaseVoltage[5] * 0.20)), (float)(BaseVoltage[5] + (BaseVoltage[5] * 0.20)), (float)(BaseVoltage[5] - (BaseVoltage[5] * 0.30)), (float)(BaseVoltage[5] + (BaseVoltage[5] * 0.30)));
            // The DDR rail uses tighter percentages. Around 1.75, ±10% gives 1.575 to 1.925 and
            // ±20% gives 1.4 to 2.1.
            m_VMEM = hardware_monitor.CreateMeter<float>(Intel.PerfTune.Public.MeterTypes.VCCDDR, BaseVoltage[6], (float)0.5f, (float)3.0f, (float)(BaseVoltage[6] - (BaseVoltage[6] * 0.10)), (float)(BaseVoltage[6] + (BaseVoltage[6] * 0.10)), (float)(BaseVoltage[6] - (BaseVoltage[6] * 0.20)), (float)(BaseVoltage[6] + (BaseVoltage[6] * 0.20)));


            // Tells the waiting caller that meter creation is finished. A ManualResetEvent stays
            // set until it is reset, so a waiter that arrives later does not block.
            completed.Set();
        }

        /// <summary>
        /// Configures auto-tune only when an IAutoTune object is supplied and the configuration
        /// enables it; otherwise it just signals completion. Each optional sub-object is
        /// null-checked before a callback is registered on it, so a partly populated IAutoTune is
        /// accepted.
        /// </summary>
        protected override void _InitAutoTune(IAutoTune auto_tune, ManualResetEvent completed)
        {
            if (auto_tune != null && m_Configuration.AutoTune.Enabled)
            {
                // Applies the AutoTune section of the configuration built in
                // _LoadConfigurationData, whose MaxVoltageLimitPercentage list was cleared there.
                _ApplyAutoTuneConfiguration(auto_tune, m_Configuration.AutoTune);

				if (auto_tune.AllowReboots != null)
				{
					// The AllowReboots and TuningTarget callbacks only log the new value. They do
					// not call queue, so they never touch changeLog.
					auto_tune.RegisterCallback(auto_tune.AllowReboots, 250, AutoTune_AllowReboots_OnValueChanged);
				}
                if (auto_tune.TuningTarget != null)
                {
                    if (auto_tune.TuningTarget.OptimizeCPU != null)
                    {
                        auto_tune.RegisterCallback(auto_tune.TuningTarget.OptimizeCPU, 250, OptimizeCPU_OnValueChanged);
                    }
                    if (auto_tune.TuningTarget.OptimizeMemory != null)
                    {
                        auto_tune.RegisterCallback(auto_tune.TuningTarget.OptimizeMemory, 250, OptimizeMemory_OnValueChanged);
                    }
                    if (auto_tune.TuningTarget.OptimizePCIE != null)
                    {
                        auto_tune.RegisterCallback(auto_tune.TuningTarget.OptimizePCIE, 250, OptimizePCIE_OnValueChanged);
                    }
                }

                if (auto_tune.TuningTime != null)
                {
                    if (auto_tune.TuningTime.TuningTime != null)
                    {
                        // TuningTime changes go to a handler that turns the chosen total time into
                        // a stage count.
                        auto_tune.RegisterCallback(auto_tune.TuningTime.TuningTime, 250, AutoTuneInputModeratorTuningTime_OnValueChangedModerated);
                        // Starts with zero stages selected; the handler sets the count once a
                        // total time is chosen.
                        auto_tune.TuningTime.NumSelectedTuningStages.Value = 0;

                        List<TimeSpan> tuning_time = new List<TimeSpan>();
                        TimeSpan runningtime = new TimeSpan();
                        // Builds five stages of 5, 10, 15, 20 and 25 minutes. tuning_time holds
                        // running totals, so the choices offered are 5, 15, 30, 50 and 75 minutes.
                        // The position of a total in that list is the value later written to
                        // NumSelectedTuningStages.
                        for (int i = 0; i < 5; i++)
                        {
                            TuningStageInfo tuningstage = new TuningStageInfo();
                            tuningstage.Description = "This text is supposed to be a description of what the tuning stage will do. It will also contain the number of steps and a duration for the stage.";

                            tuningstage.EstimatedTime = TimeSpan.FromMinutes((i+1)*5);
                            // Random.Next() returns a non-negative int below int.MaxValue, so the
                            // task count has no relation to the stage's time.
                            tuningstage.EstimatedTotalTasks = new System.Random().Next();
                            runningtime += tuningstage.EstimatedTime;
                            tuning_time.Add(runningtime);
                            auto_tune.TuningTime.TuningStages.Add(tuningstage);
                        }
                        // Offers the five running totals as the only selectable tuning times.
                        auto_tune.TuningTime.TuningTime.SupportedValues = tuning_time.AsReadOnly();
                    }
                }

                if (auto_tune.VoltageLimits != null)
                {
                    if (auto_tune.VoltageLimits.SpecLimit != null)
                    {

                        // Enabled together with the SpecLimit callback, because that handler and
                        // InitAutoTuneVoltageLimits write the Max and Normal values of the
                        // configurable voltages.
                        auto_tune.EnableFeature(AutoTuneFeatures.VoltageLimits_ConfigurableVoltages_Normal, true);
                        auto_tune.EnableFeature(AutoTuneFeatures.VoltageLimits_ConfigurableVoltages_Max, true);
                        auto_tune.EnableFeature(AutoTuneFeatures.VoltageLimits_ConfigurableVoltages_Min, true);
                        auto_tune.EnableFeature(AutoTuneFeatures.VoltageLimits_ConfigurableVoltages_Cmd, true);
                        auto_tune.EnableFeature(AutoTuneFeatures.VoltageLimits_ConfigurableVoltages_Reset, true);

                        auto_tune.RegisterCallback(auto_tune.VoltageLimits.SpecLimit, 250, AutoTuneInputModeratorVoltage_OnValueChangedModerated);

                        // Writes the starting limits after the callback is in place. It reaches
                        // the auto-tune object through base.PerfTune.AutoTune, not through the
                        // auto_tune argument.
                        InitAutoTuneVoltageLimits();
                    }
                }
            }

            // Reached on every path that does not throw, so the waiter is released whether or not
            // auto-tune was configured.
            completed.Set();
        }

        /// <summary>
        /// Recomputes the summary parameters from the processor and memory settings. It writes both
        /// the proposed value (from ProposedValue inputs) and the current value (from Value
        /// inputs), so the summary shows pending and applied speeds side by side. It runs under the
        /// manual-tune writer lock with int.MaxValue as the timeout, and the finally block releases
        /// the lock even if a computation throws.
        /// </summary>
        void UpdateSummary()
        {
            m_ManualTune.AcquireWriterLock(int.MaxValue);
            try
            {
                IManualTuneProcessor processor = m_ManualTune.Processor;
                IManualTuneMemoryBasics memory = m_ManualTune.MemoryBasics;
                IParameterReader<float> HCLK = null;
                IParameterReader<float> multiplier = null;
                IParameterReader<float> RefMCLK = null;
                IParameterReader<float> MCLK = null;
                // The processor and memory groups may be absent; their readers then stay null.
                if (processor != null)
                {
                    HCLK = processor.HostClockFrequency;
                    multiplier = processor.Multiplier;
                }
                if (memory != null)
                {
                    MCLK = memory.MemoryFrequencyMhz;
                    RefMCLK = memory.ReferenceFrequencyMhz;
                }

                IManualTuneSummary summary = m_ManualTune.Summary;
                if (summary.CpuSpeed != null)
                {
                    // CPU speed is the host clock times the multiplier. In Smackover at the
                    // starting values, that is 133 × 22 = 2926.
                    summary.CpuSpeed.ProposedValue = HCLK.ProposedValue * multiplier.ProposedValue;
                    summary.CpuSpeed.Value = HCLK.Value * multiplier.Value;
                }
                if (summary.SystemBusSpeed != null)
                {
                    // System bus speed is four times the host clock, so 133 gives 532 and 266
                    // gives 1064.
                    summary.SystemBusSpeed.ProposedValue = HCLK.ProposedValue * 4;
                    summary.SystemBusSpeed.Value = HCLK.Value * 4;
                }
                // Skipped in Smackover, where _InitManualTune enables a memory multiplier instead
                // of ReferenceFrequencyMhz and MemoryFrequencyMhz.
                if (summary.SystemMemoryMhz != null && m_mode != SimulatorMode.Smackover)
                {
                    /* This is an approximation of system memory ratio assuming all memory timing are equal (2T timing setting) */
                    summary.SystemMemoryMhz.ProposedValue = (HCLK.ProposedValue * 4) * RefMCLK.ProposedValue / MCLK.ProposedValue;
                    // Example: host clock 266, reference 266 and memory frequency 333 give 1064 ×
                    // 266 / 333 ≈ 849.9. This is float division, so a memory frequency of 0 yields
                    // infinity or NaN rather than throwing.
                    summary.SystemMemoryMhz.Value = (HCLK.Value * 4) * RefMCLK.Value / MCLK.Value;
                }

            }
            finally
            {
                m_ManualTune.ReleaseWriterLock();
            }

        }

        /// <summary>
        /// Called by most manual-tune callbacks. The cast requires the reader to also be an
        /// IParameter, which _OnManualTuneApply needs in order to write Value. The Contains check
        /// keeps one entry per parameter however often it changes. UpdateSummary runs outside the
        /// list lock, here and in _OnManualTuneApply, so the changeLog lock and the writer lock are
        /// never held together.
        /// </summary>
        void queue(IParameterReader p)
        {
            lock (changeLog)
            {
                if (!changeLog.Contains((IParameter)p))
                {
                    changeLog.Add((IParameter)p);
                }
            }
            UpdateSummary();
       }

        /// <summary>
        /// Auto-tune target flags are only logged, never queued.
        /// </summary>
        void OptimizePCIE_OnValueChanged(IParameterReader<bool> sender, bool new_value)
        {
            Console.WriteLine("OptimizePCIE_OnValueChanged(" + new_value.ToString() + ")");
        }

        void OptimizeMemory_OnValueChanged(IParameterReader<bool> sender, bool new_value)
        {
            Console.WriteLine("OptimizeMemory_OnValueChanged(" + new_value.ToString() + ")");
        }

        void OptimizeCPU_OnValueChanged(IParameterReader<bool> sender, bool new_value)
        {
            Console.WriteLine("OptimizeCPU_OnValueChanged(" + new_value.ToString() + ")");
        }

        void AutoTune_AllowReboots_OnValueChanged(IParameterReader<bool> sender, bool new_value)
        {
            Console.WriteLine("AutoTune_AllowReboots_OnValueChanged(" + new_value.ToString() + ")");
        }

        /// <summary>
        /// Maps the selected total time to its index in SupportedValues, so choosing 30 minutes
        /// gives 2. A value not in the list makes IndexOf return -1, which is written as it is.
        /// </summary>
        void AutoTuneInputModeratorTuningTime_OnValueChangedModerated(IParameterReader<TimeSpan> sender, TimeSpan value)
        {
            Console.WriteLine("User input: TuningTime.TuningTime.Value=" + value.ToString());
            IAutoTune tune = base.PerfTune.AutoTune;
            tune.TuningTime.NumSelectedTuningStages.Value = tune.TuningTime.TuningTime.SupportedValues.IndexOf(value);
        }

        /// <summary>
        /// Rewrites the Max limit of each of the four configurable voltages for the chosen spec
        /// level. Normal values stay as InitAutoTuneVoltageLimits set them.
        /// </summary>
        void AutoTuneInputModeratorVoltage_OnValueChangedModerated(IParameterReader<SpecLimits> sender, SpecLimits new_value)
        {
            Console.WriteLine("User input: VoltageLimits.SpecLimit.Value=" + new_value.ToString());
            IAutoTune tune = base.PerfTune.AutoTune;
            // A SpecLimits value outside the three cases matches no branch and leaves the limits
            // unchanged.
            switch (new_value)
            {
                // WithinSpec matches the values InitAutoTuneVoltageLimits writes at startup.
                case SpecLimits.WithinSpec:
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.Memory].MaxVoltage.Value = 1.50f;
					tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.MCH].MaxVoltage.Value = 1.525f;
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.FSB].MaxVoltage.Value = 1.25f;
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.CPU].MaxVoltage.Value = 1.25f;
                    break;
                // BeyondSpec raises every limit above WithinSpec.
                case SpecLimits.BeyondSpec:
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.Memory].MaxVoltage.Value = 1.65f;
					tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.MCH].MaxVoltage.Value = 1.7f;
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.FSB].MaxVoltage.Value = 1.3f;
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.CPU].MaxVoltage.Value = 1.3f;
                    break;
                // WayBeyondSpec raises every limit above BeyondSpec.
                case SpecLimits.WayBeyondSpec:
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.Memory].MaxVoltage.Value = 1.70f;
					tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.MCH].MaxVoltage.Value = 1.9f;
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.FSB].MaxVoltage.Value = 1.4f;
                    tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.CPU].MaxVoltage.Value = 1.4f;
                    break;
            }
        }

        /// <summary>
        /// Sets Max and Normal to the same WithinSpec numbers, so right after startup each
        /// configurable voltage's limit equals its normal value until a spec level is chosen. It
        /// dereferences VoltageLimits without a check; _InitAutoTune calls it only after confirming
        /// that VoltageLimits and SpecLimit exist.
        /// </summary>
        void InitAutoTuneVoltageLimits()
        {
            IAutoTune tune = base.PerfTune.AutoTune;
            tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.Memory].MaxVoltage.Value = 1.50f;
			tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.MCH].MaxVoltage.Value = 1.525f;
			tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.FSB].MaxVoltage.Value = 1.25f;
            tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.CPU].MaxVoltage.Value = 1.25f;

            tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.Memory].NormalVoltage.Value = 1.50f;
			tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.MCH].NormalVoltage.Value = 1.525f;
            tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.FSB].NormalVoltage.Value = 1.25f;
            tune.VoltageLimits.ConfigurableVoltageInfo[ConfigurableVoltages.CPU].NormalVoltage.Value = 1.25f;

        }

        /// <summary>
        /// Builds an ascending list from startVal in steps of step. The start is always added, and
        /// the loop keeps adding while the last value is below endVal, so the last value can pass
        /// endVal when the span is not a multiple of step. For example, (4, 20, 1) gives 4 to 20
        /// (17 values), while (1, 10, 4) gives 1, 5, 9, 13. If startVal is at or above endVal, the
        /// list holds only startVal. Step must be positive whenever startVal is below endVal, or
        /// the loop never ends.
        /// </summary>
        private ReadOnlyCollection<int> GenerateValuesList(int startVal, int endVal, int step)
        {
            List<int> list = new List<int>();

            int val = startVal;
            list.Add(val);
            while (val < endVal)
            {
                val += step;
                list.Add(val);
            }
            return list.AsReadOnly();
        }
        /// <summary>
        /// Float version of the same walk. The running total val is not rounded, but each added
        /// entry is rounded to four decimals and cast back to float, which trims small accumulated
        /// error from the listed values. Exact steps behave as in the int version: (6, 40, 1) gives
        /// 6 to 40, 35 values.
        /// </summary>
        private ReadOnlyCollection<float> GenerateValuesList(float startVal, float endVal, float step)
        {
            List<float> list = new List<float>();

            float val = startVal;
            list.Add(val);
            while (val < endVal)
            {
                val += step;
                list.Add((float)Math.Round(val, 4));
            }
            return list.AsReadOnly();
        }

        /// <summary>
        /// Builds the manual-tune parameter tree. Most parameters follow one order: enable the
        /// feature, set SupportedValues, make it writable, set Value (often with ProposedValue),
        /// register it as reboot-free or reboot-requiring with a callback, and record its current
        /// Value as the default. The default is whatever Value holds at that moment, so moving
        /// SetParameterDefault earlier would capture a different value. The hook ends by seeding
        /// the summary defaults, setting turbo writability and signalling completed.
        /// </summary>
        protected override void _InitManualTune(IManualTune manual_tune, IHardwareMonitor hardware_monitor, ManualResetEvent completed)
        {
            // The base helper runs before m_ManualTune is assigned and gets null as its last
            // argument; this method sets completed itself at the end.
            _InitManualTuning(manual_tune, hardware_monitor, null);
            m_ManualTune = manual_tune;
            // Define what we support.  We're doing all of it to show all the widgets.
            manual_tune.EnableFeature(ManualTuneFeatures.Processor, true);

            manual_tune.EnableFeature(ManualTuneFeatures.Processor_CpuVoltage, true);
            // CPU voltage offers the nominal 1.5 followed by 1.60, 1.70 and 1.90; Smackover
            // replaces this list below.
            List<float> cpu_voltages = new List<float>();
            cpu_voltages.Add(BaseVoltage[3]);
            cpu_voltages.Add((float)1.60);
            cpu_voltages.Add((float)1.70);
            cpu_voltages.Add((float)1.90);

            manual_tune.EnableFeature(ManualTuneFeatures.Processor_CpuVoltage_ChangeLogger, true);
            manual_tune.Processor.CpuVoltage.SupportedValues = cpu_voltages.AsReadOnly();
            manual_tune.Processor.CpuVoltage.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.CpuVoltage, 250, CpuVoltage_OnValueChanged);
            // No Value has been assigned yet, so the default recorded here is whatever CpuVoltage
            // held on entry.
            manual_tune.SetParameterDefault(manual_tune.Processor.CpuVoltage, manual_tune.Processor.CpuVoltage.Value);

            if (m_mode == SimulatorMode.Smackover)
            {
                // Smackover offers 1.000 upward in 0.0125 steps to 1.60 and starts at 1.1375,
                // which is 1.0 plus 11 steps. The default is recorded again so that it follows
                // this new value.
                manual_tune.Processor.CpuVoltage.SupportedValues = GenerateValuesList((float)1.000, (float)1.60, (float)0.0125);
                manual_tune.Processor.CpuVoltage.Value = (float)1.13750;

                manual_tune.SetParameterDefault(manual_tune.Processor.CpuVoltage, manual_tune.Processor.CpuVoltage.Value);

                manual_tune.EnableFeature(ManualTuneFeatures.Processor_Multiplier, true);
                manual_tune.Processor.Multiplier.SupportedValues = GenerateValuesList(6.0f, 40.0f, 1.0f);
                manual_tune.Processor.Multiplier.IsValueWritable = true;
                // The chained assignment stores 22 in ProposedValue and then the same 22 in Value,
                // so the parameter starts with no pending change. The other Smackover settings
                // below use the same pattern.
                manual_tune.Processor.Multiplier.Value = manual_tune.Processor.Multiplier.ProposedValue = 22.0f;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.Multiplier, 250, Multiplier_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.Multiplier, manual_tune.Processor.Multiplier.Value);

                // One list holding both booleans backs TurboModeEnable, TurboCurrentLimiter and
                // PllSwitch, and each gets its own read-only view of it.
                List<bool> bool_values = new List<bool>();
                bool_values.Add(true);
                bool_values.Add(false);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_TurboModeEnable, true);
                manual_tune.Processor.TurboModeEnable.SupportedValues = bool_values.AsReadOnly();
                manual_tune.Processor.TurboModeEnable.IsValueWritable = true;
                // Turbo starts off, so UpdateTurboModeState at the end of this hook makes the
                // turbo current, turbo power and four ratio parameters read-only.
                manual_tune.Processor.TurboModeEnable.Value = manual_tune.Processor.TurboModeEnable.ProposedValue = false;
                manual_tune.AddParameterAsNoRebootRequired<bool>(manual_tune.Processor.TurboModeEnable, 250, TurboModeEnabled_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.TurboModeEnable, manual_tune.Processor.TurboModeEnable.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_TurboCurrentMax, true);
                // The current and power limits both range over 30 to 200 in steps of 1 (171
                // values), starting at 110 and 130 respectively.
                manual_tune.Processor.TurboCurrentMax.SupportedValues = GenerateValuesList(30.0f, 200.0f, 1.0f);
                manual_tune.Processor.TurboCurrentMax.IsValueWritable = true;
                manual_tune.Processor.TurboCurrentMax.Value = manual_tune.Processor.TurboCurrentMax.ProposedValue = 110.0f;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.TurboCurrentMax, 250, CurrentMax_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.TurboCurrentMax, manual_tune.Processor.TurboCurrentMax.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_TurboPowerMax, true);
                manual_tune.Processor.TurboPowerMax.SupportedValues = GenerateValuesList(30.0f, 200.0f, 1.0f);
                manual_tune.Processor.TurboPowerMax.IsValueWritable = true;
                manual_tune.Processor.TurboPowerMax.Value = manual_tune.Processor.TurboPowerMax.ProposedValue = 130.0f;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.TurboPowerMax, 250, TurboPowerMax_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.TurboPowerMax, manual_tune.Processor.TurboPowerMax.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_TurboCurrentLimiter, true);
                manual_tune.Processor.TurboCurrentLimiter.SupportedValues = bool_values.AsReadOnly();
                manual_tune.Processor.TurboCurrentLimiter.IsValueWritable = true;
                manual_tune.Processor.TurboCurrentLimiter.Value = manual_tune.Processor.TurboCurrentLimiter.ProposedValue = false;
                manual_tune.AddParameterAsNoRebootRequired<bool>(manual_tune.Processor.TurboCurrentLimiter, 250, TurboCurrentLimiter_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.TurboCurrentLimiter, manual_tune.Processor.TurboCurrentLimiter.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_OneCoreMaxTurboRatio, true);
                // The four per-core turbo ratios offer 1 to 40. One core starts at 23, and two,
                // three and four cores start at 22.
                manual_tune.Processor.OneCoreMaxTurboRatio.SupportedValues = GenerateValuesList(1.0f, 40.0f, 1.0f);
                manual_tune.Processor.OneCoreMaxTurboRatio.IsValueWritable = true;
                manual_tune.Processor.OneCoreMaxTurboRatio.Value = manual_tune.Processor.OneCoreMaxTurboRatio.ProposedValue = 23.0f;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.OneCoreMaxTurboRatio, 250, OneCoreMaxTurboRatio_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.OneCoreMaxTurboRatio, manual_tune.Processor.OneCoreMaxTurboRatio.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_TwoCoreMaxTurboRatio, true);
                manual_tune.Processor.TwoCoreMaxTurboRatio.SupportedValues = GenerateValuesList(1.0f, 40.0f, 1.0f);
                manual_tune.Processor.TwoCoreMaxTurboRatio.IsValueWritable = true;
                manual_tune.Processor.TwoCoreMaxTurboRatio.Value = manual_tune.Processor.TwoCoreMaxTurboRatio.ProposedValue = 22.0f;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.TwoCoreMaxTurboRatio, 250, TwoCoreMaxTurboRatio_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.TwoCoreMaxTurboRatio, manual_tune.Processor.TwoCoreMaxTurboRatio.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_ThreeCoreMaxTurboRatio, true);
                manual_tune.Processor.ThreeCoreMaxTurboRatio.SupportedValues = GenerateValuesList(1.0f, 40.0f, 1.0f);
                manual_tune.Processor.ThreeCoreMaxTurboRatio.IsValueWritable = true;
                manual_tune.Processor.ThreeCoreMaxTurboRatio.Value = manual_tune.Processor.ThreeCoreMaxTurboRatio.ProposedValue = 22.0f;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.ThreeCoreMaxTurboRatio, 250, ThreeCoreMaxTurboRatio_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.ThreeCoreMaxTurboRatio, manual_tune.Processor.ThreeCoreMaxTurboRatio.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_FourCoreMaxTurboRatio, true);
                manual_tune.Processor.FourCoreMaxTurboRatio.SupportedValues = GenerateValuesList(1.0f, 40.0f, 1.0f);
                manual_tune.Processor.FourCoreMaxTurboRatio.IsValueWritable = true;
                manual_tune.Processor.FourCoreMaxTurboRatio.Value = manual_tune.Processor.FourCoreMaxTurboRatio.ProposedValue = 22.0f;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.FourCoreMaxTurboRatio, 250, FourCoreMaxTurboRatio_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.FourCoreMaxTurboRatio, manual_tune.Processor.FourCoreMaxTurboRatio.Value);

                   manual_tune.EnableFeature(ManualTuneFeatures.Processor_UncoreVoltage, true);
                // Uncore and IOH voltages offer values from 0.5 upward in 0.1 steps until 3.0 is
                // reached, each entry rounded to four decimals, and both start at 1.1.
                manual_tune.Processor.UncoreVoltage.SupportedValues = GenerateValuesList((float)0.5, 3.0f, (float)0.1);
                manual_tune.Processor.UncoreVoltage.IsValueWritable = true;
                manual_tune.Processor.UncoreVoltage.Value = manual_tune.Processor.UncoreVoltage.ProposedValue = (float)1.1;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.UncoreVoltage, 250, UncoreVoltage_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.UncoreVoltage, manual_tune.Processor.UncoreVoltage.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_IohVoltage, true);
                manual_tune.Processor.IohVoltage.SupportedValues = GenerateValuesList((float)0.5, 3.0f, (float)0.1);
                manual_tune.Processor.IohVoltage.IsValueWritable = true;
                manual_tune.Processor.IohVoltage.Value = manual_tune.Processor.IohVoltage.ProposedValue = (float)1.1;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.IohVoltage, 250, IohVoltage_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.IohVoltage, manual_tune.Processor.IohVoltage.Value);

                manual_tune.EnableFeature(ManualTuneFeatures.Processor_PllSwitch, true);
                manual_tune.Processor.PllSwitch.SupportedValues = bool_values.AsReadOnly();
                manual_tune.Processor.PllSwitch.IsValueWritable = true;
                manual_tune.Processor.PllSwitch.Value = manual_tune.Processor.PllSwitch.ProposedValue = false;                
                manual_tune.AddParameterAsNoRebootRequired<bool>(manual_tune.Processor.PllSwitch, 250, PllSwitch_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.PllSwitch, manual_tune.Processor.PllSwitch.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_QpiMultiplier, true);
                // The QPI and uncore multipliers offer 1 to 30 and start at 22.
                manual_tune.Processor.QpiMultiplier.SupportedValues = GenerateValuesList(1.0f, 30.0f, 1.0f);
                manual_tune.Processor.QpiMultiplier.IsValueWritable = true;
                manual_tune.Processor.QpiMultiplier.Value = manual_tune.Processor.QpiMultiplier.ProposedValue = 22.0f;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.QpiMultiplier, 250, QpiMultiplier_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.QpiMultiplier, manual_tune.Processor.QpiMultiplier.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_UncoreMultiplier, true);
                manual_tune.Processor.UncoreMultiplier.SupportedValues = GenerateValuesList((float)1.0, 30.0f, (float)(1.0));
                manual_tune.Processor.UncoreMultiplier.IsValueWritable = true;
                manual_tune.Processor.UncoreMultiplier.Value = manual_tune.Processor.UncoreMultiplier.ProposedValue = (float)22.0;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.UncoreMultiplier, 250, UncoreMultiplier_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.UncoreMultiplier, manual_tune.Processor.UncoreMultiplier.Value);


                manual_tune.EnableFeature(ManualTuneFeatures.Processor_HostClockFrequency, true);
                // Host clock offers 66 to 266 in steps of 1 (201 values) and starts at 133. With
                // multiplier 22, the summary defaults become 2926 for CPU speed and 532 for bus
                // speed.
                manual_tune.Processor.HostClockFrequency.SupportedValues = GenerateValuesList(66.0f, 266.0f, 1.0f);
                manual_tune.Processor.HostClockFrequency.Value = manual_tune.Processor.HostClockFrequency.ProposedValue = 133.0f;
                manual_tune.Processor.HostClockFrequency.IsValueWritable = true;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.HostClockFrequency, 250, HostClockFrequency_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.HostClockFrequency, manual_tune.Processor.HostClockFrequency.Value);
            }
            else
            {
                	//This is a BearlakeManualTuneExtended
                manual_tune.EnableFeature(ManualTuneFeatures.Processor_Multiplier, true);
                // The Bearlake multiplier offers 6 to 13 (8 values). No Value is assigned, so the
                // default captured below is the value held on entry.
                manual_tune.Processor.Multiplier.SupportedValues = GenerateValuesList(6.0f, 13.0f, 1.0f);
                manual_tune.Processor.Multiplier.IsValueWritable = true;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.Multiplier, 250, Multiplier_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.Multiplier, manual_tune.Processor.Multiplier.Value);

                manual_tune.EnableFeature(ManualTuneFeatures.Processor_HostClockFrequency, true);
                // The Bearlake host clock offers 133 to 333 (201 values). Value is set to 266
                // before the default is taken, so 266 becomes the default and the bus speed
                // default is 1064.
                manual_tune.Processor.HostClockFrequency.SupportedValues = GenerateValuesList(133.0f, 333.0f, 1.0f);
                manual_tune.Processor.HostClockFrequency.Value = 266.0f;
                manual_tune.Processor.HostClockFrequency.IsValueWritable = true;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.HostClockFrequency, 250, HostClockFrequency_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.HostClockFrequency, manual_tune.Processor.HostClockFrequency.Value);


                // The FSB voltage list begins with the nominal 1.75 from BaseVoltage[6], then
                // 1.60, 1.70 and 1.90. The MCH and ICH lists below begin with 1.525 from
                // BaseVoltage[5].
                List<float> FSBvoltages = new List<float>();
                FSBvoltages.Add(BaseVoltage[6]);
                FSBvoltages.Add((float)1.60);
                FSBvoltages.Add((float)1.70);
                FSBvoltages.Add((float)1.90);

                manual_tune.EnableFeature(ManualTuneFeatures.Processor_FsbVoltage, true);
                manual_tune.Processor.FsbVoltage.SupportedValues = FSBvoltages.AsReadOnly();
                manual_tune.Processor.FsbVoltage.IsValueWritable = true;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.FsbVoltage, 250, FsbVoltage_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.FsbVoltage, manual_tune.Processor.FsbVoltage.Value);


                List<float> MCHvoltages = new List<float>();
                MCHvoltages.Add(BaseVoltage[5]);
                MCHvoltages.Add((float)1.60);
                MCHvoltages.Add((float)1.70);
                MCHvoltages.Add((float)1.90);

                manual_tune.EnableFeature(ManualTuneFeatures.Processor_MchVoltage, true);
                manual_tune.Processor.MchVoltage.SupportedValues = MCHvoltages.AsReadOnly();
                manual_tune.Processor.MchVoltage.IsValueWritable = true;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.MchVoltage, 250, MchVoltage_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.MchVoltage, manual_tune.Processor.MchVoltage.Value);

                List<float> ICHvoltages = new List<float>();
                ICHvoltages.Add(BaseVoltage[5]);
                ICHvoltages.Add((float)1.60);
                ICHvoltages.Add((float)1.70);
                ICHvoltages.Add((float)1.90);

                manual_tune.EnableFeature(ManualTuneFeatures.Processor_IchVoltage, true);
                manual_tune.Processor.IchVoltage.SupportedValues = ICHvoltages.AsReadOnly();
                manual_tune.Processor.IchVoltage.IsValueWritable = true;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Processor.IchVoltage, 250, IchVoltage_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.Processor.IchVoltage, manual_tune.Processor.IchVoltage.Value);
            }

            // Total memory shows 2048 against a maximum of 8192 and is not registered with a
            // callback, so it takes no part in apply.
            manual_tune.EnableFeature(ManualTuneFeatures.MemoryBasics_TotalMemory, true);
            manual_tune.MemoryBasics.TotalMemory.Maximum = 8192;
            manual_tune.MemoryBasics.TotalMemory.Value = 2048;

            // The memory mode choices come from TypeHelperFunctions.GetList for the MemoryModes
            // enum, and DDR3 is selected.
            manual_tune.MemoryBasics.MemoryMode.SupportedValues = TypeHelperFunctions.GetList<MemoryModes>().AsReadOnly();
            manual_tune.MemoryBasics.MemoryMode.Value = MemoryModes.DDR3;

            if (m_mode == SimulatorMode.Smackover)
            {
                List<float> Ratios = new List<float>();
                Ratios.Add((float)4.0);
                Ratios.Add((float)5.0);
                Ratios.Add((float)6.0);
				// Smackover offers memory multipliers 4, 5 and 6, starts at 4, and registers the
				// multiplier as not requiring a reboot.
				manual_tune.EnableFeature(ManualTuneFeatures.MemoryBasics_MemoryMultiplier, true);                
				manual_tune.MemoryBasics.MemoryMultiplier.SupportedValues = Ratios.AsReadOnly();
                manual_tune.MemoryBasics.MemoryMultiplier.IsValueWritable = true;
                manual_tune.MemoryBasics.MemoryMultiplier.Value = manual_tune.MemoryBasics.MemoryMultiplier.ProposedValue = (float)4.0;
                manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.MemoryBasics.MemoryMultiplier, 250, MemoryMultiplier_OnValueChanged);

            }
            else
            {
                //Changes to the frequency ratio require a reboot on Windows platforms

                List<float> Freq = new List<float>();
                Freq.Add((float)200.0);
                Freq.Add((float)266.0);
                Freq.Add((float)333.0);
                Freq.Add((float)400.0);
                manual_tune.EnableFeature(ManualTuneFeatures.MemoryBasics_ReferenceFrequencyMhz, true);
                manual_tune.MemoryBasics.ReferenceFrequencyMhz.SupportedValues = Freq.AsReadOnly();
                manual_tune.MemoryBasics.ReferenceFrequencyMhz.IsValueWritable = true;
                // Both frequency parameters require a reboot and offer 200, 266, 333 and 400.
                // Their callbacks call UpdateSummary directly instead of queue, so pending values
                // feed the summary's proposed speeds but are not added to changeLog.
                manual_tune.AddParameterAsRequiresReboot<float>(manual_tune.MemoryBasics.ReferenceFrequencyMhz, 250, MemoryFrequency_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.MemoryBasics.ReferenceFrequencyMhz, manual_tune.MemoryBasics.ReferenceFrequencyMhz.Value);

                List<float> Freq2 = new List<float>();
                Freq2.Add((float)200.0);
                Freq2.Add((float)266.0);
                Freq2.Add((float)333.0);
                Freq2.Add((float)400.0);
                manual_tune.EnableFeature(ManualTuneFeatures.MemoryBasics_MemoryFrequencyMhz, true);
                manual_tune.MemoryBasics.MemoryFrequencyMhz.SupportedValues = Freq2.AsReadOnly();
                manual_tune.MemoryBasics.MemoryFrequencyMhz.IsValueWritable = true;
                manual_tune.AddParameterAsRequiresReboot<float>(manual_tune.MemoryBasics.MemoryFrequencyMhz, 250, ReferenceFrequency_OnValueChanged);
                manual_tune.SetParameterDefault(manual_tune.MemoryBasics.MemoryFrequencyMhz, manual_tune.MemoryBasics.MemoryFrequencyMhz.Value);

            }

            // Memory voltage offers 1.60, 1.70 and 1.90 in both modes. No Value is set, so the
            // default is the value held on entry.
            List<float> memVoltage = new List<float>();
            memVoltage.Add((float)1.60);
            memVoltage.Add((float)1.70);
            memVoltage.Add((float)1.90);

            manual_tune.EnableFeature(ManualTuneFeatures.MemoryBasics_MemoryVoltage, true);
            manual_tune.MemoryBasics.MemoryVoltage.SupportedValues = memVoltage.AsReadOnly();
            manual_tune.MemoryBasics.MemoryVoltage.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.MemoryBasics.MemoryVoltage, 250, MemoryVoltage_OnValueChanged);
            manual_tune.SetParameterDefault(manual_tune.MemoryBasics.MemoryVoltage, manual_tune.MemoryBasics.MemoryVoltage.Value);

            manual_tune.EnableFeature(ManualTuneFeatures.MemoryTiming, true);

            // Builds one simulated DDR3 module of 1333 MHz and size 1024, whose timings are added
            // to the stick and then synced into the system timing.
            IMemoryStick mem = manual_tune.MemoryTiming.CreateMemoryStick();
            mem.Mhz = 1333;
            mem.Size = 1024;
            mem.Type = RamTypes.DDR3;

            // Called before any TimingInfo access below.
            mem.EnableTimingInfo();

            // Each timing is added with its starting value and given its range, then has Value and
            // ProposedValue set to that same number. tCL, tRCD and tRP offer 4 to 20 (17 values)
            // and start at 7.
            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tCL, 7);
            mem.TimingInfo.tCL.SupportedValues = GenerateValuesList(4, 20, 1);
            mem.TimingInfo.tCL.Value = mem.TimingInfo.tCL.ProposedValue = 7;

            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tRCD, 7);
            mem.TimingInfo.tRCD.SupportedValues = GenerateValuesList(4, 20, 1);
            mem.TimingInfo.tRCD.Value = mem.TimingInfo.tRCD.ProposedValue = 7;

            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tRP, 7);
            mem.TimingInfo.tRP.SupportedValues = GenerateValuesList(4, 20, 1);
            mem.TimingInfo.tRP.Value = mem.TimingInfo.tRP.ProposedValue = 7;

            // tRASmin offers 4 to 28 and starts at 20; tRFC offers 10 to 60 and starts at 48; tWR
            // offers 2 to 16 and starts at 8.
            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tRASmin, 20);
            mem.TimingInfo.tRASmin.SupportedValues = GenerateValuesList(4, 28, 1);
            mem.TimingInfo.tRASmin.Value = mem.TimingInfo.tRASmin.ProposedValue = 20;

            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tRFC, 48);
			mem.TimingInfo.tRFC.SupportedValues = GenerateValuesList(10, 60, 1);
            mem.TimingInfo.tRFC.Value = mem.TimingInfo.tRFC.ProposedValue = 48;

            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tWR, 8);
            mem.TimingInfo.tWR.SupportedValues = GenerateValuesList(2, 16, 1); ;
            mem.TimingInfo.tWR.Value = mem.TimingInfo.tWR.ProposedValue = 8;

            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tRRD, 4);
            mem.TimingInfo.tRRD.SupportedValues = GenerateValuesList(1, 12, 1);
            mem.TimingInfo.tRRD.Value = mem.TimingInfo.tRRD.ProposedValue = 4;

            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tWTR, 4);
            mem.TimingInfo.tWTR.SupportedValues = GenerateValuesList(1, 12, 1);
            mem.TimingInfo.tWTR.Value = mem.TimingInfo.tWTR.ProposedValue = 4;

            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.tRTP, 4);
            mem.TimingInfo.tRTP.SupportedValues = GenerateValuesList(1, 12, 1);
            mem.TimingInfo.tRTP.Value = mem.TimingInfo.tRTP.ProposedValue = 4;

            mem.TimingInfo.AddTimingParameter<int>(MemoryTimingParameters.CPC, 2);
            // CPC gets GenerateValuesList(1, 2, 1), which is exactly [1, 2], and starts at 2.
            mem.TimingInfo.CPC.SupportedValues = GenerateValuesList(1, 2, 1);
            mem.TimingInfo.CPC.Value = mem.TimingInfo.CPC.ProposedValue = 2;
            
            manual_tune.MemoryTiming.MemorySticks.Add(mem);

            manual_tune.EnableFeature(ManualTuneFeatures.MemoryTiming, true);
            // Called after the stick is added and before the checks below read
            // SystemMemoryTiming's supported values.
            manual_tune.MemoryTiming.SyncSystemMemoryTimingToMemorySticks();

            // A system timing is made writable only when it offers more than one choice; a timing
            // with a single supported value is left as it was.
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tCL.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tCL.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tRCD.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tRCD.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tRP.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tRP.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tRASmin.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tRASmin.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tRFC.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tRFC.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tWR.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tWR.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tRRD.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tRRD.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tWTR.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tWTR.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.tRTP.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.tRTP.IsValueWritable = true;
            }
            if (manual_tune.MemoryTiming.SystemMemoryTiming.CPC.SupportedValues.Count > 1)
            {
            manual_tune.MemoryTiming.SystemMemoryTiming.CPC.IsValueWritable = true;
            }

            // System timings require a reboot and are registered with 0 and no callback, so their
            // changes never pass through queue.
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tCL, 0, null);
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tRCD, 0, null);
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tRP, 0, null);
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tRASmin, 0, null);
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tRFC, 0, null);
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tWR, 0, null);
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tRRD, 0, null);
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tWTR, 0, null);
            manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.tRTP, 0, null);
			manual_tune.AddParameterAsRequiresReboot<int>(manual_tune.MemoryTiming.SystemMemoryTiming.CPC, 0, null);

            // Defaults are taken from SystemMemoryTiming after registration, which means from
            // whatever the sync produced.
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tCL, manual_tune.MemoryTiming.SystemMemoryTiming.tCL.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tRCD, manual_tune.MemoryTiming.SystemMemoryTiming.tRCD.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tRP, manual_tune.MemoryTiming.SystemMemoryTiming.tRP.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tRASmin, manual_tune.MemoryTiming.SystemMemoryTiming.tRASmin.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tRFC, manual_tune.MemoryTiming.SystemMemoryTiming.tRFC.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tWR, manual_tune.MemoryTiming.SystemMemoryTiming.tWR.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tRRD, manual_tune.MemoryTiming.SystemMemoryTiming.tRRD.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tWTR, manual_tune.MemoryTiming.SystemMemoryTiming.tWTR.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.tRTP, manual_tune.MemoryTiming.SystemMemoryTiming.tRTP.Value);
            manual_tune.SetParameterDefault(manual_tune.MemoryTiming.SystemMemoryTiming.CPC, manual_tune.MemoryTiming.SystemMemoryTiming.CPC.Value);


            manual_tune.EnableFeature(ManualTuneFeatures.Bus, true);
            manual_tune.EnableFeature(ManualTuneFeatures.Bus_PcieFrequency, true);

            // PCIe frequency offers 50 to 200 (151 values), starts at 100 and requires a reboot;
            // no callback is attached.
            manual_tune.Bus.PcieFrequency.SupportedValues = GenerateValuesList(50.0f, 200.0f, 1.0f);
            manual_tune.Bus.PcieFrequency.IsValueWritable = true;
            manual_tune.Bus.PcieFrequency.Value = 100.0f;
            manual_tune.AddParameterAsRequiresReboot<float>(manual_tune.Bus.PcieFrequency, 0, null);
            manual_tune.SetParameterDefault(manual_tune.Bus.PcieFrequency, manual_tune.Bus.PcieFrequency.Value);

            // PCI frequency has the single choice 33.33, is read-only, and is registered without a
            // callback.
            List<float> PCIfreq = new List<float>();
            PCIfreq.Add((float)33.33);
            manual_tune.EnableFeature(ManualTuneFeatures.Bus_PciFrequency, true);
            manual_tune.Bus.PciFrequency.SupportedValues = PCIfreq.AsReadOnly();
            manual_tune.Bus.PciFrequency.IsValueWritable = false;
            manual_tune.AddParameterAsNoRebootRequired<float>(manual_tune.Bus.PciFrequency, 0, null);
            manual_tune.SetParameterDefault(manual_tune.Bus.PciFrequency, manual_tune.Bus.PciFrequency.Value);


            manual_tune.EnableFeature(ManualTuneFeatures.Thermals, true);
            manual_tune.EnableFeature(ManualTuneFeatures.ThermalControlMode, true);
            List<FanUsages> fanUsages = new List<FanUsages>();
            manual_tune.EnableFeature(ManualTuneFeatures.Thermals_Qst_FanController, true);
            Dictionary<IManualTuneThermalsQstTempResponseUnit, byte> tempResponseUnitWeights = new Dictionary<IManualTuneThermalsQstTempResponseUnit, byte>();


            // Creates four QST temperature response units for the AUX, MCH, CHASSIS and ICH
            // sensors. Their first arguments are 40, 37, 30 and 35, each followed by the same 10
            // and 80. Each target temperature is writable and reports through its own callback.
            IManualTuneThermalsQstTempResponseUnit aux_temp_resp_unit = manual_tune.Thermals.QstAuto.AddTemperatureResponseUnit(TempUsagesSensors.AUX, 40.0f, 10.0f, 80f, null);
            IManualTuneThermalsQstTempResponseUnit mch_temp_resp_unit = manual_tune.Thermals.QstAuto.AddTemperatureResponseUnit(TempUsagesSensors.MCH, 37.0f, 10.0f, 80f, null);
            IManualTuneThermalsQstTempResponseUnit chassis_temp_resp_unit = manual_tune.Thermals.QstAuto.AddTemperatureResponseUnit(TempUsagesSensors.CHASSIS, 30.0f, 10.0f, 80f, null);
            IManualTuneThermalsQstTempResponseUnit ich_temp_resp_unit = manual_tune.Thermals.QstAuto.AddTemperatureResponseUnit(TempUsagesSensors.ICH, 35.0f, 10.0f, 80f, null);
            aux_temp_resp_unit.TargetTemp.IsValueWritable = true;
            mch_temp_resp_unit.TargetTemp.IsValueWritable = true;
            chassis_temp_resp_unit.TargetTemp.IsValueWritable = true;
            ich_temp_resp_unit.TargetTemp.IsValueWritable = true;
			manual_tune.AddParameterAsNoRebootRequired<float>(aux_temp_resp_unit.TargetTemp, 1000, TruChanged_CPU_CORE);
            manual_tune.AddParameterAsNoRebootRequired<float>(mch_temp_resp_unit.TargetTemp, 1000, TruChanged_MCH);
            manual_tune.AddParameterAsNoRebootRequired<float>(chassis_temp_resp_unit.TargetTemp, 1000, TruChanged_MOBO_AMBIENT);
            manual_tune.AddParameterAsNoRebootRequired<float>(ich_temp_resp_unit.TargetTemp, 1000, TruChanged_ICH);

            // fanUsages and tempResponseUnitWeights are cleared and refilled before each
            // AddFanController call, so each call is passed only the entries added just before it.
            // Every weight passed here is 0.
            fanUsages.Clear();
            tempResponseUnitWeights.Clear();
            fanUsages.Add(FanUsages.CPU_FAN);
            tempResponseUnitWeights.Add(aux_temp_resp_unit, 0);
            // The first controller pairs the CPU fan with the AUX unit.
            IManualTuneThermalsQstFanController cpuFanCont = manual_tune.Thermals.QstAuto.AddFanController(0.0f, 100.0f, 10.0f, 100.0f, fanUsages, tempResponseUnitWeights, false, true, 20f);
            cpuFanCont.MaxDutyCycle.IsValueWritable = true;
            cpuFanCont.MinDutyCycle.IsValueWritable = true;
			manual_tune.AddParameterAsNoRebootRequired<float>(cpuFanCont.MaxDutyCycle, 1000, QstFanControllerCpu_MaxDutyCycle);
            manual_tune.AddParameterAsNoRebootRequired<float>(cpuFanCont.MinDutyCycle, 1000, QstFanControllerCpu_MinDutyCycle);

            fanUsages.Clear();
            tempResponseUnitWeights.Clear();
            fanUsages.Add(FanUsages.CPU_FAN);
            fanUsages.Add(FanUsages.CHASSIS_FAN1);
            fanUsages.Add(FanUsages.CHASSIS_FAN2);
            tempResponseUnitWeights.Add(mch_temp_resp_unit, 0);
            // This controller pairs the CPU fan and both chassis fans with the MCH unit.
            IManualTuneThermalsQstFanController mchFanCont = manual_tune.Thermals.QstAuto.AddFanController(0.0f, 100.0f, 10.0f, 100.0f, fanUsages, tempResponseUnitWeights, false, true, 20f);
            mchFanCont.MaxDutyCycle.IsValueWritable = true;
            mchFanCont.MinDutyCycle.IsValueWritable = true;
			manual_tune.AddParameterAsNoRebootRequired<float>(mchFanCont.MaxDutyCycle, 1000, QstFanControllerMch_MaxDutyCycle);
            manual_tune.AddParameterAsNoRebootRequired<float>(mchFanCont.MinDutyCycle, 1000, QstFanControllerMch_MinDutyCycle);

            fanUsages.Clear();
            tempResponseUnitWeights.Clear();
            fanUsages.Add(FanUsages.CHASSIS_FAN1);
            fanUsages.Add(FanUsages.CHASSIS_FAN2);
            tempResponseUnitWeights.Add(mch_temp_resp_unit, 0);
            tempResponseUnitWeights.Add(chassis_temp_resp_unit, 0);
			tempResponseUnitWeights.Add(ich_temp_resp_unit, 0);
			// This controller pairs both chassis fans with the MCH, chassis and ICH units.
			IManualTuneThermalsQstFanController chassisMchFanCont = manual_tune.Thermals.QstAuto.AddFanController(0.0f, 100.0f, 10.0f, 100.0f, fanUsages, tempResponseUnitWeights, false, true, 20f);
            chassisMchFanCont.MaxDutyCycle.IsValueWritable = true;
            chassisMchFanCont.MinDutyCycle.IsValueWritable = true;
			manual_tune.AddParameterAsNoRebootRequired<float>(chassisMchFanCont.MaxDutyCycle, 1000, QstFanControllerChassis_MaxDutyCycle);
            manual_tune.AddParameterAsNoRebootRequired<float>(chassisMchFanCont.MinDutyCycle, 1000, QstFanControllerChassis_MinDutyCycle);

			
            fanUsages.Clear();
            tempResponseUnitWeights.Clear();
            fanUsages.Add(FanUsages.CHASSIS_FAN1);
            fanUsages.Add(FanUsages.CHASSIS_FAN2);
            tempResponseUnitWeights.Add(ich_temp_resp_unit, 0);
            // The fourth controller pairs both chassis fans with the ICH unit. Its duty-cycle
            // changes report through the same Chassis callbacks as the controller above.
            IManualTuneThermalsQstFanController ichChassisMchFanCont = manual_tune.Thermals.QstAuto.AddFanController(0.0f, 100.0f, 10.0f, 100.0f, fanUsages, tempResponseUnitWeights, false, true, 20f);
            ichChassisMchFanCont.MaxDutyCycle.IsValueWritable = true;
            ichChassisMchFanCont.MinDutyCycle.IsValueWritable = true;
			manual_tune.AddParameterAsNoRebootRequired<float>(ichChassisMchFanCont.MaxDutyCycle, 1000, QstFanControllerChassis_MaxDutyCycle);
            manual_tune.AddParameterAsNoRebootRequired<float>(ichChassisMchFanCont.MinDutyCycle, 1000, QstFanControllerChassis_MinDutyCycle);


            // zoneList is reused for each Heceta zone: it is cleared, refilled and passed as a
            // read-only view.
            List<float> zoneList = new List<float>();

            manual_tune.EnableFeature(ManualTuneFeatures.Thermals_HecetaZone, true);

            fanUsages.Clear();
			fanUsages.Add(FanUsages.CPU_FAN);
			zoneList.Clear();
			zoneList.Add(1);
			zoneList.Add(2);
            zoneList.Add(5);
            zoneList.Add(10);
            zoneList.Add(20);
            zoneList.Add(30);
            zoneList.Add(40);
            // The CPU zone uses the AUX sensor and offers 1, 2, 5, 10, 20, 30 and 40. The other
            // three zones offer 5 to 40 and use the MCH, ICH and CHASSIS sensors.
            IManualTuneThermalsHecetaZone cpuHecetaZone_1 = manual_tune.Thermals.HecetaAuto.AddZone(-20.0f, 120f, 10.0f, 0.0f, 120f, 100f, zoneList.AsReadOnly(), 10, TempUsagesSensors.AUX);
            cpuHecetaZone_1.MinTemp.IsValueWritable = true;
            cpuHecetaZone_1.TempRange.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(cpuHecetaZone_1.MinTemp, 1000, HecetaZoneCpu_MinTemp);
            manual_tune.AddParameterAsNoRebootRequired<float>(cpuHecetaZone_1.TempRange, 1000, HecetaZoneCpu_TempRange);

			fanUsages.Clear();
            fanUsages.Add(FanUsages.CPU_FAN);
			fanUsages.Add(FanUsages.CHASSIS_FAN1);
			fanUsages.Add(FanUsages.CHASSIS_FAN2);
			zoneList.Clear();
			zoneList.Add(5);
			zoneList.Add(10);
            zoneList.Add(20);
            zoneList.Add(30);
            zoneList.Add(40);
            IManualTuneThermalsHecetaZone mchHecetaZone_1 = manual_tune.Thermals.HecetaAuto.AddZone(-20.0f, 120f, 10.0f, 0.0f, 120f, 100f, zoneList.AsReadOnly(), 10, TempUsagesSensors.MCH);
            mchHecetaZone_1.MinTemp.IsValueWritable = true;
            mchHecetaZone_1.TempRange.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(mchHecetaZone_1.MinTemp, 1000, HecetaZoneMch_MinTemp);
            manual_tune.AddParameterAsNoRebootRequired<float>(mchHecetaZone_1.TempRange, 1000, HecetaZoneMch_TempRange);

			fanUsages.Clear();
			fanUsages.Add(FanUsages.CHASSIS_FAN1);
			fanUsages.Add(FanUsages.CHASSIS_FAN2);
			zoneList.Clear();
            zoneList.Add(5);
            zoneList.Add(10);
            zoneList.Add(20);
            zoneList.Add(30);
            zoneList.Add(40);
            IManualTuneThermalsHecetaZone ichHecetaZone_1 = manual_tune.Thermals.HecetaAuto.AddZone(-20.0f, 120f, 10.0f, 0.0f, 120f, 100f, zoneList.AsReadOnly(), 10, TempUsagesSensors.ICH);
            ichHecetaZone_1.MinTemp.IsValueWritable = true;
            ichHecetaZone_1.TempRange.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(ichHecetaZone_1.MinTemp, 1000, HecetaZoneIch_MinTemp);
            manual_tune.AddParameterAsNoRebootRequired<float>(ichHecetaZone_1.TempRange, 1000, HecetaZoneIch_TempRange);

			fanUsages.Clear();
			fanUsages.Add(FanUsages.CHASSIS_FAN1);
			fanUsages.Add(FanUsages.CHASSIS_FAN2);
			zoneList.Clear();
			zoneList.Add(5);
            zoneList.Add(10);
            zoneList.Add(20);
			zoneList.Add(30);
			zoneList.Add(40);
			IManualTuneThermalsHecetaZone maxHecetaZone_1 = manual_tune.Thermals.HecetaAuto.AddZone(-20.0f, 120f, 10.0f, 0.0f, 120f, 100f, zoneList.AsReadOnly(), 10, TempUsagesSensors.CHASSIS);
            maxHecetaZone_1.MinTemp.IsValueWritable = true;
            maxHecetaZone_1.TempRange.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(maxHecetaZone_1.MinTemp, 1000, HecetaZoneMobo_MinTemp);
            manual_tune.AddParameterAsNoRebootRequired<float>(maxHecetaZone_1.TempRange, 1000, HecetaZoneMobo_TempRange);

            // Each Heceta fan controller gets a one-zone list together with fanUsages as it stands
            // after the last zone, which is CHASSIS_FAN1 and CHASSIS_FAN2. hecetaZoneList is
            // cleared and refilled between calls, and only MinDutyCycleAtMinTemp is registered for
            // each controller.
            List<IManualTuneThermalsHecetaZone> hecetaZoneList = new List<IManualTuneThermalsHecetaZone>();
            hecetaZoneList.Add(cpuHecetaZone_1);
            IManualTuneThermalsHecetaFanController cpuHecetaFanCont = manual_tune.Thermals.HecetaAuto.AddFanController(fanUsages, 10.0f, 100.0f, 40.0f, 10.0f, 100.0f, 60.0f, hecetaZoneList);
            manual_tune.AddParameterAsNoRebootRequired<float>(cpuHecetaFanCont.MinDutyCycleAtMinTemp, 1000, HecetaZoneCpu_MinDuty);

            hecetaZoneList.Clear();
            hecetaZoneList.Add(mchHecetaZone_1);
            IManualTuneThermalsHecetaFanController mchHecetaFanCont = manual_tune.Thermals.HecetaAuto.AddFanController(fanUsages, 10.0f, 100.0f, 40.0f, 10.0f, 100.0f, 60.0f, hecetaZoneList);
            manual_tune.AddParameterAsNoRebootRequired<float>(mchHecetaFanCont.MinDutyCycleAtMinTemp, 1000, HecetaZoneMch_MinDuty);

            hecetaZoneList.Clear();
            hecetaZoneList.Add(ichHecetaZone_1);
            IManualTuneThermalsHecetaFanController ichHecetaFanCont = manual_tune.Thermals.HecetaAuto.AddFanController(fanUsages, 10.0f, 100.0f, 40.0f, 10.0f, 100.0f, 60.0f, hecetaZoneList);
            manual_tune.AddParameterAsNoRebootRequired<float>(ichHecetaFanCont.MinDutyCycleAtMinTemp, 1000, HecetaZoneIch_MinDuty);

            hecetaZoneList.Clear();
            hecetaZoneList.Add(maxHecetaZone_1);
            IManualTuneThermalsHecetaFanController maxHecetaFanCont = manual_tune.Thermals.HecetaAuto.AddFanController(fanUsages, 10.0f, 100.0f, 40.0f, 10.0f, 100.0f, 60.0f, hecetaZoneList);
            manual_tune.AddParameterAsNoRebootRequired<float>(maxHecetaFanCont.MinDutyCycleAtMinTemp, 1000, HecetaZoneMobo_MinDuty);


            // Creates manual duty-cycle controllers for the CPU fan, the MCH fan, both chassis
            // fans and the AUX fan, each with a writable DutyCycle and its own callback. The CPU
            // controller is created with 70, 15 and 100, the others with 60 or 50, then 0 and 100.
            manual_tune.EnableFeature(ManualTuneFeatures.Thermals_ManualDutyCycle, true);

			fanUsages.Clear();
			fanUsages.Add(FanUsages.CPU_FAN);
			IManualTuneThermalsManualDutyCycleFanController manDutyCpuCont = manual_tune.Thermals.ManualThermalControl.AddFanController(70.0f, 15.0f, 100.0f, fanUsages.AsReadOnly());
            manDutyCpuCont.DutyCycle.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(manDutyCpuCont.DutyCycle, 1000, ManualDutyFanController_CPU);

            fanUsages.Clear();
            fanUsages.Add(FanUsages.MCH_FAN);
            IManualTuneThermalsManualDutyCycleFanController manDutyMchCont = manual_tune.Thermals.ManualThermalControl.AddFanController(60.0f, 0.0f, 100.0f, fanUsages.AsReadOnly());
            manDutyMchCont.DutyCycle.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(manDutyMchCont.DutyCycle, 1000, ManualDutyFanController_MCH);

            fanUsages.Clear();
            fanUsages.Add(FanUsages.CHASSIS_FAN1);
            fanUsages.Add(FanUsages.CHASSIS_FAN2);
            IManualTuneThermalsManualDutyCycleFanController manDutyChassisMchCont = manual_tune.Thermals.ManualThermalControl.AddFanController(50.0f, 0.0f, 100.0f, fanUsages.AsReadOnly());
            manDutyChassisMchCont.DutyCycle.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(manDutyChassisMchCont.DutyCycle, 1000, ManualDutyFanController_Chassis);

            fanUsages.Clear();
            fanUsages.Add(FanUsages.AUX_FAN);
            IManualTuneThermalsManualDutyCycleFanController manDutyAuxCont = manual_tune.Thermals.ManualThermalControl.AddFanController(50.0f, 0.0f, 100.0f, fanUsages.AsReadOnly());
            manDutyAuxCont.DutyCycle.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<float>(manDutyAuxCont.DutyCycle, 1000, ManualDutyFanController_AUX);


            // Thermal mode choices come from TypeHelperFunctions.GetList for ThermalControlMode;
            // the mode is writable and reports through its callback.
            manual_tune.Thermals.Mode.SupportedValues = TypeHelperFunctions.GetList<ThermalControlMode>().AsReadOnly();
            manual_tune.Thermals.Mode.IsValueWritable = true;
            manual_tune.AddParameterAsNoRebootRequired<ThermalControlMode>(manual_tune.Thermals.Mode, 250, ThermalControlMode_OnValueChanged);


            // InitSummary is called on the base's m_ManualTuning before the summary parameters are
            // read. The defaults below are computed from the defaults already recorded above.
            m_ManualTuning.InitSummary();
            IManualTuneSummary summary = m_ManualTune.Summary;
            if (summary.CpuSpeed != null)
            {
                // A cast binds tighter than *, so the host-clock default is unboxed as float,
                // truncated to int, then multiplied by the float multiplier default. Smackover
                // gives 133 × 22 = 2926.
                m_ManualTune.SetParameterDefault(summary.CpuSpeed,
                    ((int)(float)m_ManualTune.GetDefaultValue(manual_tune.Processor.HostClockFrequency) *
                    (float)m_ManualTune.GetDefaultValue(manual_tune.Processor.Multiplier)));
            }
            if (summary.SystemBusSpeed != null)
            {
                // The bus speed default is four times the truncated host-clock default, so
                // Bearlake gives 266 × 4 = 1064.
                m_ManualTune.SetParameterDefault(summary.SystemBusSpeed,
                    (int)(float)m_ManualTune.GetDefaultValue(manual_tune.Processor.HostClockFrequency) * 4);
            }
            if (summary.SystemMemoryMhz != null && m_mode != SimulatorMode.Smackover)
            {
                // The arithmetic is integer throughout, so the result truncates. With bus 1064,
                // reference 266 and memory frequency 333, the product 283024 divided by 333 gives
                // 849, while UpdateSummary's float version gives about 849.9. A memory-frequency
                // default of 0 would throw DivideByZeroException here.
                m_ManualTune.SetParameterDefault(summary.SystemMemoryMhz,
                    ((int)m_ManualTune.GetDefaultValue(summary.SystemBusSpeed) *
                    (int)(float)m_ManualTune.GetDefaultValue(manual_tune.MemoryBasics.ReferenceFrequencyMhz) /
                    (int)(float)m_ManualTune.GetDefaultValue(manual_tune.MemoryBasics.MemoryFrequencyMhz)));
            }

            // Applies the starting TurboModeEnable value to the writability of the turbo fields;
            // outside Smackover it returns at once.
            UpdateTurboModeState();


            completed.Set();
        }

        /// <summary>
        /// Like most handlers below, this logs the new value and queues the sender, which adds it
        /// to changeLog and recomputes the summary. The value reaches Value only at the next
        /// _OnManualTuneApply.
        /// </summary>
        void UncoreMultiplier_OnValueChanged(IParameterReader<float> sender, float newValue)
        {
            Console.WriteLine("UncoreMultiplier_OnValueChanged(" + newValue.ToString() + ")");
            queue(sender);
        }

        void QpiMultiplier_OnValueChanged(IParameterReader<float> sender, float newValue)
        {
            Console.WriteLine("QpiMultiplier_OnValueChanged(" + newValue.ToString() + ")");
            queue(sender);
        }

        void PllSwitch_OnValueChanged(IParameterReader<bool> sender, bool newValue)
        {
            Console.WriteLine("PllSwitch_OnValueChanged(" + newValue.ToString() + ")");
            queue(sender);
        }

        void IohVoltage_OnValueChanged(IParameterReader<float> sender, float newValue)
        {
            Console.WriteLine("IohVoltage_OnValueChanged(" + newValue.ToString() + ")");
            queue(sender);
        }

        void UncoreVoltage_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("UncoreVoltage_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        void OneCoreMaxTurboRatio_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("OneCoreMaxTurboRatio_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void TwoCoreMaxTurboRatio_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("TwoCoreMaxTurboRatio_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void ThreeCoreMaxTurboRatio_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("ThreeCoreMaxTurboRatio_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void FourCoreMaxTurboRatio_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("FourCoreMaxTurboRatio_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void TurboPowerMax_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("TurboPowerMax_OnValuechanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void CurrentMax_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("CurrentMax_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void TurboCurrentLimiter_OnValueChanged(IParameterReader<bool> sender, bool new_value)
        {
            Console.WriteLine("TurboCurrentLimiter_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        /// <summary>
        /// Only queues the toggle. The turbo fields' writability changes after apply, because
        /// UpdateTurboModeState reads Value, not ProposedValue.
        /// </summary>
        void TurboModeEnabled_OnValueChanged(IParameterReader<bool> sender, bool new_value)
        {
            Console.WriteLine("TurboModeEnabled_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void MemoryMultiplier_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("MemoryMultiplier_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        /// <summary>
        /// Manual duty-cycle handlers: each logs its controller's name and queues that controller's
        /// DutyCycle parameter.
        /// </summary>
        void ManualDutyFanController_AUX(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("ManualDutyFanController_AUX(" + new_value.ToString() + ")");
            queue(sender);
        }
        void ManualDutyFanController_Chassis(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("ManualDutyFanController_Chassis(" + new_value.ToString() + ")");
            queue(sender);
        }
        void ManualDutyFanController_MCH(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("ManualDutyFanController_MCH(" + new_value.ToString() + ")");
            queue(sender);
        }
        void ManualDutyFanController_CPU(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("ManualDutyFanController_CPU(" + new_value.ToString() + ")");
            queue(sender);
        }

        /// <summary>
        /// Heceta handlers for MinDutyCycleAtMinTemp, MinTemp and TempRange, grouped by zone; each
        /// one only logs and queues.
        /// </summary>
        void HecetaZoneMobo_MinDuty(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneMobo_MinDuty(" + new_value.ToString() + ")");
            queue(sender);
        }
        void HecetaZoneMobo_MinTemp(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneMobo_MinTemp(" + new_value.ToString() + ")");
            queue(sender);
        }
        void HecetaZoneMobo_TempRange(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneMobo_TempRange(" + new_value.ToString() + ")");
            queue(sender);
        }

        void HecetaZoneIch_MinDuty(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneIch_MinDuty(" + new_value.ToString() + ")");
            queue(sender);
        }
        void HecetaZoneIch_MinTemp(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneIch_MinTemp(" + new_value.ToString() + ")");
            queue(sender);
        }
        void HecetaZoneIch_TempRange(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneIch_TempRange(" + new_value.ToString() + ")");
            queue(sender);
        }

        void HecetaZoneMch_MinDuty(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneMch_MinDuty(" + new_value.ToString() + ")");
            queue(sender);
        }
        void HecetaZoneMch_MinTemp(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneMch_MinTemp(" + new_value.ToString() + ")");
            queue(sender);
        }
        void HecetaZoneMch_TempRange(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneMch_TempRange(" + new_value.ToString() + ")");
            queue(sender);
        }

        void HecetaZoneCpu_MinDuty(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneCpu_MinDuty(" + new_value.ToString() + ")");
            queue(sender);
        }
        void HecetaZoneCpu_MinTemp(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneCpu_MinTemp(" + new_value.ToString() + ")");
            queue(sender);
        }
        void HecetaZoneCpu_TempRange(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HecetaZoneCpu_TempRange(" + new_value.ToString() + ")");
            queue(sender);
        }

        void QstFanControllerIch_MaxDutyCycle(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("QstFanControllerIch_MaxDutyCycle(" + new_value.ToString() + ")");
            queue(sender);
        }
        void QstFanControllerIch_MinDutyCycle(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("QstFanControllerIch_MinDutyCycle(" + new_value.ToString() + ")");
            queue(sender);
        }

        /// <summary>
        /// Shared by the chassis and the ICH QST controllers, so the log line says Chassis for
        /// either one.
        /// </summary>
        void QstFanControllerChassis_MaxDutyCycle(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("QstFanControllerChassis_MaxDutyCycle(" + new_value.ToString() + ")");
            queue(sender);
        }
        void QstFanControllerChassis_MinDutyCycle(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("QstFanControllerChassis_MinDutyCycle(" + new_value.ToString() + ")");
            queue(sender);
        }

        void QstFanControllerMch_MaxDutyCycle(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("QstFanControllerMch_MaxDutyCycle(" + new_value.ToString() + ")");
            queue(sender);
        }
        void QstFanControllerMch_MinDutyCycle(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("QstFanControllerMch_MinDutyCycle(" + new_value.ToString() + ")");
            queue(sender);
        }

        void QstFanControllerCpu_MaxDutyCycle(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("QstFanControllerCpu_MaxDutyCycle(" + new_value.ToString() + ")");
            queue(sender);
        }
        void QstFanControllerCpu_MinDutyCycle(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("QstFanControllerCpu_MinDutyCycle(" + new_value.ToString() + ")");
            queue(sender);
        }


        /// <summary>
        /// Target-temperature handlers for the four response units; each logs and queues one unit's
        /// TargetTemp.
        /// </summary>
        void TruChanged_CPU_CORE(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("TruChanged_CPU_CORE(" + new_value.ToString() + ")");
            queue(sender);
        }
        void TruChanged_MCH(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("TruChanged_MCH(" + new_value.ToString() + ")");
            queue(sender);
        }
        void TruChanged_MOBO_AMBIENT(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("TruChanged_MOBO_AMBIENT(" + new_value.ToString() + ")");
            queue(sender);
        }
        void TruChanged_ICH(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("TruChanged_ICH(" + new_value.ToString() + ")");
            queue(sender);
        }

        /// <summary>
        /// Queues the thermal mode like the other settings, so a mode change is held until apply.
        /// </summary>
        void ThermalControlMode_OnValueChanged(IParameterReader<Intel.PerfTune.Public.ThermalControlMode> sender, Intel.PerfTune.Public.ThermalControlMode new_value)
        {
            Console.WriteLine("ThermalControlMode_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        void PreviewNoise_OnValueChanged(IParameterReader<bool> sender, bool new_value)
        {
            Console.WriteLine("PreviewNoise_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        void ByTargetTemperature_OnValueChanged(IParameterReader<int> sender, int new_value)
        {
            Console.WriteLine("ByTargetTemperature_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        void TargetTemperatureMaxPwm_OnValueChanged(IParameterReader<int> sender, int new_value)
        {
            Console.WriteLine("TargetTemperatureMaxPwm_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void TargetTemperatureMinPwm_OnValueChanged(IParameterReader<int> sender, int new_value)
        {
            Console.WriteLine("TargetTemperatureMinPwm_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        void ByFanRpms_OnValueChanged(IParameterReader<int> sender, int new_value)
        {
            Console.WriteLine("ByFanRpms_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        void FsbLatch_OnValueChanged(IParameterReader<bool> sender, bool new_value)
        {
            Console.WriteLine("FsbLatch_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        /// <summary>
        /// Queuing a multiplier change recomputes the summary at once. CpuSpeed's ProposedValue
        /// then follows the pending multiplier, while its Value still uses the applied one.
        /// </summary>
        void Multiplier_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("Multiplier_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        /// <summary>
        /// A host clock change feeds CpuSpeed, SystemBusSpeed and, outside Smackover,
        /// SystemMemoryMhz through the same recompute.
        /// </summary>
        void HostClockFrequency_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("HostClockFrequency_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        /// <summary>
        /// Only recomputes the summary; the parameter is not added to changeLog.
        /// </summary>
        void MemoryFrequency_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("MemoryFrequency_OnValueChanged(" + new_value.ToString() + ")");
            UpdateSummary();
        }
        void ReferenceFrequency_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("ReferenceFrequency_OnValueChanged(" + new_value.ToString() + ")");
            UpdateSummary();
        }

        /// <summary>
        /// The voltage handlers log and queue like the others; none of them writes to the simulated
        /// voltage meters.
        /// </summary>
        void CpuVoltage_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("CpuVoltage_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void FsbVoltage_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("FsbVoltage_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void MchVoltage_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("MchVoltage_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void IchVoltage_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("IchVoltage_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }
        void MemoryVoltage_OnValueChanged(IParameterReader<float> sender, float new_value)
        {
            Console.WriteLine("MemoryVoltage_OnValueChanged(" + new_value.ToString() + ")");
            queue(sender);
        }

        /// <summary>
        /// Commits pending manual-tune changes. Under the changeLog lock, each queued parameter's
        /// ProposedValue is written to its Value and the list is emptied, so a second apply with no
        /// new changes writes nothing. The summary and turbo writability are then refreshed from
        /// the new values. The method returns -1 in every case and does not read perftune or
        /// manualTune.
        /// </summary>
        protected override long _OnManualTuneApply(IPerfTune perftune, IManualTuneInput manualTune)
        {
            long reboot_countdown_seconds = -1;

            lock (changeLog)
            {
                foreach (IParameter p in changeLog)
                {
                    // A parameter whose callback does not queue, such as the memory frequencies or
                    // the system timings, is not in this list and is not touched here.
                    p.Value = p.ProposedValue;
                }
                changeLog.Clear();
            }
            UpdateSummary();
            // Runs after the copy, so a just-applied TurboModeEnable change locks or unlocks the
            // turbo fields.
            UpdateTurboModeState();

            return reboot_countdown_seconds;
        }

        void UpdateTurboModeState()
        {
            // The other mode has no turbo fields.
            if (m_mode != SimulatorMode.Smackover)
                return;
            // The turbo current, turbo power and four ratio parameters are writable exactly when
            // TurboModeEnable's applied Value is true.
            if (!m_ManualTune.Processor.TurboModeEnable.Value)
            {
                m_ManualTune.Processor.TurboCurrentMax.IsValueWritable = false;
                m_ManualTune.Processor.TurboPowerMax.IsValueWritable = false;
                m_ManualTune.Processor.OneCoreMaxTurboRatio.IsValueWritable = false;
                m_ManualTune.Processor.TwoCoreMaxTurboRatio.IsValueWritable = false;
                m_ManualTune.Processor.ThreeCoreMaxTurboRatio.IsValueWritable = false;
                m_ManualTune.Processor.FourCoreMaxTurboRatio.IsValueWritable = false;
            }
            else
            {
                m_ManualTune.Processor.TurboCurrentMax.IsValueWritable = true;
                m_ManualTune.Processor.TurboPowerMax.IsValueWritable = true;
                m_ManualTune.Processor.OneCoreMaxTurboRatio.IsValueWritable = true;
                m_ManualTune.Processor.TwoCoreMaxTurboRatio.IsValueWritable = true;
                m_ManualTune.Processor.ThreeCoreMaxTurboRatio.IsValueWritable = true;
                m_ManualTune.Processor.FourCoreMaxTurboRatio.IsValueWritable = true;
            }
        }



        /// <summary>
        /// Timer handler, run every 500 ms on a pool thread. It overwrites each fan, temperature
        /// and voltage reading with a random value near its base and hands each collection to
        /// Output.WriteInfo. The loop bounds 4, 4 and 7 match the meters created in
        /// _InitHardwareMonitor.
        /// </summary>
        void HandleTimerElapsed(object sender, ElapsedEventArgs args)
        {
            IManualTune m_ManualTune = PerfTune.ManualTune;
            IHardwareMonitor hardware_monitor = PerfTune.HardwareMonitor;

            // This is where the simulator changes the values.
            Console.WriteLine("Updating fans");
            for (int i = 0; i < 4; i++)
            {
                // Fan i reads BaseFanSpeed[i] plus 3000 to 4999. For the last fan that is 2004
                // plus 3000 to 4999, so 5004 to 7003.
                hardware_monitor.FanSpeeds[i].Value = BaseFanSpeed[i] + RND.Next(3000, 5000);
            }
            Output.WriteInfo(hardware_monitor.FanSpeeds);

            Console.WriteLine("Updating temperatures");
            for (int i = 0; i < 4; i++)
            {
                // RND.Next(-20, -10) yields -20 to -11, so each temperature sits 11 to 20 degrees
                // below its base.
                hardware_monitor.Temperatures[i].Value = (float)(BaseTemp[i] + RND.Next(-20, -10));
            }
            Output.WriteInfo(hardware_monitor.Temperatures);

            Console.WriteLine("Updating voltages");
            for (int i = 0; i < 7; i++)
            {
                // Does not use BaseVoltage. The reading is 1.8 × Minimum plus a random fraction of
                // one fifth of the span. For a meter with Minimum 8 and Maximum 16, as VCCP is
                // created, that is 14.4 plus 0 up to just under 1.6.
                hardware_monitor.Voltages[i].Value = (float)(hardware_monitor.Voltages[i].Minimum * 1.8 +
                        RND.NextDouble() * (hardware_monitor.Voltages[i].Maximum - hardware_monitor.Voltages[i].Minimum) / 5);
            }
            Output.WriteInfo(hardware_monitor.Voltages);

            // Force ourselves to look like a state change...
            StateChangeCount++;
        }


        /// <summary>
        /// Subscribes the handler and starts the timer. Each call adds another subscription, so
        /// calling it twice without EndSimulation runs the handler twice per tick.
        /// </summary>
        public void BeginSimulation()
        {
            m_Timer.Elapsed += new ElapsedEventHandler(HandleTimerElapsed);
            m_Timer.Start();
        }

        /// <summary>
        /// Stops the timer and removes the subscription. A fresh delegate removes the earlier one
        /// because delegates compare by target and method. A tick already running on a pool thread
        /// can still finish after Stop returns.
        /// </summary>
        public void EndSimulation()
        {
            m_Timer.Stop();
            m_Timer.Elapsed -= new ElapsedEventHandler(HandleTimerElapsed);
        }

    }
}
