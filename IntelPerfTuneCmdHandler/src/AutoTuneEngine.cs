/*
 * Builds and caches auto-tuning scripts. Each script is a list of stages that set, step,
 * stress-test and reboot hardware settings, chosen by the detected platform and by one of four
 * script lengths. ConfigureAutoTuneInput pins many user-facing parameters to fixed values, copies
 * the remaining writable choices from a saved profile, and fills the tuning-time choices by
 * calling GetAvailableTuningTimes. That method builds a script for every length, estimates its run
 * time and stores it in m_PossibleScripts keyed by that time, so Generate later only looks up the
 * script whose time the user selected. Writer and reader locks on m_Lock guard that shared
 * dictionary, and Start wraps the base run so that a failure is logged and returns false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Remoting;

using Intel.Utilities;
using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.ServerUtilities;
using Intel.PerfTune.VirtualDevices;
using Intel.PerfTune.CommonDefs;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.Config;
using Intel.PerfTune.Profile;
using Intel.PerfTune.CmdHandler.Properties;
using Microsoft.VisualBasic.FileIO;
using Microsoft.VisualBasic.Devices;

namespace Intel.PerfTune.CmdHandler
{
    /// <summary>
    /// Adds the script builders and the time-keyed script cache on top of AbstractAutoTuneEngine.
    /// Serialization goes through the ISerializable constructor and GetObjectData, and both defer
    /// to the base class.
    /// </summary>
    [Serializable]
    public class AutoTuneEngine : AbstractAutoTuneEngine, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// The declared order matters. Enum.GetValues yields these in value order, so
        /// GetAvailableTuningTimes builds Short first. The voltage stepping in _BuildScript_FSB
        /// uses a &gt;= Long test that relies on Long and VeryLong being the two highest values.
        /// </summary>
        protected enum _ScriptLength
        {
            Short = 0,
            Medium = 1,
            Long = 2,
            VeryLong = 3
        };

        /// <summary>
        /// Maps each distinct estimated tuning time to the script that produced it. Because it is
        /// not serialized, a deserialized engine starts with the empty dictionary from this
        /// initializer, which also runs in the serialization constructor. Generate then returns
        /// null until GetAvailableTuningTimes refills it.
        /// </summary>
        [NonSerialized()]
        protected Dictionary<TimeSpan, IList<IAutoTuneStage>> m_PossibleScripts = new Dictionary<TimeSpan, IList<IAutoTuneStage>>();

        public AutoTuneEngine(ITuningFunctions functions, IPerfTune for_reporting_auto_tune_progress, AutoTuneConfig config)
            : base(functions, for_reporting_auto_tune_progress, config)
        {
            // DefaultWaitTime is reached through the type name, so it is a static shared by every
            // TuningStageSet. Each engine constructed overwrites it with its own config's
            // apply-commit time in seconds, e.g. a configured 15 becomes a 15-second wait.
            TuningStageSet.DefaultWaitTime = TimeSpan.FromSeconds(m_Config.DefaultApplyCommitTime);
        }

        protected AutoTuneEngine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Repeats the wait-time setup so a deserialized engine leaves
            // TuningStageSet.DefaultWaitTime in the same state as a directly built one. m_Config
            // must already have been restored by the base constructor for this line to read it.
            TuningStageSet.DefaultWaitTime = TimeSpan.FromSeconds(m_Config.DefaultApplyCommitTime);
        }

        public override void  GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes only what the base class stores; m_PossibleScripts is left out, matching its
            // NonSerialized mark.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Forces a parameter to a fixed value even when it is read-only. Writability is switched
        /// on just long enough for the value assignment and then set to the requested final state.
        /// When svs is supplied, the parameter must be an IParameterDiscrete or the cast throws
        /// InvalidCastException. A null svs keeps the existing supported values.
        /// </summary>
        private void _OverrideParameter(IParameter p, IComparable value, ReadOnlyCollection<IComparable> svs, bool enable)
        {
            if (svs != null)
            {
                IParameterDiscrete pd = (IParameterDiscrete)p;
                pd.SupportedValues = svs;
            }

            // Without this, the Value write below could be refused for a parameter that is
            // currently locked.
            p.IsValueWritable = true;
            ((IParameterInput)p).Value = value;
            // With enable false the parameter stays locked, which also makes the later
            // IsValueWritable checks in ConfigureAutoTuneInput skip the profile value for it.
            p.IsValueWritable = enable;
        }

        /// <summary>
        /// Prepares the user-facing auto-tune parameters. The base class configures them first;
        /// then each parameter follows the same pattern: override it with _OverrideParameter, then
        /// propose the profile value only if the parameter is still writable and differs from its
        /// current value. A null configure_this leaves everything untouched. A null input skips all
        /// profile copying, but the fixed values are still applied.
        /// </summary>
        public override void ConfigureAutoTuneInput(IAutoTune configure_this, AutoTuneProfile input)
        {
            // Taken with a wait of int.MaxValue milliseconds, so the caller blocks until every
            // other reader and writer of m_PossibleScripts is done.
            m_Lock.AcquireWriterLock(int.MaxValue);
            base.ConfigureAutoTuneInput(configure_this, input);

            try
            {

                if (configure_this != null)
                {
                    if (configure_this.AllowReboots != null)
                    {
                        // Reboots are pinned to allowed and locked. When configure_this reaches
                        // the script builders through GetAvailableTuningTimes below, AllowReboots
                        // therefore reads true in the Medium, Long and VeryLong CPU stages.
                        configure_this.AllowReboots.Value = true;
                        configure_this.AllowReboots.IsValueWritable = false;
                    }

                    if (configure_this.Acoustics != null)
                    {
                        if (configure_this.Acoustics.AcousticLimit != null)
                        {
                            List<IComparable> svs = new List<IComparable>();
                            // A one-element list leaves Quiet as the only value the parameter
                            // offers.
                            svs.Add(AcousticLimits.Quiet);

                            _OverrideParameter(configure_this.Acoustics.AcousticLimit,
                                AcousticLimits.Quiet,
                                svs.AsReadOnly(),
                                false);


                            // The override above passes enable false, so IsValueWritable is false
                            // here and this profile copy does not run while that flag stays false.
                            if (input != null && configure_this.Acoustics.AcousticLimit.IsValueWritable &&
                                    input.AcousticLimit != null)
                            {
                                if (configure_this.Acoustics.AcousticLimit.Value.CompareTo(input.AcousticLimit.Value) != 0)
                                {
                                    // Sets ProposedValue rather than Value, from the profile's raw
                                    // _Value. An equal value is not proposed at all, so it leaves
                                    // any earlier proposal in place.
                                    configure_this.Acoustics.AcousticLimit.ProposedValue = input.AcousticLimit._Value;
                                }    
                            }
                        }

                        if (configure_this.Acoustics.CaseFans != null &&
                                configure_this.Acoustics.CaseFans.NumCaseFans != null)
                        {
                            // Pins the case fan count to 2 and locks it, without touching its
                            // supported values.
                            _OverrideParameter(configure_this.Acoustics.CaseFans.NumCaseFans, 2, null, false);

                            if (input != null && configure_this.Acoustics.CaseFans.NumCaseFans.IsValueWritable &&
                                    input.NumCaseFans != null)
                            {
                                if (configure_this.Acoustics.CaseFans.NumCaseFans.Value.CompareTo(input.NumCaseFans.Value) != 0)
                                {
                                    configure_this.Acoustics.CaseFans.NumCaseFans.ProposedValue = input.NumCaseFans._Value;
                                }
                            }
                        }

                        // Every coolable component gets the same two choices. The CPU defaults to
                        // HeatsinkOnly and every other component to HeatsinkWithFan, and all of
                        // them are locked.
                        foreach (CoolableComponents cc in configure_this.Acoustics.ComponentCooling.CoolingOptions.Keys)
                        {
                            List<IComparable> svs = new List<IComparable>();
                            svs.Add(CoolingTypes.HeatsinkWithFan);
                            svs.Add(CoolingTypes.HeatsinkOnly);
                            if (configure_this.Acoustics.ComponentCooling.CoolingOptions[cc] != null)
                            {
                                _OverrideParameter(configure_this.Acoustics.ComponentCooling.CoolingOptions[cc],
                                    cc == CoolableComponents.CPU ? CoolingTypes.HeatsinkOnly : CoolingTypes.HeatsinkWithFan,
                                    svs.AsReadOnly(),
                                    false);


                                // input.CoolingOptions is indexed with the same key as the
                                // configured options, so the profile lookup follows the configured
                                // component list.
                                if (input != null && configure_this.Acoustics.ComponentCooling.CoolingOptions[cc].IsValueWritable &&
                                        input.CoolingOptions[cc] != null)
                                {
                                    if (configure_this.Acoustics.ComponentCooling.CoolingOptions[cc].Value.CompareTo(input.CoolingOptions[cc].Value) != 0)
                                    {
                                        configure_this.Acoustics.ComponentCooling.CoolingOptions[cc].ProposedValue = input.CoolingOptions[cc]._Value;
                                    }
                                }
        
                            }
                        }

                        if (configure_this.Acoustics.PreviewNoise != null)
                        {
                            // Noise preview is forced off and locked.
                            _OverrideParameter(configure_this.Acoustics.PreviewNoise,
                                false,
                                null,
                                false);

                            if (input != null && configure_this.Acoustics.PreviewNoise.IsValueWritable &&
                                    input.PreviewNoise != null)
                            {
                                if (configure_this.Acoustics.PreviewNoise.Value.CompareTo(input.PreviewNoise.Value) != 0)
                                {
                                    configure_this.Acoustics.PreviewNoise.ProposedValue = input.PreviewNoise._Value;
                                }
                            }
                        }
                    }

                    if (configure_this.TuningTarget != null)
                    {
                        if (configure_this.TuningTarget.ApplicationTarget != null)
                        {
                            List<IComparable> svs = new List<IComparable>();
                            svs.Add(ApplicationTargets.Gaming);
                            // Left writable, with Gaming as its only supported value, so the
                            // profile copy below does run. Unlike the tuning-time case, no check
                            // here limits the proposed value to the supported list.
                            _OverrideParameter(configure_this.TuningTarget.ApplicationTarget,
                                ApplicationTargets.Gaming,
                                svs.AsReadOnly(),
                                true);

                            if (input != null && configure_this.TuningTarget.ApplicationTarget.IsValueWritable &&
                                    input.ApplicationTarget != null)
                            {
                                if (configure_this.TuningTarget.ApplicationTarget.Value.CompareTo(input.ApplicationTarget.Value) != 0)
                                {
                                    configure_this.TuningTarget.ApplicationTarget.ProposedValue = input.ApplicationTarget._Value;
                                }
                            }
                        }

                        if (configure_this.TuningTarget.OptimizeCPU != null)
                        {
                            // CPU optimization is forced on and locked. This makes the OptimizeCPU
                            // branches of both script builders run for this input.
                            _OverrideParameter(configure_this.TuningTarget.OptimizeCPU,
                                true,
                                null,
                                false);

                            if (input != null && configure_this.TuningTarget.OptimizeCPU.IsValueWritable &&
                                    input.OptimizeCPU != null)
                            {
                                // The value is read into a bool, so CompareTo uses bool ordering
                                // against the profile's value.
                                bool new_value = configure_this.TuningTarget.OptimizeCPU.Value;
                                if (new_value.CompareTo(input.OptimizeCPU.Value) != 0)
                                {
                                    configure_this.TuningTarget.OptimizeCPU.ProposedValue = input.OptimizeCPU._Value;
                                }
                            }
                        }

                        if (configure_this.TuningTarget.OptimizeMemory != null)
                        {
                            // Memory optimization is forced off and locked.
                            _OverrideParameter(configure_this.TuningTarget.OptimizeMemory,
                                false,
                                null,
                                false);

                            if (input != null && configure_this.TuningTarget.OptimizeMemory.IsValueWritable &&
                                    input.OptimizeMemory != null)
                            {
                                bool new_value = configure_this.TuningTarget.OptimizeMemory.Value;
                                if (new_value.CompareTo(input.OptimizeMemory.Value) != 0)
                                {
                                    configure_this.TuningTarget.OptimizeMemory.ProposedValue = input.OptimizeMemory._Value;
                                }
                            }
                        }

                        if (configure_this.TuningTarget.OptimizePCIE != null)
                        {
                            // PCIe optimization defaults to off but stays writable, so a profile
                            // with OptimizePCIE set can propose turning it on.
                            _OverrideParameter(configure_this.TuningTarget.OptimizePCIE,
                                false,
                                null,
                                true);

                            if (input != null && configure_this.TuningTarget.OptimizePCIE.IsValueWritable &&
                                    input.OptimizePCIE != null)
                            {
                                if (configure_this.TuningTarget.OptimizePCIE.Value.CompareTo(input.OptimizePCIE.Value) != 0)
                                {
                                    configure_this.TuningTarget.OptimizePCIE.ProposedValue = input.OptimizePCIE._Value;
                                }
                            }
                        }
                    }

                    // SpecLimit gets no override; it takes the profile value whenever the
                    // parameter is writable. The builders read SpecLimit.Value, not the proposed
                    // value.
                    if (configure_this.VoltageLimits != null && input != null && configure_this.VoltageLimits.SpecLimit.IsValueWritable &&
                                    input.SpecLimit != null)
                    {
                        if (configure_this.VoltageLimits.SpecLimit.Value.CompareTo(input.SpecLimit.Value) != 0)
                        {
                            configure_this.VoltageLimits.SpecLimit.ProposedValue = input.SpecLimit._Value;
                        }
                    }

                    // Building the tuning times here also rebuilds every cached script, using
                    // configure_this as it stands after the overrides above.
                    if (configure_this.TuningTime != null && configure_this.TuningTime.TuningTime != null)
                    {
                        // When this returns, the list holds at least one time. The cache was just
                        // cleared, so the first script length always adds its estimate, and index
                        // 0 below therefore exists.
                        ReadOnlyCollection<TimeSpan> available_times = GetAvailableTuningTimes(configure_this);

                        List<IComparable> ic_available_times = new List<IComparable>();
                        foreach (TimeSpan t in available_times)
                        {
                            ic_available_times.Add(t);
                        }

                        // Defaults to the first listed time and keeps the parameter writable, so
                        // the user can choose among the estimates.
                        _OverrideParameter(configure_this.TuningTime.TuningTime,
                            ic_available_times[0],
                            ic_available_times.AsReadOnly(),
                            true);


                        if (input != null && configure_this.TuningTime.TuningTime.IsValueWritable &&
                                input.TuningTime != null)
                        {
                            // Unlike the other parameters, the profile time must also be one of
                            // the current estimates. Generate only finds a script whose time is an
                            // exact dictionary key, so a time saved under a different
                            // configuration would otherwise select nothing.
                            if (configure_this.TuningTime.TuningTime.Value.CompareTo(input.TuningTime.Value) != 0 &&
                                        ic_available_times.Contains(input.TuningTime._Value))
                            {
                                configure_this.TuningTime.TuningTime.ProposedValue = input.TuningTime._Value;
                            }
                        }
                    }
                }
    
            }
            finally
            {
                // Releases the writer lock taken at the top of the method.
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Returns the relative change from the supported value at i1 to the one at i2, after
        /// converting both to double. For values 20 and 21 the result is 21/20 - 1 = 0.05; going
        /// back from 21 to 20 gives about -0.0476.
        /// </summary>
        protected double _GetPercentageChange(IInitializedDiscreteSetting setting, int i1, int i2)
        {
            ReadOnlyCollection<IComparable> svs = setting.SupportedValues;
            double o1 = (double)TypeHelperFunctions.ConvertNumericIComparable(typeof(double), svs[i1]);
            double o2 = (double)TypeHelperFunctions.ConvertNumericIComparable(typeof(double), svs[i2]);

            double result = (o2 / o1) - 1.0;

            return result;
        }

        /// <summary>
        /// Turns a target percentage change into a signed index step measured from the system
        /// default. GetClosestIndexPercentageChange finds the index nearest that change. With the
        /// default at index 5 and the helper returning 7, the step is 2. A nonzero percentage never
        /// yields a zero step: if the helper returns the default's own index for +0.01, the step
        /// becomes 1. A zero percentage returns whatever difference the helper gives.
        /// </summary>
        protected int _GetMaxStepSize(IInitializedDiscreteSetting setting, double percentage_change)
        {
            ReadOnlyCollection<IComparable> svs = setting.SupportedValues;
            // IndexOf returns -1 when the default is not among the supported values. That -1 is
            // passed to the helper and used in the subtraction as is.
            int dv_i = svs.IndexOf(setting.SystemDefaultValue);
            int max_i = TypeHelperFunctions.GetClosestIndexPercentageChange(setting.SupportedValues, dv_i, percentage_change);

            int max_step_size = max_i - dv_i;

            if (max_step_size == 0)
            {
                if (percentage_change > 0.0)
                {
                    max_step_size = 1;
                }
                else if (percentage_change < 0.0)
                {
                    max_step_size = -1;
                }
            }

            return max_step_size;
        }

        /// <summary>
        /// Builds the CPU part of the Medium, Long and VeryLong FSB scripts: an optional one-index
        /// multiplier move with a compensating HCF set, followed by an HCF step-tuning stage. Every
        /// stress test is a clone of stress_test with its estimated time scaled by
        /// test_time_multiplier; a 120-second test with multiplier 3 runs for 360 seconds. The
        /// margins and cpu_time reach only the final step stage.
        /// </summary>
        protected List<IAutoTuneStage> _AddCpuStageMedium(bool increase_cpumul, NormativeTaskTimes ntt,
                                                IInitializedDiscreteSetting cpumul_setting,
                                                IInitializedDiscreteSetting hcf_setting,
                                                int? stress_test_margin_by_index,
                                                float? stress_test_margin_by_percentage,
                                                IAutoTuneStageTest stress_test,
                                                TimeSpan cpu_time,
                                                float test_time_multiplier)
        {
            List<IAutoTuneStage> script = new List<IAutoTuneStage>();

            // The multiplier move needs a writable setting with at least two values. Otherwise
            // only the HCF step stage below can be added.
            if (cpumul_setting != null && cpumul_setting.IsValueWritable && cpumul_setting.SupportedValues.Count > 1)
            {
                ReadOnlyCollection<IComparable> cpumultiplier_svs = cpumul_setting.SupportedValues;
    
                // The move is measured from the system default's index, while the Medium caller
                // decides the direction from the current Value.
                int cpumultiplier_currentvalue = cpumultiplier_svs.IndexOf(cpumul_setting.SystemDefaultValue);
                int cpumultiplier_i_change = 0;

                // An increase happens only below the top index and a decrease only above index 0.
                // At either end the change stays 0, and neither the multiplier set nor the
                // compensating HCF set is added.
                if (increase_cpumul)
                {
                    if (cpumultiplier_currentvalue < (cpumultiplier_svs.Count - 1))
                    {
                        cpumultiplier_i_change = 1;
                    }
                }
                else
                {
                    if (cpumultiplier_currentvalue > 0)
                    {
                        cpumultiplier_i_change = -1;
                    }
                }

                if (cpumultiplier_i_change != 0)
                {
                    int new_cpumultiplier_value = cpumultiplier_currentvalue + cpumultiplier_i_change;

                    // For multipliers 20 and 21 this is +0.05, and the HCF index below is chosen
                    // for the opposite change, -0.05.
                    double percentage_change = _GetPercentageChange(cpumul_setting, cpumultiplier_currentvalue, new_cpumultiplier_value);

                    // Built here but appended only after the HCF set, so in the script the HCF
                    // stage comes before the multiplier stage.
                    TuningStageSet determine_boundaries =
                            new TuningStageSet(true, false, ntt,
                                ItemId.CpuMultiplierSetting, m_TuningFunctions,
                                SetOperations.Absolute,
                                new_cpumultiplier_value, 0, null,
                                stress_test.Clone(TimeSpan.FromSeconds(stress_test.EstimatedTotalTime.Value.TotalSeconds * test_time_multiplier)),
                                true);


                    if (hcf_setting != null)
                    {
                        // The HCF move starts from the index of the current value, not from the
                        // system default as the multiplier move does.
                        int hcf_new_i = hcf_setting.SupportedValues.IndexOf(hcf_setting.Value);
    
                        // Holds the supported-value index nearest to the opposite percentage
                        // change, and is passed as the absolute index of the set stage.
                        int hcf_new_value = TypeHelperFunctions.GetClosestIndexPercentageChange(
                                    hcf_setting.SupportedValues,
                                    hcf_new_i,
                                    percentage_change * (-1));

                        script.Add(new TuningStageSet(true, false, ntt,
                            ItemId.HCFSetting, m_TuningFunctions,
                            SetOperations.Absolute,
                            hcf_new_value, 0, null,
                            stress_test.Clone(TimeSpan.FromSeconds(stress_test.EstimatedTotalTime.Value.TotalSeconds * test_time_multiplier)),
                            true));
                    }

                    script.Add(determine_boundaries);
                }
            }

            // The step stage is added whenever an HCF setting exists, even if the multiplier part
            // above added nothing.
            if (hcf_setting != null)
            {
                // step1 and step2 are index steps for the config's apply-supported and
                // apply-unsupported increase percentages. Each is at least one index when its
                // percentage is nonzero.
                int step1 = _GetMaxStepSize(hcf_setting, m_Config.HcfIncreasePercentageApplySupported);
                int step2 = _GetMaxStepSize(hcf_setting, m_Config.HcfIncreasePercentageApplyUnsupported);


                script.Add(new TuningStageStep(false, ntt,
                        ItemId.HCFSetting, m_TuningFunctions,
                        step1, step2,
                        m_Config.HcfNumValuesRequireReboot,
                        stress_test_margin_by_index,
                        stress_test_margin_by_percentage,
                        stress_test.Clone(TimeSpan.FromSeconds(stress_test.EstimatedTotalTime.Value.TotalSeconds * test_time_multiplier)),
                        cpu_time,
                        true));

            }

            return script;
        }

        /// <summary>
        /// Wraps one restore-system-defaults stage in a read-only list; the builders copy that
        /// stage into their own scripts.
        /// </summary>
        protected IList<IAutoTuneStage> _ResetToDefaultsStage(NormativeTaskTimes ntt, ITuningFunctions tuning_functions)
        {

            List<IAutoTuneStage> result = new List<IAutoTuneStage>();

            result.Add(new TuningStageRestoreSystemDefaults(false,
                ntt, 
                tuning_functions));

            return result.AsReadOnly();
        }

        /// <summary>
        /// Builds the script for the platforms that _BuildScript routes here. In order, it adds: an
        /// optional restore to defaults; voltage caps at the configured maxima; multiplier and HCF
        /// stages when OptimizeCPU is set; a PCIe step stage when OptimizePCIE is set; voltage step
        /// stages for Long and VeryLong under a spec limit above None; and an optional final
        /// reboot. With a null m_Config the empty list is returned.
        /// </summary>
        protected virtual IList<IAutoTuneStage> _BuildScript_FSB(IAutoTune input, _ScriptLength script_length)
        {
            List<IAutoTuneStage> script = new List<IAutoTuneStage>();

            if (m_Config != null)
            {
                // One NormativeTaskTimes instance is shared by every stage of this script. The
                // reboot time is double the configured value, so a configured 90 becomes 180.
                NormativeTaskTimes ntt = new NormativeTaskTimes();

                ntt.ApplyCommitTime = m_Config.DefaultApplyCommitTime;
                ntt.RebootTime = m_Config.DefaultRebootTime * 2;

                ComputerInfo pc = new ComputerInfo();

                int num_cpus = CpuInfo.GetNumCpus();

                // The three base tests differ only in testing mode and configured duration. None
                // of them is added to the script directly; every stage receives a Clone.
                TuningStageStressTest cpu_test =
                        new TuningStageStressTest(false,
                            ntt,
                            m_TuningFunctions,
                            TimeSpan.FromSeconds(m_Config.DefaultCpuTestTime),
                            TestingModes.Cpu,
                            m_Config.ThrottleCoolDownTime);

                TuningStageStressTest memory_test =
                        new TuningStageStressTest(false,
                            ntt,
                            m_TuningFunctions,
                            TimeSpan.FromSeconds(m_Config.DefaultMemoryTestTime),
                            TestingModes.CpuMemory,
                            m_Config.ThrottleCoolDownTime);

                TuningStageStressTest full_pc_test =
                        new TuningStageStressTest(false,
                            ntt,
                            m_TuningFunctions,
                            TimeSpan.FromSeconds(m_Config.DefaultTestTime),
                            TestingModes.Disk,
                            m_Config.ThrottleCoolDownTime);

                // Pairs clones of the CPU and memory tests. Medium, Long and VeryLong CPU stages
                // use this pair, while Short uses the CPU test alone.
                TuningStageTestCollection test_both = new TuningStageTestCollection(false, ntt);

                test_both.Tests.Add((IAutoTuneStageTest)cpu_test.Clone());
                test_both.Tests.Add((IAutoTuneStageTest)memory_test.Clone());

                //
                // reset all settings to default values
                //

                if (m_Config.PerformInitialRestoreToDefaults)
                {
                    // When enabled, the restore stage comes first in the script, ahead of every
                    // set and step stage.
                    foreach (IAutoTuneStage ats in _ResetToDefaultsStage(ntt,
                        m_TuningFunctions))
                    {
                        script.Add(ats);

                    }
                }


                // Holds the original test objects; each is cloned when a voltage step stage is
                // created further down.
                Dictionary<ConfigurableVoltages, IAutoTuneStageTest> voltage_stress_tests =
                        new Dictionary<ConfigurableVoltages, IAutoTuneStageTest>();

                // These map each voltage to the test that exercises it. FSB and Graphics share the
                // full-PC test, and IMCIO and QPI (the processor's QPI/VTT rail, also feeding its
                // memory controller) share the memory test. A ConfigurableVoltages key outside this
                // map would throw in the Long and VeryLong voltage loop below.
                voltage_stress_tests.Add(ConfigurableVoltages.CPU, cpu_test);
                voltage_stress_tests.Add(ConfigurableVoltages.Memory, memory_test);
                voltage_stress_tests.Add(ConfigurableVoltages.FSB, full_pc_test);
                voltage_stress_tests.Add(ConfigurableVoltages.Gfx, full_pc_test);
                voltage_stress_tests.Add(ConfigurableVoltages.IMCIO, memory_test);
                voltage_stress_tests.Add(ConfigurableVoltages.QPI, memory_test);

                // Caps each configurable voltage at the maximum chosen in the input. The item id
                // is a fixed offset added to the ConfigurableVoltages value, and the range check
                // drops any result outside CPUVoltage through IMCIOVoltage.
                foreach (ConfigurableVoltages cv in input.VoltageLimits.ConfigurableVoltageInfo.Keys)
                {
                    ItemId item_id = (ItemId)(34 + (int)cv);

                    if (item_id >= ItemId.CPUVoltage && item_id <= ItemId.IMCIOVoltage)
                    {

                        // The cast expects a float-valued discrete setting. A non-null setting of
                        // another type throws InvalidCastException.
                        IInitializedDiscreteSetting<float> setting = (IInitializedDiscreteSetting<float>)m_TuningFunctions.RetrieveParameter(item_id);

                        if (setting != null && setting.IsValueWritable)
                        {
                            // IndexOf matches by exact equality. A maximum voltage not among the
                            // supported values gives -1, and no set stage is added for that rail.
                            int index = setting.SupportedValues.IndexOf(input.VoltageLimits.ConfigurableVoltageInfo[cv].MaxVoltage.Value);

                            if (index >= 0)
                            {
                                script.Add(new TuningStageSet(true, false, ntt,
                                    item_id, m_TuningFunctions,
                                    SetOperations.Absolute,
                                    index, 0, null,
                                    null,
                                    true));
                            }
                        }
                    }
                }

                // ConfigureAutoTuneInput pins OptimizeCPU to true, so with such an input this
                // branch always runs.
                if (input.TuningTarget.OptimizeCPU != null && input.TuningTarget.OptimizeCPU.Value)
                {
                    IInitializedDiscreteSetting cpumul_setting = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.CpuMultiplierSetting);
                    IInitializedDiscreteSetting hcf_setting = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.HCFSetting);

                    // Only the Medium case computes a direction. Long and VeryLong pass
                    // AllowReboots directly, so without reboots they lower the multiplier by one
                    // index instead of raising it.
                    bool increase_cpumul = false;

                    switch (script_length)
                    {
                        case _ScriptLength.Short:
                            {
                                // Short makes no multiplier move. It adds only an HCF step stage,
                                // tested with one CPU test clone at its configured length; the
                                // tune time is read as minutes.
                                TimeSpan hcf_time = TimeSpan.FromMinutes(m_Config.HcfTuneTimeShort);

                                if (hcf_setting != null)
                                {
                                    int step_size1 = _GetMaxStepSize(hcf_setting, m_Config.HcfIncreasePercentageApplySupported);
                                    int step_size2 = _GetMaxStepSize(hcf_setting, m_Config.HcfIncreasePercentageApplyUnsupported);

                                    script.Add(new TuningStageStep(false, ntt,
                                           ItemId.HCFSetting, m_TuningFunctions,
                                           step_size1, step_size2,
                                           m_Config.HcfNumValuesRequireReboot,
                                           null,
                                           m_Config.HcfTuneMarginShort,
                                           (IAutoTuneStageTest)cpu_test.Clone(), hcf_time,
                                           true));
                                }
                            }
                            break;
                        case _ScriptLength.Medium:
                            {
                                TimeSpan hcf_time = TimeSpan.FromMinutes(m_Config.HcfTuneTimeMedium);
                                ReadOnlyCollection<IComparable> cpusetting_svs = cpumul_setting != null ? cpumul_setting.SupportedValues : null;

                                // The multiplier is raised only if its current value is below the
                                // top index and reboots are allowed. Otherwise increase_cpumul
                                // stays false, and _AddCpuStageMedium tries to lower it one index
                                // from the system default.
                                if (cpumul_setting != null)
                                {
                                    int cpumultiplier_current_index = cpusetting_svs.IndexOf(cpumul_setting.Value);
                                    increase_cpumul = ((cpumultiplier_current_index < (cpusetting_svs.Count - 1)) &&
                                                        input.AllowReboots.Value);
                                }

                                // A test-time multiplier of 1 keeps the paired tests at their
                                // configured length; Long uses 3 and VeryLong uses 8.
                                script.AddRange(_AddCpuStageMedium(
                                                    increase_cpumul,
                                                    ntt,
                                                    cpumul_setting,
                                                    hcf_setting,
                                                    null,
                                                    m_Config.HcfTuneMarginMedium,
                                                    test_both, hcf_time, 1));

                            }
                            break;
                        case _ScriptLength.Long:
                            {
                                TimeSpan hcf_time = TimeSpan.FromMinutes(m_Config.HcfTuneTimeLong);

                                script.AddRange(_AddCpuStageMedium(
                                                    input.AllowReboots.Value,
                                                    ntt,
                                                    cpumul_setting,
                                                    hcf_setting,
                                                    null,
                                                    m_Config.HcfTuneMarginLong,
                                                    test_both, hcf_time, 3));


                            }
                            break;
                        case _ScriptLength.VeryLong:
                            {
                                // VeryLong passes int.MaxValue minutes, far above any configured
                                // tune time and still within TimeSpan's range.
                                TimeSpan hcf_time = TimeSpan.FromMinutes(int.MaxValue);

                                script.AddRange(_AddCpuStageMedium(
                                                    input.AllowReboots.Value,
                                                    ntt,
                                                    cpumul_setting,
                                                    hcf_setting,
                                                    null,
                                                    m_Config.HcfTuneMarginVeryLong,
                                                    test_both, hcf_time, 8));


                            }
                            break;

                        default:
                            {
                                // Reached only by a cast value outside the four declared lengths,
                                // which ends the build with this exception.
                                throw new Exception("Unhandled script length: " + script_length.ToString());
                            }
                    }

                }


                if (input.TuningTarget.OptimizePCIE != null && input.TuningTarget.OptimizePCIE.Value)
                {
                    // Short and Medium cap PCIe tuning at 5 and 10 minutes. Long and VeryLong use
                    // new TimeSpan(long.MaxValue), which equals TimeSpan.MaxValue.
                    TimeSpan pcie_stress_test_time;

                    switch (script_length)
                    {
                        case _ScriptLength.Short:
                            {
                                pcie_stress_test_time = TimeSpan.FromMinutes(5);
                            }
                            break;
                        case _ScriptLength.Medium:
                            {
                                pcie_stress_test_time = TimeSpan.FromMinutes(10);
                            }
                            break;
                        case _ScriptLength.Long:
                        case _ScriptLength.VeryLong:
                            {
                                pcie_stress_test_time = new TimeSpan(long.MaxValue);
                            }
                            break;
                        default: throw new Exception("Unhandled script length: " + script_length.ToString());
                    }

                        
                    // Both step sizes come from the PCIe increase percentages, converted to index
                    // steps from the PCIe system default by _GetMaxStepSize.
                    int stepsize1 = _GetMaxStepSize((IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.PCIe),
                                                            m_Config.PCIeIncreasePercentageApplySupported);
                    int stepsize2 = _GetMaxStepSize((IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.PCIe),
                                                            m_Config.PCIeIncreasePercentageApplyUnsupported);

                    // The margin is given as a percentage, through PcieStressTestMargin, and the
                    // test is a full-PC clone at its configured length.
                    script.Add(new TuningStageStep(false, ntt,
                           ItemId.PCIe, m_TuningFunctions,
                           stepsize1, 
                           stepsize2,
                           m_Config.HcfNumValuesRequireReboot,
                           null,
                           m_Config.PcieStressTestMargin,
                           (IAutoTuneStageTest)full_pc_test.Clone(),
                           pcie_stress_test_time,
                           true));
                }

                
                // Voltage step stages are added only for Long and VeryLong, and only when the
                // input's spec limit is above None.
                if (script_length >= _ScriptLength.Long && input.VoltageLimits.SpecLimit.Value > SpecLimits.None)
                {
                    foreach (ConfigurableVoltages cv in input.VoltageLimits.ConfigurableVoltageInfo.Keys)
                    {
                        // Uses the same item id offset and range check as the voltage cap loop
                        // above.
                        ItemId item_id = (ItemId)(34 + (int)cv);

                        if (item_id >= ItemId.CPUVoltage && item_id <= ItemId.IMCIOVoltage)
                        {

                            IInitializedDiscreteSetting<float> setting = (IInitializedDiscreteSetting<float>)m_TuningFunctions.RetrieveParameter(item_id);

                            if (setting != null)
                            {

                                // Each rail steps by -1 index steps between its configured maximum
                                // and its normal voltage, tested with a clone of its mapped test.
                                // For Long and VeryLong the time argument is 30 minutes.
                                script.Add(new TuningStageStep(false, ntt,
                                    item_id, m_TuningFunctions,
                                    -1, -1, 0,
                                    input.VoltageLimits.ConfigurableVoltageInfo[cv].MaxVoltage.Value,
                                    input.VoltageLimits.NormalVoltages[cv].Value,
                                    null,
                                    null,
                                    (IAutoTuneStageTest)voltage_stress_tests[cv].Clone(),
                                    script_length == _ScriptLength.Medium ? TimeSpan.FromMinutes(10.0) : TimeSpan.FromMinutes(30.0)));

                            }
                        }
                    }
                }

                if (m_Config.PerformSystemRebootOnATCompletion)
                {
                    // When enabled, the reboot is the last stage in the script.
                    script.Add(new TuningStageReboot(false, ntt));
                }
            
            }

            return script;
        }

        /// <summary>
        /// Builds the script for the platform that _BuildScript routes here. After the optional
        /// restore and the voltage caps, it may: lower the QPI and uncore multipliers to their
        /// minimum; enable turbo power usage and raise TDC and TDP; either lower the turbo ratio by
        /// a fixed step or step-tune it; enable and step-tune HCF; step-tune PCIe; and finally
        /// reboot. Each part is gated by config flags and by whether the setting exists and can be
        /// written.
        /// </summary>
        protected virtual IList<IAutoTuneStage> _BuildScript_Bloomfield(IAutoTune input, _ScriptLength script_length)
        {
            List<IAutoTuneStage> script = new List<IAutoTuneStage>();

            if (m_Config != null)
            {
                NormativeTaskTimes ntt = new NormativeTaskTimes();

                ComputerInfo pc = new ComputerInfo();

                ntt.ApplyCommitTime = m_Config.DefaultApplyCommitTime;
                // As in _BuildScript_FSB, every stage shares this instance, and the reboot time is
                // double the configured value.
                ntt.RebootTime = m_Config.DefaultRebootTime * 2;

                TuningStageStressTest cpu_test =
                        new TuningStageStressTest(false,
                            ntt,
                            m_TuningFunctions,
                            TimeSpan.FromSeconds(m_Config.DefaultCpuTestTime),
                            TestingModes.Cpu,
                            m_Config.ThrottleCoolDownTime);

                TuningStageStressTest full_pc_test =
                        new TuningStageStressTest(false,
                            ntt,
                            m_TuningFunctions,
                            TimeSpan.FromSeconds(m_Config.DefaultTestTime),
                            TestingModes.Disk,
                            m_Config.ThrottleCoolDownTime);

                TuningStageStressTest memory_test =
                        new TuningStageStressTest(false,
                            ntt,
                            m_TuningFunctions,
                            TimeSpan.FromSeconds(m_Config.DefaultMemoryTestTime),
                            TestingModes.CpuMemory,
                            m_Config.ThrottleCoolDownTime);

                // Pairs clones of the CPU and memory tests for the HCF step. The turbo step uses
                // cpu_test alone.
                TuningStageTestCollection test_both = new TuningStageTestCollection(false, ntt);

                test_both.Tests.Add((IAutoTuneStageTest)cpu_test.Clone());
                test_both.Tests.Add((IAutoTuneStageTest)memory_test.Clone());

                if (m_Config.PerformInitialRestoreToDefaults)
                {
                    foreach (IAutoTuneStage ats in _ResetToDefaultsStage(
                        ntt,
                        m_TuningFunctions))
                    {
                        script.Add(ats);

                    }
                }

                foreach (ConfigurableVoltages cv in input.VoltageLimits.ConfigurableVoltageInfo.Keys)
                {
                    ItemId item_id = (ItemId)(34 + (int)cv);

                    if (item_id >= ItemId.CPUVoltage && item_id <= ItemId.IMCIOVoltage)
                    {

                        IInitializedDiscreteSetting<float> setting = (IInitializedDiscreteSetting<float>)m_TuningFunctions.RetrieveParameter(item_id);

                        if (setting != null && setting.IsValueWritable)
                        {
                            int index = setting.SupportedValues.IndexOf(input.VoltageLimits.ConfigurableVoltageInfo[cv].MaxVoltage.Value);

                            if (index >= 0)
                            {
                                // Same cap as in _BuildScript_FSB, except that the second index
                                // argument is null rather than 0.
                                script.Add(new TuningStageSet(true, false, ntt,
                                    item_id, m_TuningFunctions,
                                    SetOperations.Absolute,
                                    index, null, null,
                                    null,
                                    true));
                            }
                        }
                    }
                }

                IInitializedDiscreteSetting qpi_setting = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.QPIMultiplierSetting);

                if (qpi_setting != null &&
                    m_Config.QpiMultiplierLowering)
                {
                    // Sets the QPI multiplier with SetOperations.Min and no index. It is added
                    // only when the setting exists and QpiMultiplierLowering is on.
                    script.Add(new TuningStageSet(true, false, ntt,
                        ItemId.QPIMultiplierSetting, m_TuningFunctions,
                        SetOperations.Min,
                        null, null, null,
                        null,
                        true
                       ));
                }

                IInitializedDiscreteSetting uncore_mult =
                                (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.UncoreMultiplier);

                if (uncore_mult != null &&
                    m_Config.UncoreMultiplierLowering)
                {
                    // Same minimum set for the uncore multiplier, gated by
                    // UncoreMultiplierLowering.
                    script.Add(new TuningStageSet(true, false, ntt,
                        ItemId.UncoreMultiplier, m_TuningFunctions,
                        SetOperations.Min,
                        null, null, null,
                        null,
                        true
                       ));
                }

                IInitializedDiscreteSetting<bool> tmr_setting =
                                (IInitializedDiscreteSetting<bool>)m_TuningFunctions.RetrieveParameter(ItemId.TransmetaPowerUsage);
                IInitializedDiscreteSetting<float> turbo_setting =
                                (IInitializedDiscreteSetting<float>)m_TuningFunctions.RetrieveParameter(ItemId.TurboPerfMode);

                // All turbo work, including the TDC and TDP raises, is skipped unless this whole
                // condition holds. The HCF and PCIe parts below do not depend on it.
                if (input.TuningTarget.OptimizeCPU != null && input.TuningTarget.OptimizeCPU.Value &&
                    m_Config.EnableTMRAutoTuning &&
                    tmr_setting != null &&
                    tmr_setting.IsValueWritable &&
                    tmr_setting.CommitSupported)
                {
                    // Enabling turbo power usage is one set stage to the index of true.
                    // _CreateSetStep adds nothing if true is not a supported value.
                    script.AddRange(_CreateSetStep<bool>(ntt, ItemId.TransmetaPowerUsage, true));
                    // The increase is scaled by the chosen spec limit, so BeyondSpec halves it and
                    // None leaves the default unchanged. This happens only after turbo power usage
                    // has been enabled.
                    script.AddRange(_CreateSetFromPercentageIncrease(ntt, ItemId.Tdc, m_Config.TdcTuneMaxIncrease, input.VoltageLimits.SpecLimit.Value));
                    script.AddRange(_CreateSetFromPercentageIncrease(ntt, ItemId.Tdp, m_Config.TdpTuneMaxIncrease, input.VoltageLimits.SpecLimit.Value));

                    // Without a writable, commit-supporting TurboPerfMode, only the enable stage
                    // and the TDC and TDP stages above remain.
                    if (turbo_setting != null &&
                        turbo_setting.IsValueWritable &&
                        turbo_setting.CommitSupported)
                    {
                        // TmrLower takes a fixed path: it lowers the core ratio and the turbo
                        // ratio by TmrMaxStepSize indices from their defaults, with no stress
                        // test, and then derives the dependent ratios from TurboPerfMode.
                        // Otherwise the turbo ratio is step-tuned under a stress test.
                        if (m_Config.TmrLower)
                        {
                            IInitializedSetting core_i7_limit_setting = m_TuningFunctions.RetrieveParameter(ItemId.CoreRatioLimit);
                            IInitializedSetting llc_ratio_setting = m_TuningFunctions.RetrieveParameter(ItemId.LlcRatioLimit);
                            IInitializedSetting turbo_memory_ratio_setting = m_TuningFunctions.RetrieveParameter(ItemId.TurboMemoryRatio);
                            IInitializedDiscreteSetting trl = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.TurboPerfMode);
                            IInitializedDiscreteSetting core_default_setting = null;
                            ItemId? core_default_item_id = null;

                            // PerfCoreRatioLimit is preferred and CpuMultiplierSetting is the
                            // fallback. When neither exists, the core set stage is skipped.
                            core_default_setting = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.PerfCoreRatioLimit);
                            if (core_default_setting != null)
                            {
                                core_default_item_id = ItemId.PerfCoreRatioLimit;
                            }
                            else
                            {
                                core_default_setting = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.CpuMultiplierSetting);
                                if (core_default_setting != null)
                                {
                                    core_default_item_id = ItemId.CpuMultiplierSetting;
                                }
                            }

                            // All four turbo-related settings must exist, or none of the lowering
                            // stages is added.
                            if (core_i7_limit_setting != null &&
                                            llc_ratio_setting != null &&
                                            turbo_memory_ratio_setting != null &&
                                            trl != null)
                            {
                                if (core_default_setting != null &&
                                    core_default_item_id != null)
                                {
                                    // Math.Abs makes the configured step always lower the index.
                                    // With the default at index 3 and a step of 5, 3 - 5 = -2 is
                                    // clamped to 0, the first supported value.
                                    int new_core_index = core_default_setting.SupportedValues.IndexOf(core_default_setting.SystemDefaultValue) - Math.Abs(m_Config.TmrMaxStepSize);
                                    if (new_core_index < 0)
                                    {
                                        new_core_index = 0;
                                    }

                                    script.Add(new TuningStageSet(true, false, ntt,
                                            core_default_item_id.Value, m_TuningFunctions,
                                            SetOperations.Absolute,
                                            new_core_index, 0, null,
                                            null, false));
                                }

                                int new_trl_index = trl.SupportedValues.IndexOf(trl.SystemDefaultValue) - Math.Abs(m_Config.TmrMaxStepSize);
                                if (new_trl_index < 0)
                                {
                                    new_trl_index = 0;
                                }

                                // Added before the three derived sets, because they all name
                                // TurboPerfMode as their source through SetOperations.FromItemID.
                                script.Add(new TuningStageSet(true, false, ntt,
                                        ItemId.TurboPerfMode, m_TuningFunctions,
                                        SetOperations.Absolute,
                                        new_trl_index, 0, null,
                                        null, false));

                                script.Add(new TuningStageSet(true, false, ntt,
                                        ItemId.TurboMemoryRatio, m_TuningFunctions,
                                        SetOperations.FromItemID, (int)ItemId.TurboPerfMode, null, null,
                                        null, true, false, null, null));
                                script.Add(new TuningStageSet(true, false, ntt,
                                        ItemId.LlcRatioLimit, m_TuningFunctions,
                                        SetOperations.FromItemID, (int)ItemId.TurboPerfMode, null, null,
                                        null, true, false, null, null));

                                // Tmr1CoreBump selects SetOperations.FromItemIDPlus1Index instead
                                // of FromItemID for the core ratio limit only. The memory and LLC
                                // ratios always use FromItemID.
                                if (m_Config.Tmr1CoreBump)
                                {
                                    script.Add(new TuningStageSet(true, false, ntt,
                                        ItemId.CoreRatioLimit, m_TuningFunctions,
                                        SetOperations.FromItemIDPlus1Index, (int)ItemId.TurboPerfMode, null, null,
                                        null, true, false, null, null));
                                }
                                else
                                {
                                    script.Add(new TuningStageSet(true, false, ntt,
                                        ItemId.CoreRatioLimit, m_TuningFunctions,
                                        SetOperations.FromItemID, (int)ItemId.TurboPerfMode, null, null,
                                        null, true, false, null, null));
                                }
                            }
                        }
                        else
                        {
                            TimeSpan tmr_tuning_time;

                            // Turbo tune times are converted from seconds. Each length passes its
                            // own margin and test time from the config, and VeryLong uses
                            // int.MaxValue minutes.
                            switch (script_length)
                            {
                                case _ScriptLength.Short:
                                    {
                                        tmr_tuning_time = TimeSpan.FromSeconds(m_Config.TmrTuneTimeShort);
                                        script.AddRange(_AddBloomfieldTMStep(
                                            ntt,
                                            m_Config.TmrTuneMarginShort,
                                            cpu_test,
                                            tmr_tuning_time,
                                            m_Config.TmrTestTimeShort));
                                    }
                                    break;
                                case _ScriptLength.Medium:
                                    {
                                        tmr_tuning_time = TimeSpan.FromSeconds(m_Config.TmrTuneTimeMedium);
                                        script.AddRange(_AddBloomfieldTMStep(
                                            ntt,
                                            m_Config.TmrTuneMarginMedium,
                                            cpu_test,
                                            tmr_tuning_time,
                                            m_Config.TmrTestTimeMedium));
                                    }
                                    break;
                                case _ScriptLength.Long:
                                    {
                                        tmr_tuning_time = TimeSpan.FromSeconds(m_Config.TmrTuneTimeLong);
                                        script.AddRange(_AddBloomfieldTMStep(
                                            ntt,
                                            m_Config.TmrTuneMarginLong,
                                            cpu_test,
                                            tmr_tuning_time,
                                            m_Config.TmrTestTimeLong));
                                    }
                                    break;
                                case _ScriptLength.VeryLong:
                                    {
                                        tmr_tuning_time = TimeSpan.FromMinutes(int.MaxValue);
                                        script.AddRange(_AddBloomfieldTMStep(
                                            ntt,
                                            m_Config.TmrTuneMarginVeryLong,
                                            cpu_test,
                                            tmr_tuning_time,
                                            m_Config.TmrTestTimeVeryLong));
                                    }
                                    break;

                                default:
                                    {
                                        throw new Exception("Unhandled script length: " + script_length.ToString());
                                    }

                            }



                        }
                    }
                }

                // HCF work depends only on the config switch, not on OptimizeCPU. For every length
                // the enable stage is added before the step stage. A length outside the four cases
                // leaves only the enable stage, since this switch has no default.
                if (m_Config.EnableHCFAutoTuning)
                {
                    IInitializedDiscreteSetting pbf_setting =
                                (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(
                                    ItemId.HardwareControlFeedback);

                    TimeSpan hcf_tuning_time = new TimeSpan();

                    script.AddRange(this._CreateSetStep<bool>(ntt,
                        ItemId.HardwareControlFeedback, true));

                    switch (script_length)
                    {
                        case _ScriptLength.Short:
                            {
                                hcf_tuning_time = TimeSpan.FromSeconds(m_Config.HcfTuneTimeShort);

                                // skipApply is false for every length. The paired CPU and memory
                                // test is cloned with the length's test time in seconds.
                                script.AddRange(_AddBloomfieldHCStep(ntt,
                                    m_Config.HcfTuneMarginShort,
                                    test_both,
                                    hcf_tuning_time,
                                    m_Config.HcfTestTimeShort,
                                    false
                                    ));

                                break;
                            }
                        case _ScriptLength.Medium:
                            {
                                hcf_tuning_time = TimeSpan.FromSeconds(m_Config.HcfTuneTimeMedium);

                                script.AddRange(_AddBloomfieldHCStep(ntt,
                                    m_Config.HcfTuneMarginMedium,
                                    test_both,
                                    hcf_tuning_time,
                                    m_Config.HcfTestTimeMedium,
                                    false
                                    ));

                                break;
                            }
                        case _ScriptLength.Long:
                            {
                                hcf_tuning_time = TimeSpan.FromSeconds(m_Config.HcfTuneTimeLong);

                                script.AddRange(_AddBloomfieldHCStep(ntt,
                                    m_Config.HcfTuneMarginLong,
                                    test_both,
                                    hcf_tuning_time,
                                    m_Config.HcfTestTimeLong,
                                    false
                                    ));

                                break;
                            }
                        case _ScriptLength.VeryLong:
                            {
                                hcf_tuning_time = TimeSpan.FromMinutes(int.MaxValue);

                                script.AddRange(_AddBloomfieldHCStep(ntt,
                                    m_Config.HcfTuneMarginVeryLong,
                                    test_both,
                                    hcf_tuning_time,
                                    m_Config.HcfTestTimeVeryLong,
                                    false
                                    ));

                                break;
                            }
                    }                   

                }

                IInitializedDiscreteSetting<float> pcie_setting =
                                (IInitializedDiscreteSetting<float>)m_TuningFunctions.RetrieveParameter(ItemId.PCIe);

                // Here the PCIe stage also requires the setting to exist, be writable and support
                // commit, besides OptimizePCIE being set.
                if (input.TuningTarget.OptimizePCIE != null && input.TuningTarget.OptimizePCIE.Value &&
                    pcie_setting != null &&
                    pcie_setting.IsValueWritable &&
                    pcie_setting.CommitSupported)
                {
                    TimeSpan pcie_stress_test_time;

                    switch (script_length)
                    {
                        case _ScriptLength.Short:
                            {
                                pcie_stress_test_time = TimeSpan.FromMinutes(5);
                            }
                            break;
                        case _ScriptLength.Medium:
                            {
                                pcie_stress_test_time = TimeSpan.FromMinutes(10);
                            }
                            break;
                        case _ScriptLength.Long:
                        case _ScriptLength.VeryLong:
                            {
                                pcie_stress_test_time = new TimeSpan(long.MaxValue);
                            }
                            break;
                        default: throw new Exception("Unhandled Script Length: " + script_length.ToString());
                    }
                    
                    // Step sizes are computed as in _BuildScript_FSB, from the PCIe increase
                    // percentages.
                    int stepsize1 = _GetMaxStepSize((IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.PCIe),
                            m_Config.PCIeIncreasePercentageApplySupported);
                    int stepsize2 = _GetMaxStepSize((IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.PCIe),
                            m_Config.PCIeIncreasePercentageApplyUnsupported);

                    script.Add(new TuningStageStep(false, ntt,
                        ItemId.PCIe, m_TuningFunctions,
                        stepsize1,
                        stepsize2,
                        m_Config.HcfNumValuesRequireReboot,
                        null,
                        m_Config.PcieStressTestMargin,
                        (IAutoTuneStageTest)full_pc_test.Clone(),
                        pcie_stress_test_time,
                        true));
                }

                if (m_Config.PerformSystemRebootOnATCompletion)
                {
                    // When enabled, the reboot closes the script after every tuning stage.
                    script.Add(new TuningStageReboot(false, ntt));
                }
            }

            return script;
        }

        /// <summary>
        /// This passes SpecLimits.WithinSpec, so the increase applies without halving.
        /// </summary>
        protected virtual IList<IAutoTuneStage> _CreateSetFromPercentageIncrease(NormativeTaskTimes ntt,
                    ItemId id,
                    float percentage)
        {
            return _CreateSetFromPercentageIncrease(ntt, id, percentage, SpecLimits.WithinSpec);
        }


        /// <summary>
        /// This sets the setting to the supported value nearest the system default scaled up by (1
        /// + percentage). A 10 percent increase over 100 targets 110, and BeyondSpec halves it to 5
        /// percent, targeting 105. When the percentage is not positive or the limit is None, the
        /// default index is used. With fewer than two values, index stays at -1.
        /// </summary>
        protected virtual IList<IAutoTuneStage> _CreateSetFromPercentageIncrease(NormativeTaskTimes ntt,
                            ItemId id,
                            float percentage,
                            SpecLimits sel_limit)
        {
            IInitializedDiscreteSetting setting = (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(id);
            List<IAutoTuneStage> script = new List<IAutoTuneStage>();

            // No stage is added unless the setting exists, is writable and supports commit, so the
            // returned list can be empty.
            if (setting != null && setting.IsValueWritable && setting.CommitSupported)
            {
                ReadOnlyCollection<IComparable> svs = setting.SupportedValues;
                float new_value = 0.0f;
                int index = -1;

                if (percentage > 0.0f && sel_limit != SpecLimits.None)
                {
                    if (sel_limit == SpecLimits.BeyondSpec)
                    {
                        percentage = percentage * 0.5f;
                    }
                    // Convert.ToSingle turns the default into a float, so the default must be
                    // numeric. A default of 90 with 0.2 gives 108.
                    new_value = Convert.ToSingle(setting.SystemDefaultValue) * (1.0f + percentage);

                    if (svs.Count > 1)
                    {
                        bool descending = false;

                        if (svs[0].CompareTo(svs[1]) < 0)
                        {
                            descending = true;
                        }

                        for (int i = 0; i < svs.Count; ++i)
                        {
                            if (descending)
                            {
                                // In ascending order the scan moves past every entry at or below
                                // the target and stops on the first one above it, then uses the
                                // entry before it. If every entry is at or below the target, no
                                // break occurs and index stays at the last entry.
                                if (svs[i].CompareTo(new_value) <= 0)
                                {
                                    index = i;
                                    continue;
                                }
                                else if (i != 0)
                                {
                                    index = i - 1;
                                }
                                else
                                {
                                    index = 0;
                                }
                                break;
                            }
                            else
                            {
                                if (svs[i].CompareTo(new_value) >= 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    index = i;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // IndexOf returns -1 here as well when the default is not a supported value.
                    index = svs.IndexOf(setting.SystemDefaultValue);
                }

                script.Add(new TuningStageSet(true, false, ntt,
                                id, m_TuningFunctions,
                                SetOperations.Absolute,
                                index, null, null,
                                null, true));
            }

            return script.AsReadOnly();
        }

        /// <summary>
        /// Adds one absolute set stage to the index of value. Nothing is added when the setting is
        /// missing, locked, lacks commit support or does not list value. T must match the setting's
        /// value type for the cast to succeed; the Bloomfield builder uses bool.
        /// </summary>
        protected virtual IList<IAutoTuneStage> _CreateSetStep<T>(NormativeTaskTimes ntt,
                    ItemId id,
                    T value)
                    where T : IComparable
        {
            IInitializedDiscreteSetting<T> setting = (IInitializedDiscreteSetting<T>)m_TuningFunctions.RetrieveParameter(id);
            List<IAutoTuneStage> script = new List<IAutoTuneStage>();

            if (setting != null && setting.IsValueWritable && setting.CommitSupported)
            {
                ReadOnlyCollection<T> svs = setting.SupportedValues;
                int index = 0;

                if (svs.Contains(value))
                {
                    index = svs.IndexOf(value);
                    script.Add(new TuningStageSet(true, false, ntt,
                                    id, m_TuningFunctions,
                                    SetOperations.Absolute,
                                    index, null, null,
                                    null, true));

                }
            }

            return script;
        }

        /// <summary>
        /// Wraps a single HCF step stage whose step sizes come from the HCF increase percentages.
        /// The margin is given only as a percentage. The test is a clone of stressTest lasting
        /// stressTestTime seconds, so 300 gives five minutes. skipApply is passed through to the
        /// stage.
        /// </summary>
        protected virtual IList<IAutoTuneStage> _AddBloomfieldHCStep(NormativeTaskTimes ntt,
                                            float? stress_test_margin_by_percentage,
                                            IAutoTuneStageTest stressTest,
                                            TimeSpan cpuTime, int stressTestTime,
                                            bool skipApply)
        {
            List<IAutoTuneStage> script = new List<IAutoTuneStage>();

                int step1 = _GetMaxStepSize(
                    (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.HCFSetting),
                    m_Config.HcfIncreasePercentageApplySupported);
                int step2 = _GetMaxStepSize(
                    (IInitializedDiscreteSetting)m_TuningFunctions.RetrieveParameter(ItemId.HCFSetting),
                    m_Config.HcfIncreasePercentageApplyUnsupported);

                script.Add(new TuningStageStep(false, ntt,
                       ItemId.HCFSetting, m_TuningFunctions,
                       step1, 
                       step2,
                       m_Config.HcfNumValuesRequireReboot,
                       null,
                       stress_test_margin_by_percentage,
                       stressTest.Clone(TimeSpan.FromSeconds(stressTestTime)),
                       cpuTime,
                       true, skipApply));


            return script;
        }

        /// <summary>
        /// Step-tunes TurboPerfMode with TmrMaxStepSize and 1 as its two step sizes and an index
        /// margin. It then adds sets that derive the memory ratio, the LLC ratio and the core ratio
        /// limit from TurboPerfMode. Each derived set also receives that setting's system default
        /// value, and a setting that does not exist is left out. The step stage is added first, so
        /// every derived set comes after it.
        /// </summary>
        protected virtual IList<IAutoTuneStage> _AddBloomfieldTMStep(NormativeTaskTimes ntt,
                                                    int stressTestMargin,
                                                    TuningStageStressTest stressTest,
                                                    TimeSpan cpuTime, int stressTestTime)
        {
            IInitializedSetting CoreRatioLimit = m_TuningFunctions.RetrieveParameter(ItemId.CoreRatioLimit);
            IInitializedSetting LlcRatioLimit = m_TuningFunctions.RetrieveParameter(ItemId.LlcRatioLimit);
            IInitializedSetting TurboMemoryRatio = m_TuningFunctions.RetrieveParameter(ItemId.TurboMemoryRatio);
            
            List<IAutoTuneStage> script = new List<IAutoTuneStage>();

            script.Add(new TuningStageStep(false, ntt,
                ItemId.TurboPerfMode, m_TuningFunctions,
                m_Config.TmrMaxStepSize, 1, 0,
                stressTestMargin, null,
                stressTest.Clone(TimeSpan.FromSeconds(stressTestTime)),
                cpuTime, true));

            if (TurboMemoryRatio != null)
            {
                script.Add(new TuningStageSet(true, false, ntt,
                    ItemId.TurboMemoryRatio, m_TuningFunctions,
                    SetOperations.FromItemID, (int)ItemId.TurboPerfMode, null, null,
                    null, true, false, TurboMemoryRatio.SystemDefaultValue, null));
            }
            if (LlcRatioLimit != null)
            {
                script.Add(new TuningStageSet(true, false, ntt,
                    ItemId.LlcRatioLimit, m_TuningFunctions,
                    SetOperations.FromItemID, (int)ItemId.TurboPerfMode, null, null,
                    null, true, false,
                    LlcRatioLimit.SystemDefaultValue, null));
            }

            if (CoreRatioLimit != null)
            {
                if (m_Config.Tmr1CoreBump)
                {
                    script.Add(new TuningStageSet(true, false, ntt,
                    ItemId.CoreRatioLimit, m_TuningFunctions,
                    SetOperations.FromItemIDPlus1Index, (int)ItemId.TurboPerfMode, null, null,
                    null, true, false,
                    CoreRatioLimit.SystemDefaultValue, null));

                }
                else
                {
                    script.Add(new TuningStageSet(true, false, ntt,
                    ItemId.CoreRatioLimit, m_TuningFunctions,
                    SetOperations.FromItemID, (int)ItemId.TurboPerfMode, null, null,
                    null, true, false,
                    CoreRatioLimit.SystemDefaultValue, null));
                }
            }

            return script;
        }

        protected virtual IList<IAutoTuneStage> _BuildScript(IAutoTune input, _ScriptLength script_length)
        {
            IList<IAutoTuneStage> script = null;

            // Bloomfield, Clarksdale and Lynnfield use _BuildScript_FSB, and SandyBridge uses
            // _BuildScript_Bloomfield. Any other platform throws, and the exception propagates out
            // of GetAvailableTuningTimes.
            switch (PlatformDetection.GetPlatformType())
            {
                case PlatformDetection.Platform.IntelCore_Bloomfield:
                    script = _BuildScript_FSB(input, script_length);
                    break;
                case PlatformDetection.Platform.IntelCore_Clarksdale:
                    script = _BuildScript_FSB(input, script_length);
                    break;
                case PlatformDetection.Platform.IntelCore_Lynnfield:
                    script = _BuildScript_FSB(input, script_length);
                    break;
                case PlatformDetection.Platform.IntelCore_SandyBridge:
                    script = _BuildScript_Bloomfield(input, script_length);
                    break;
                default:
                    {
                        throw new Exception("Can not initialize auto-tune on an unknown platform.");
                    }
            }

            return script;
        }

        /// <summary>
        /// Rebuilds the cache for the given input. For each script length in enum order, it builds
        /// a script, estimates its time starting from zero, and keeps it only if that time is new.
        /// If Short and Medium both estimate 40 minutes, the Medium script is dropped and one
        /// 40-minute entry is offered. The resulting times become the supported values of the
        /// input's tuning-time parameter and are returned.
        /// </summary>
        public override ReadOnlyCollection<TimeSpan> GetAvailableTuningTimes(IAutoTune input)
        {
            List<TimeSpan> times = new List<TimeSpan>();

            m_Lock.AcquireWriterLock(int.MaxValue);
            try
            {
                // Cleared first, so a script built for an earlier input can no longer be selected
                // by Generate.
                m_PossibleScripts.Clear();

                // sv records the times in insertion order for the supported values. The returned
                // list is filled from the dictionary keys below.
                List<TimeSpan> sv = new List<TimeSpan>();
                foreach (_ScriptLength sl in Enum.GetValues(typeof(_ScriptLength)))
                {
                    IList<IAutoTuneStage> ss = _BuildScript(input, sl);
                    TimeSpan ts = CalculateEstimatedScriptTuningTime(0, ss);
                    if (!m_PossibleScripts.ContainsKey(ts))
                    {
                        m_PossibleScripts.Add(ts, ss);
                        sv.Add(ts);
                    }
                }


                foreach (TimeSpan ts_key in m_PossibleScripts.Keys)
                {
                    times.Add(ts_key);
                }
                // Written while the lock is still held, so the parameter's choices match the keys
                // Generate can find.
                input.TuningTime.TuningTime.SupportedValues = sv.AsReadOnly();
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }

            return (times.AsReadOnly());
        }

        /// <summary>
        /// Returns the cached script whose estimated time equals the selected tuning time. It
        /// returns null when no such key exists, for example when GetAvailableTuningTimes has not
        /// run since the engine was created or deserialized. The stored list itself is returned.
        /// The reader lock lets several lookups run at once while keeping a rebuild out.
        /// </summary>
        public override IList<IAutoTuneStage> Generate(IAutoTuneInput input)
        {
            m_Lock.AcquireReaderLock(int.MaxValue);
            try
            {
                if (m_PossibleScripts.ContainsKey(input.TuningTime.TuningTime.Value))
                {
                    return m_PossibleScripts[input.TuningTime.TuningTime.Value];
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Runs the base engine and turns any exception into three things: a logged error, a
        /// progress notification for AutoTuningHandler.TopLevelId with a null update and the flag
        /// set to true, and a false result. A failure while sending that notification is logged too
        /// and does not escape. Without an exception, the base result is returned unchanged,
        /// including null.
        /// </summary>
        public override bool? Start()
        {
            try
            {
                return base.Start();
            }
            catch (Exception e)
            {
                ExceptionHandling.Log(EventLogEntryType.Error,
                                        Resources.ScriptEngineError_UnhandledException,
                                        e);

                try
                {
                    _HandleOnProgressUpdated(null,
                            AutoTuningHandler.TopLevelId,
                            true);
                }
                catch (Exception e2)
                {
                    ExceptionHandling.Log(EventLogEntryType.Error,
                                        Resources.ScriptEngineError_UnhandledException,
                                        e2);
                }

                return (false);
            }
        }
    }
}
