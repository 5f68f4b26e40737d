using System;
using System.Collections.ObjectModel;

using Intel.GenericParameters.FullControl;

namespace Intel.GenericParameters.Implementation
{
    /// <summary>
    /// Makes the parameters the owners hand out. Each starts with its proposed value equal to
    /// its value and not writable by clients (IsValueWritable false).
    /// </summary>
    public static class ParameterFactory
    {
        /// <summary>A parameter with no constraint, starting at default(T).</summary>
        public static IParameter<T> CreateSimple<T>() where T : IComparable
        {
            return new Parameter<T>(default(T));
        }

        /// <summary>supported_values null sets no limit until a list is assigned.</summary>
        public static IParameterDiscrete<T> CreateDiscrete<T>(T initial_value, ReadOnlyCollection<T> supported_values) where T : IComparable
        {
            return new DiscreteParameter<T>(initial_value, supported_values);
        }

        public static IParameterContinuousNumeric<T> CreateContinuousNumeric<T>(T initial_value, T minimum, T maximum) where T : IComparable
        {
            return new ContinuousNumericParameter<T>(initial_value, minimum, maximum);
        }

        /// <summary>
        /// A discrete whole-number parameter that can also be cast to IParameterDiscrete&lt;int&gt;.
        /// </summary>
        public static IParameterDiscrete<float> CreateFloatingInt(float initial_value, ReadOnlyCollection<float> supported_values)
        {
            return new FloatingIntParameter(initial_value, supported_values);
        }
    }
}
