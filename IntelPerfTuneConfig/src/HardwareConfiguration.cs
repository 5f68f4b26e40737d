using System;
using Intel.PerfTune.Public;
using Intel.Utilities;

namespace Intel.PerfTune.Config
{
    /// <summary>
    /// this class stores the hardware info needed by tuning solutions
    /// </summary>
    public class HardwareConfiguration
    {
        // Limits for various thermal values
        public enum Limits
        {
            // Valid range for the fan controller duty cycle.
            Thermals_FanController_DutyCycle_Min,
            Thermals_FanController_DutyCycle_Max,

            // Maximum fan speed
            Thermals_MaxFanSpeed,

            // These values are offsets to the THRM_TSTART so they 
            // can be on the positive or negative side, it's represented with a "-" or
            // the absence there of on the first _QtyRange1 Min value we create in the HardwareInfo object
            // Heceta Typ ranges for TempMonitors, relative to hardware value
            Thermals_TempMonitor_HecetaRelative_RangeMin,
            Thermals_TempMonitor_HecetaAbsolute_RangeMin,
            // This is the delta that we must give the Qst (to give the Heceta a higher temp, hence write a lower offset) 
            // so Heceta interrupts before Qst
            Thermals_TempMonitor_QstRelative_RangeMin,
            // Qst doesnt have to be relative because its distance from Heceta is constant, noone plays with it, 
            // hence not cooled by Heceta. Even if perhaps it could be helpful in the future we made the distance fixed 
            Thermals_TempMonitor_QstAbsolute_RangeMin,

            // Typ ranges for TempInput that we will publish
            Thermals_TempInput_HecetaRelative_RangeMin,
            Thermals_TempInput_HecetaAbsolute_RangeMin,
            Thermals_TempInput_QstRelative_RangeMin,
            Thermals_TempInput_QstAbsolute_RangeMin,
            Thermals_NormalMinDeltaFromNormalMax,
            Thermals_HighWarningDeltaFromNormalMax,

            // these values are in the format of Heceta+offset, lower limits are identified by the word "Min"
            Thermals_TempMonitor_HecetaRelative_RangeMax,
            Thermals_TempMonitor_HecetaAbsolute_RangeMax,
            Thermals_TempMonitorRelativeQstRangeMaxDelta,
            Thermals_TempMonitor_QstAbsolute_RangeMax,
            Thermals_TempInputRelativeHecetaRangeMax,
            Thermals_TempInputAbsoluteHecetaRangeMax,

            // Bounds of one fan controller's duty cycle, as ManualTuneConfig.FanControllerLimits keys them
            Min,
            Max,
        }
    }

    public class InputParameters
    {
        public enum AutoTune
        {
            /// <summary>
            /// Allows the tuning process to reboot the system
            /// </summary>
            AllowReboots,

            /// <summary>
            /// Sets what type of performance we are tuning for: benchmark or application.
            /// </summary>
            TuningTarget,

            /// <summary>
            /// Toggles whether we do any CPU tuning, uses global tuning percent if true otherwise ignored
            /// </summary>
            OptimizeCPU,

            /// <summary>
            /// Toggles whether we do any PCIe tuning, uses global tuning percent if true otherwise ignored
            /// </summary>
            OptimizePCIe,

            /// <summary>
            /// Toggles wheter we do any Memory Tuning, uses the global tuning percent if true otherwise ignored
            /// </summary>
            OptimizeMemory,

            /// <summary>
            /// Toggled wheter we do any SATA tuning, uses the global tuning percent if true otherwise ignored
            /// </summary>
            OptimizeSATA,

            /// <summary>
            /// Toggled wheter we do any PCI tuning, uses the global tuning percent if true otherwise ignored
            /// </summary>
            OptimizePCI,

            /// <summary>
            /// Sets how long to tune for: short, medium, long
            /// </summary>
            TuningTime,

            /// <summary>
            /// Sets the selected specification limit, which also implicitly sets max voltages and max acoustic limit
            /// </summary>
            SpecLimit,

            /// <summary>
            /// Sets the slection acoustic limit, which also implicitly sets the max fan speed
            /// </summary>
            NoiseLimit,

            /// <summary>
            /// Sets the number of fans that are attached to the case, impacts thermal calculations
            /// </summary>
            NumCaseFans,

            /// <summary>
            /// Sets the type of cooling used on the CPU
            /// </summary>
            CpuCooler,

            /// <summary>
            /// Sets the type of cooling used on the GMCH
            /// </summary>
            GmchCooler
        }
        public enum ManualTuning
        {
            /// <summary>
            /// Manually configured CPU Multiplier
            /// </summary>
            CpuMultiplier,

            /// <summary>
            /// Manually configured CPU host clock frequency
            /// </summary>
            CpuHostClockFrequency,

