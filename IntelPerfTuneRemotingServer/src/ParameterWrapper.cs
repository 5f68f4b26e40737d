/*
 * Abstract base for parameter wrappers, adding to RemotableObjectWithEvents an enum of event
 * groups.
 */
using System;

namespace Intel.PerfTune.RemotingServer
{
    internal abstract class ParameterWrapper :
        RemotableObjectWithEvents
    {
        /// <summary>
        /// Object constructor is inaccessible.
        /// </summary>
        protected ParameterWrapper() { }

        public enum EventGroups
        {
            /// <summary>
            /// Groups are numbered from zero in declaration order.
            /// </summary>
            OnValueChanged = 0,
            OnRawValueChanged,
            OnIsValueWritableChanged,
            OnMinimumChanged,
            OnMaximumChanged,
            OnSupportedValuesChanged,
            OnProposedValueChanged
        }
    }
}
