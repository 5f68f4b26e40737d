/*
 * Holds one memory-timing parameter slot per MemoryTimingParameters value, each empty until
 * AddTimingParameter fills it with an int-valued parameter. The slots are exposed through three
 * explicit interface views: reader, input and full-control. The views differ only in the interface
 * each property casts the stored IParameter to, so all three hand out the same objects.
 * SupportedNormativeParameters reports which slots are filled, and both ResetProposedValue methods
 * and Clone walk only those. SyncRoot guards filling, listing, cloning and CopyInputFrom, while
 * the plain getters read the dictionary without taking it.
 */
using System;
using System.Collections.Generic;

using Intel.PerfTune.Public;
using Intel.PerfTune.FullControl;

using Intel.GenericParameters.FullControl;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.Implementation;

namespace Intel.PerfTune.Implementation
{
    class MemoryTiming : IMemoryTiming, ICloneable
    {
        /// <summary>
        /// Being public, outside code can take the same lock that AddTimingParameter,
        /// SupportedNormativeParameters, Clone and CopyInputFrom use.
        /// </summary>
        public readonly object SyncRoot = new object();
        /// <summary>
        /// Keyed by every MemoryTimingParameters value from construction on; a null value means the
        /// timing has not been added, so key presence alone never marks a parameter as available.
        /// </summary>
        private System.Collections.Generic.Dictionary<MemoryTimingParameters, IParameter> m_Normative = new Dictionary<MemoryTimingParameters, IParameter>();

        internal MemoryTiming()
        {
            // Pre-adding each enum value as a key means lookups by any defined value find an entry
            // instead of throwing KeyNotFoundException; an undefined integer cast to the enum
            // would still throw.
            foreach (MemoryTimingParameters p in Enum.GetValues(typeof(MemoryTimingParameters)))
            {
                m_Normative.Add(p, null);
            }
        }

        #region IMemoryTimingReader Members

        System.Collections.ObjectModel.ReadOnlyCollection<MemoryTimingParameters> IMemoryTimingReader.SupportedNormativeParameters
        {
            get
            {
                lock (SyncRoot)
                {
                    // The result is a fresh list, so a later AddTimingParameter call does not
                    // change a collection a caller already holds.
                    List<MemoryTimingParameters> l = new List<MemoryTimingParameters>(m_Normative.Count);
                    foreach (MemoryTimingParameters p in m_Normative.Keys)
                    {
                        // Empty slots are skipped, so an instance with nothing added reports an
                        // empty collection even though all keys exist.
                        if (null != m_Normative[p])
                            l.Add(p);
                    }
                    return l.AsReadOnly();
                }
            }                
        }

        /// <summary>
        /// Returns null for a slot not filled yet; no lock is taken.
        /// </summary>
        IParameterReader IMemoryTimingReader.GetTimingParameter(MemoryTimingParameters parameter)
        {
            return m_Normative[parameter];
        }

