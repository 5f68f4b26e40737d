/*
 * Declares two callback types: one for a cancelled fan preview, and one for a meter whose value
 * and numeric state changed, which passes the sending meter along.
 */
using System;

namespace Intel.PerfTune.Public
{
    public delegate void DelegateFanPreviewCancelled();

    public delegate void DelegateMeterStateChange<T>
        (
            IMeterReader<T> sender,
            T new_value,
            GenericParameters.ReadOnly.NumericParameterStates new_state
        ) where T : IComparable;
}
