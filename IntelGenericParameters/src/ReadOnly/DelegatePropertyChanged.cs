using System;

namespace Intel.GenericParameters.ReadOnly
{
    /// <summary>
    /// Raised by a parameter when one of its properties changes; the sender is the interface that
    /// declares the property and new_value is the property's value after the change.
    /// </summary>
    public delegate void DelegatePropertyChanged<TSender, TValue>(TSender sender, TValue new_value);

    /// <summary>
    /// The kind of check a parameter applies to a value written to it. Several callers use other
    /// spellings for the same three kinds; they are kept as aliases.
    /// </summary>
    public enum ParameterConstraintTypes
    {
        /// <summary>Any value of the data type is accepted.</summary>
        None,
        /// <summary>Only a value from SupportedValues is accepted (when the list is not null).</summary>
        Discrete,
        /// <summary>Only a value from Minimum to Maximum is accepted.</summary>
        ContinuousNumeric,

        NO_CONSTRAINTS = None,
        DISCRETE = Discrete,
        DiscreteSet = Discrete,
        SupportedValues = Discrete,
        CONTINUOUS_NUMERIC = ContinuousNumeric,
        Continuous = ContinuousNumeric,
        NumericRange = ContinuousNumeric,
    }

    /// <summary>
    /// Where a meter's value stands against its ranges: inside the normal range, between the
    /// normal range and a warning/danger threshold, or past a threshold.
    /// </summary>
    public enum NumericParameterStates
    {
        Normal,
        Warning,
        Danger,
    }
}