            /// <summary>
            /// Manually configured Vcc Voltage
            /// </summary>
            CpuVoltage,

            /// <summary>
            /// Manually configured Vcc Sa Voltage
            /// </summary>
            FsbVoltage,

            /// <summary>
            /// Manually Configured Vcc D voltage
            /// </summary>
            MchVoltage,

            /// <summary>
            /// Manually configured Memory Frequency
            /// </summary>
            MemoryFrequencyMhz,

            /// <summary>
            /// Manually configured Reference Frequency
            /// Applies for Lynnfield only.
            /// </summary>
            ReferenceFrequencyMhz,

            /// <summary>
            /// Manually configured Voltage
            /// </summary>
            MemoryVoltage,

            /// <summary>
            /// Manually configured FSB Latch. 
            /// Valid values are "Automatic" or
            /// "1" through "7"
            /// </summary>
            FsbLatch,

            /// <summary>
            /// Manually configured CAS Latency
            /// </summary>
            tCL,

            /// <summary>
            /// Manually Configured tRCD
            /// </summary>
            tRCD,

            /// <summary>
            /// Manually configured tRP
            /// </summary>
            tRP,

            /// <summary>
            /// Manually configured tRAS
            /// </summary>
            tRASmin,

            /// <summary>
            /// Manually configured Command Per Clock
            /// </summary>
            CPC,

            /// <summary>
            /// Manually configured Write Recovery Time
            /// </summary>
            tWR,

            /// <summary>
            /// Reports or controls the PCIExpress signal frequency.
            /// </summary>
            PcieFrequency,

            /// <summary>
            /// Reports the PCI bus signal frequency.
            /// </summary>
            PciFrequency,

            /// <summary>
            /// Manually add cooling and thermal settings
            /// </summary>
            CoolingAndThermals
        }
    }

    /// <summary>
    /// this class stores the application state for the tuning solutions
    /// it is used to transfer state information between the tuning solutions and the shell/app
    /// </summary>
    [Serializable]
    public class AutoTuneConfig
    {
        // autitune and automation parameters setting persistent keys
        public const int MaxNumCaseFans = 10;

        // percentage to calculate the max voltage limit for each configurable voltage
        // supported at the moment by our tuning tables, varies per voltage (see database _SVIDMax)
        public const float DefaultMaxVoltageLimitPercentage = 0.15f;
        /// <summary>
        /// A false entry turns a parameter off even when its Optimize flag is true; the constructor
        /// fills one entry per AutoTune value.
        /// </summary>
        public SerializableDictionary<InputParameters.AutoTune,bool> EnabledParameters; // flags to control if a certain parameter is allowed to be tuned, overriding the optimize flags, i.e. even if OptimizeCPU is true we can still choose not to optimize the multiplier.
        public SerializableDictionary<InputParameters.AutoTune, string> DefaultValues; // default values for autotune parameters
        public SerializableDictionary<InputParameters.AutoTune, bool> ReadOnlyValues;  // flags to control if a manual tune setting is enabled for modification

        /// <summary>
        /// The four allowed-option tables below map each enum member to whether the UI and tuning
        /// may use it; the constructor always fills every member with true.
        /// </summary>
        public SerializableDictionary<ApplicationTargets, bool> AllowedAppTargets;
        public SerializableDictionary<SpecLimits, bool> AllowedSpecLimits;
        public SerializableDictionary<AcousticLimits, bool> AllowedAcousticLimits;
        public SerializableDictionary<CoolableComponents, SerializableDictionary<CoolingTypes, bool>> AllowedCoolers;

        /// <summary>
        /// Defaults to true; nothing in this class reads it.
        /// </summary>
        public bool Enabled = true;

        /// <summary>
        /// All time values in this class are in seconds; 240 s means four minutes allowed for a
        /// reboot.
        /// </summary>
        public int DefaultRebootTime = 240; // how long (in seconds) to wait for the machine to reboot
        public int DefaultApplyCommitTime = 13; // how long (in seconds) to wait for settings to commit (changes to take effect) after applying
        public int DefaultCpuTestTime = 120; // how long to run 1 min throttle test for CPU frequencies (were 60 seconds before)
        /// <summary>
        /// 480 s covers one pass of eight 60 s runs (8 × 60 = 480); two passes take 960.
        /// </summary>
        public int DefaultMemoryTestTime = 480; // how long to run a Memory Throttle Test (8 60s Memtest runs, they're 120s each, 960 for 2 passes per each of the 8 frequencies, 480 per pass)
        public int DefaultTestTime = 120; // shorter throttle tests for GMCH-I&O and ICH. Experimentally derived and added 50% to be safe (it's not a major impact to overall performance)