        /// <summary>
        /// Each named property is a fixed-key lookup cast to the reader interface; an empty slot
        /// gives null, while a stored object that does not implement the interface throws
        /// InvalidCastException.
        /// </summary>
        IParameterReaderDiscrete<int> IMemoryTimingReader.tCL
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tCL]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tRCD
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tRCD]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tRP
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tRP]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tRASmin
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tRASmin]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.CPC
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.CPC]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tWR
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tWR]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.Static_tRD
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.Static_tRD]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tRFC
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tRFC]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tRRD
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tRRD]; ; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tWTR
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tWTR]; ; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tRTP
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tRTP]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tFAW
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tFAW]; }
        }

        IParameterReaderDiscrete<int> IMemoryTimingReader.tRC
        {
            get { return (IParameterReaderDiscrete<int>)m_Normative[MemoryTimingParameters.tRC]; }
        }

        #endregion

        #region IMemoryTimingInput Members

        /// <summary>
        /// Only filled slots reach ManualTune, because SupportedNormativeParameters skips nulls;
        /// the list is built under SyncRoot but the loop itself runs unlocked.
        /// </summary>
        void IMemoryTimingInput.ResetProposedValue(ResetOperations reset_op)
        {
            if (this != null)
            {
                foreach (MemoryTimingParameters p in ((IMemoryTimingReader)this).SupportedNormativeParameters)
                {
                    // The input view uses the input reset helper with the caller's reset_op,
                    // unlike the full-control reset below.
                    ManualTune._ResetInputParameterProposedValue(((IMemoryTiming)this).GetTimingParameter(p), reset_op);
                }
            }
        }

        /// <summary>
        /// Same stored object the reader and full-control properties return, cast to the input
        /// interface.
        /// </summary>
        IParameterInputDiscrete<int> IMemoryTimingInput.tCL
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tCL]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tRCD
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tRCD]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tRP
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tRP]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tRASmin
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tRASmin]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.CPC
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.CPC]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tWR
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tWR]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.Static_tRD
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.Static_tRD]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tRFC
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tRFC]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tRRD
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tRRD]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tWTR
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tWTR]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tRTP
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tRTP]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tFAW
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tFAW]; }
        }

        IParameterInputDiscrete<int> IMemoryTimingInput.tRC
        {
            get { return (IParameterInputDiscrete<int>)m_Normative[MemoryTimingParameters.tRC]; }
        }

        /// <summary>
        /// Returns the stored object as an input view, or null for a slot not yet added.
        /// </summary>
        IParameterInput IMemoryTimingInput.GetTimingParameter(MemoryTimingParameters parameter)
        {
            return m_Normative[parameter];
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The new instance starts with all slots null, so slots empty here stay empty in the copy;
        /// only this instance's lock is taken, since the copy is still local.
        /// </summary>
        public object Clone()
        {
            MemoryTiming ret = new MemoryTiming();

            lock (SyncRoot)
            {
                foreach (MemoryTimingParameters p in this.m_Normative.Keys)
                {
                    // Each filled parameter is cloned rather than shared, so changes to the copy's
                    // values do not reach this instance.
                    if (m_Normative[p] != null)
                    ret.m_Normative[p] = (IParameter)m_Normative[p].Clone();
                }
            }

            return ret;
        }

        #endregion

        #region IMemoryTiming Members

        /// <summary>
        /// Same walk over filled slots as the input reset, but each parameter goes to
        /// ManualTune._ResetParameterProposedValue.
        /// </summary>
        void IMemoryTiming.ResetProposedValue(ResetOperations reset_op)
        {
            if (this != null)
            {
                foreach (MemoryTimingParameters p in ((IMemoryTimingReader)this).SupportedNormativeParameters)
                {
                    ManualTune._ResetParameterProposedValue(((IMemoryTiming)this).GetTimingParameter(p), reset_op);
                }
            }
        }


        /// <summary>
        /// Full-control view of the shared slot; null until AddTimingParameter has filled it.
        /// </summary>
        IParameterDiscrete<int> IMemoryTiming.tCL
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tCL]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tRCD
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tRCD]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tRP
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tRP]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tRASmin
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tRASmin]; }
        }

        IParameterDiscrete<int> IMemoryTiming.CPC
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.CPC]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tWR
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tWR]; }
        }

        IParameterDiscrete<int> IMemoryTiming.Static_tRD
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.Static_tRD]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tRFC
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tRFC]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tRRD
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tRRD]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tWTR
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tWTR]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tRTP
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tRTP]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tFAW
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tFAW]; }
        }

        IParameterDiscrete<int> IMemoryTiming.tRC
        {
            get { return (IParameterDiscrete<int>)m_Normative[MemoryTimingParameters.tRC]; }
        }


        /// <summary>
        /// Unlocked lookup, returning null for a timing not yet added.
        /// </summary>
        IParameter IMemoryTiming.GetTimingParameter(MemoryTimingParameters parameter)
        {
            return m_Normative[parameter];
        }


        /// <summary>
        /// A slot is filled once: a second call for the same parameter keeps the existing object,
        /// ignores value and returns what is already stored.
        /// </summary>
        IParameterDiscrete<T> IMemoryTiming.AddTimingParameter<T>(MemoryTimingParameters parameter, T value)
        {
            lock (SyncRoot)
            {
                // Every listed timing accepts only T equal to int; an enum value outside the list
                // throws ArgumentException naming parameter.
                switch (parameter)
                {
                    case MemoryTimingParameters.tCL:
                    case MemoryTimingParameters.tRCD:
                    case MemoryTimingParameters.tRP:
                    case MemoryTimingParameters.tRASmin:
                    case MemoryTimingParameters.CPC:
                    case MemoryTimingParameters.tWR:
                    case MemoryTimingParameters.Static_tRD:
                    case MemoryTimingParameters.tRFC:
                    case MemoryTimingParameters.tRRD:
                    case MemoryTimingParameters.tWTR:
                    case MemoryTimingParameters.tRTP:
                    case MemoryTimingParameters.tFAW:
                    case MemoryTimingParameters.tRC:
                        if (typeof(T) != typeof(Int32)) throw new ArgumentException("T must be of type int", "T");
                        if (m_Normative[parameter] == null)
                            m_Normative[parameter] = ParameterFactory.CreateFloatingInt(float.Parse(value.ToString()), null);
                        break;
                    default:
                        throw new ArgumentException("unhandled MemoryTimingParameters value", "parameter");
                }
            }

            // The cast runs after the lock is released; with T fixed to int it needs the stored
            // object to implement IParameterDiscrete<int>.
            return (IParameterDiscrete<T>)m_Normative[parameter];
        }

        #endregion

        #region IMemoryTimingInput Members as function

        /// <summary>
        /// This instance's lock is held for the whole copy, which PerfTuneCopy.CopyInputFrom
        /// performs with settings as source and require_writable passed through; the settings
        /// object's own lock is not taken here.
        /// </summary>
        void IMemoryTimingInput.CopyInputFrom(IMemoryTimingReader settings, bool require_writable)
        {
            lock (SyncRoot)
            {
                PerfTuneCopy.CopyInputFrom(this, settings, require_writable);
            }
        }

        #endregion

        #region ICloneable Member

        object ICloneable.Clone()
        {
            // The explicit ICloneable.Clone returns the same deep copy as the public Clone.
            return (IMemoryTiming)Clone();
        }

        #endregion
    }
}
