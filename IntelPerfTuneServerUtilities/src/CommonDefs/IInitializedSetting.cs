using System;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Describes which possible modes are supported by the settings.
    /// Some settings may not be writable (or readable) and other may not be supported in commit mode.
    /// </summary>
    public interface IInitializedSetting : IParameterInput, IParameterReader, ICloneable
    {
        #region Properties
        /// <summary>
        /// Determins whether the setting input would make the system reboot.
        /// </summary>
        bool IsRebootRequired { get; }

        /// <summary>
        /// The setting's mode (RO\RW)
        /// </summary>
        SettingModes Mode { get; }

        /// <summary>
        /// The default value of the setting (may be null if not set yet).
        /// </summary>
        IComparable SystemDefaultValue { get; set; }

        /// <summary>
        /// The value on boot of the setting.
        /// </summary>
        IComparable ValueOnBoot { get; set; }

        /// <summary>
        /// Whether the "Apply" option is supported for this setting.
        /// </summary>
        bool ApplySupported { get;set;}

        /// <summary>
        /// Whether the "Commit" option is supported for this setting.
        /// </summary>
        bool CommitSupported { get;set;}
        #endregion
    }
}