        // Maximum VOltage limits
        public SerializableDictionary<ConfigurableVoltages, float> MaxVoltageLimitPercentage = new SerializableDictionary<ConfigurableVoltages, float>(); // percentage values, defaults are start at DefaultMaxVoltageLimitPercentage and then increase based on cross referencing our Max SVID value


        public int AutoTuneResumeDelay = 180; // How long to wait for tuning to start when resuming after a reboot
        public int ThrottleCoolDownTime = 120; // How long to wait for throttle results to cool down
        public bool PerformInitialRestoreToDefaults = true;
        public bool PerformSystemRebootOnATCompletion = true;
        public bool RestoreStateAtStartOnATStop = true;
        /// <summary>
        /// A fraction of the current value: 0.25 lets TDC rise by at most 25%, e.g. 100 A to 125 A.
        /// </summary>
        public float TdcTuneMaxIncrease = 0.25f;
        /// <summary>
        /// The same 25% cap applied to TDP, e.g. 100 W to 125 W.
        /// </summary>
        public float TdpTuneMaxIncrease = 0.25f;
        public bool QpiMultiplierLowering = false;
        public bool UncoreMultiplierLowering = false;

        // TMR Related Autotune Configuration Parameters
        public bool EnableTMRAutoTuning = true;
        public bool TmrLower = false;
        public bool Tmr1CoreBump = true;
        /// <summary>
        /// The largest change the multiplier tuner may make in one step.
        /// </summary>
        public int TmrMaxStepSize = 2;
        /// <summary>
        /// The short, medium and long test lengths each double the one before (180, 360, 720), and
        /// very long doubles again to 1440.
        /// </summary>
        public int TmrTestTimeShort = 180; // these 4 values are in seconds, these values correspond the the three definitions of Autotune time
        public int TmrTestTimeMedium = 360;
        public int TmrTestTimeLong = 720;
        public int TmrTestTimeVeryLong = 1440; // very long is used for LRT testing
        /// <summary>
        /// Tune times triple from one level to the next: 1800 s (30 min), 5400 s (90 min), 16200 s
        /// (4.5 h).
        /// </summary>
        public int TmrTuneTimeShort = 1800;
        public int TmrTuneTimeMedium = 5400;
        public int TmrTuneTimeLong = 16200;
        /// <summary>
        /// All four TMR margins are 2 steps, so the tuning time level does not change the margin
        /// kept below the last stable value.
        /// </summary>
        public int TmrTuneMarginShort = 2;
        public int TmrTuneMarginMedium = 2;
        public int TmrTuneMarginLong = 2;
        public int TmrTuneMarginVeryLong = 2;

        // HCF Related AutoTune Configuration Parameters
        public bool EnableHCFAutoTuning = true;
        /// <summary>
        /// 0.01 means 1%, e.g. a 133 MHz maximum plus 1% gives about 134.3 MHz.
        /// </summary>
        public float HcfIncreasePercentageApplyUnsupported = (float)0.01; // by default, when applying a maximum value, add 1%
        /// <summary>
        /// 0.35 means 35%, e.g. 100 MHz plus 35% gives 135 MHz.
        /// </summary>
        public float HcfIncreasePercentageApplySupported = (float)0.35; // by default, when applying a maximum valid value, add 35%
        /// <summary>
        /// Once more than this many HCF values have been tried, further changes need a reboot to
        /// take effect.
        /// </summary>
        public int HcfNumValuesRequireReboot = 6; // number of HCF values that the BIOS or chipset can support before requiring reboots
        /// <summary>
        /// The margin narrows as the tuning time grows, from 6.5% down to 5%, e.g. a stable 200 MHz
        /// backs off to 187 MHz on short and 190 MHz on very long.
        /// </summary>
        public float HcfTuneMarginShort = (float)0.065; // these 4 values correspond the the four definitions of Autotune time
        public float HcfTuneMarginMedium = (float)0.06;
        public float HcfTuneMarginLong = (float)0.055;
        public float HcfTuneMarginVeryLong = (float)0.05;
        public int HcfTuneTimeShort = 1800; // Time in seconds
        public int HcfTuneTimeMedium = 5400;
        public int HcfTuneTimeLong = 16200;
        /// <summary>
        /// These test times double at each level (240, 480, 960, 1920), the same pattern as the TMR
        /// test times.
        /// </summary>
        public int HcfTestTimeShort = 240; // same as above except these are for CPU Hcf 160*2 / 120*4 (in memory)
        public int HcfTestTimeMedium = 480;
        public int HcfTestTimeLong = 960;
        public int HcfTestTimeVeryLong = 1920; // very long test defined for CARO testing only

