/*
 * Pairs a meter reading with its numeric state in a serializable value that cannot change. Both
 * fields are readonly, and only the constructor sets them.
 */
using System;

namespace Intel.PerfTune.Public
{
    [Serializable]
    public struct MeterState<T> where T : IComparable
    {
        public readonly T Value;
        public readonly GenericParameters.ReadOnly.NumericParameterStates State;

        public MeterState
            (
                T value,
                GenericParameters.ReadOnly.NumericParameterStates state
            )
        {
            Value = value;
            State = state;
        }
    }
}