        // PCIe Related AutoTune Configuration Parameters
        public float PCIeIncreasePercentageApplyUnsupported = (float)0.01; // by default, when applying a maximum value, add 1%
        public float PCIeIncreasePercentageApplySupported = (float)0.35; // by default, when applying a maximum valid value, add 35%
        /// <summary>
        /// With no initializer this defaults to 0, unlike the HCF counterpart, which is 6.
        /// </summary>
        public int PCIeNumValuesRequireReboot;
        /// <summary>
        /// 0.03 means 3%, e.g. a 100 MHz BCLK that fails drops first to 97 MHz before the iterative
        /// search begins.
        /// </summary>
        public float PcieStressTestMargin = (float)0.03; // Initial BCLK reduction on failure before falling back to iterative search (default: 3%)

        public AutoTuneConfig()
        {
            // start out all of the parameters being allowed to tune
            EnabledParameters = new SerializableDictionary<InputParameters.AutoTune, bool>();
            // Every AutoTune value gets an entry, so indexing EnabledParameters by any AutoTune
            // never throws KeyNotFoundException; a value added to the enum is enabled by default
            // with no change here.
            foreach (InputParameters.AutoTune paramType in Enum.GetValues(typeof(InputParameters.AutoTune)))
                EnabledParameters.Add(paramType,true);

            // default all of the required values
            DefaultValues = new SerializableDictionary<InputParameters.AutoTune, string>();
            // Each key is first added with a null value so that later indexer assignments replace
            // entries rather than add them; parameters not set below keep null as their default.
            foreach (InputParameters.AutoTune paramType in Enum.GetValues(typeof(InputParameters.AutoTune)))
                DefaultValues.Add(paramType,null);
            // Defaults are kept as strings, so booleans go through ToString and read back as
            // "True"; a reader has to parse them case-insensitively, e.g. with bool.Parse.
            DefaultValues[InputParameters.AutoTune.AllowReboots] = true.ToString();
            DefaultValues[InputParameters.AutoTune.OptimizeCPU] = true.ToString();
            // Enum defaults are stored by name, so renaming a CoolingTypes member changes the
            // stored text and breaks matching against saved values.
            DefaultValues[InputParameters.AutoTune.CpuCooler] = CoolingTypes.HeatsinkWithFan.ToString();
            DefaultValues[InputParameters.AutoTune.GmchCooler] = CoolingTypes.HeatsinkOnly.ToString();

            // default all the confifurable parameters to be modifiable
            ReadOnlyValues = new SerializableDictionary<InputParameters.AutoTune, bool>();
            // False means the parameter can be modified; every AutoTune value starts editable.
            foreach (InputParameters.AutoTune paramType in Enum.GetValues(typeof(InputParameters.AutoTune)))
                ReadOnlyValues.Add(paramType, false);

            // default all the allowed flags we have
            AllowedAppTargets = new SerializableDictionary<ApplicationTargets, bool>();
            // Each allowed-option table starts with every member of its enum set to true, so
            // nothing is excluded until a caller clears a flag.
            foreach (ApplicationTargets type in Enum.GetValues(typeof(ApplicationTargets)))
                AllowedAppTargets.Add(type, true);
            AllowedSpecLimits = new SerializableDictionary<SpecLimits, bool>();
            foreach (SpecLimits type in Enum.GetValues(typeof(SpecLimits)))
                AllowedSpecLimits.Add(type, true);
            AllowedAcousticLimits = new SerializableDictionary<AcousticLimits, bool>();
            foreach (AcousticLimits type in Enum.GetValues(typeof (AcousticLimits)))
                AllowedAcousticLimits.Add(type, true);
            AllowedCoolers = new SerializableDictionary<CoolableComponents, SerializableDictionary<CoolingTypes, bool>>();
            foreach (CoolableComponents coolable in Enum.GetValues(typeof(CoolableComponents)))
            {
                // The indexer both creates and assigns the entry, and the inner dictionary is
                // built before the loop below adds to it; every cooling type is allowed for every
                // component.
                AllowedCoolers[coolable] = new SerializableDictionary<CoolingTypes, bool>();
                foreach (CoolingTypes coolingType in Enum.GetValues(typeof(CoolingTypes)))
                    AllowedCoolers[coolable].Add(coolingType, true);
            }

            // This replaces the dictionary already created by the field initializer, so the
            // field's empty default is never what a new instance ends up holding.
            MaxVoltageLimitPercentage = new SerializableDictionary<ConfigurableVoltages, float>();
            // Every configurable voltage starts at the same 15% margin; a value of 0.15 means the
            // limit is 15% above the base, e.g. 1.00 V gives 1.15 V.
            foreach (ConfigurableVoltages configuredVoltage in Enum.GetValues(typeof (ConfigurableVoltages)))
                MaxVoltageLimitPercentage.Add(configuredVoltage, DefaultMaxVoltageLimitPercentage);
        }
    }
}
