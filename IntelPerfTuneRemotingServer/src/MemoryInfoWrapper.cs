/*
 * Wraps a memory stick reader, or a bare memory timing reader, for remoting clients, exposing the
 * same reader interfaces while handing each nested parameter and profile to the
 * BaseMultiObjectWrapper helpers. Wrapping happens at construction: the stick constructor wraps
 * the custom RAM type and builds a nested timing-only wrapper for every performance profile, then
 * both constructors run _InitTimings over the supported timing parameters. Property getters later
 * pass the current inner object to _GetWrapper, _GetThis or _GetList. Dispose clears both inner
 * references under m_Lock, and the precondition override treats a null m_Timings as disconnected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intel.PerfTune.Public;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.RemotingServer
{
    internal sealed class MemoryInfoWrapper :
        BaseMultiObjectWrapper,
        IMemoryStickReader,
        IMemoryTimingReader,
        ICloneable,
        IDisposable
    {
        /// <summary>
        /// Null when the wrapper was built from a timing reader alone; in that case the stick-only
        /// properties other than TimingInfo dereference null.
        /// </summary>
        private IMemoryStickReader m_Stick;
        /// <summary>
        /// Set by both constructors and null only after Dispose, which the precondition test reads
        /// as disconnection.
        /// </summary>
        private IMemoryTimingReader m_Timings;

        /// <summary>
        /// Called at the end of both constructors, after m_Timings is set. For each supported
        /// parameter it reads DataType and casts the untyped reader to the matching
        /// IParameterReader&lt;T&gt;, so the generic _Wrap can be called with a concrete T. A
        /// reader reporting, say, typeof(decimal) falls through to the throw and fails the whole
        /// constructor.
        /// </summary>
        private void _InitTimings()
        {
            IMemoryTimingReader self = m_Timings;
            IParameterReader wrap;

            foreach (MemoryTimingParameters param in self.SupportedNormativeParameters)
            {
                wrap = self.GetTimingParameter(param);

                if (wrap.DataType == typeof(sbyte))
                {
                    _Wrap<IParameterReader<sbyte>, sbyte>((IParameterReader<sbyte>)wrap, false);
                }
                else if (wrap.DataType == typeof(byte))
                {
                    _Wrap<IParameterReader<byte>, byte>((IParameterReader<byte>)wrap, false);
                }
                else if (wrap.DataType == typeof(short))
                {
                    _Wrap<IParameterReader<short>, short>((IParameterReader<short>)wrap, false);
                }
                else if (wrap.DataType == typeof(ushort))
                {
                    _Wrap<IParameterReader<ushort>, ushort>((IParameterReader<ushort>)wrap, false);
                }
                else if (wrap.DataType == typeof(int))
                {
                    _Wrap<IParameterReader<int>, int>((IParameterReader<int>)wrap, false);
                }
                else if (wrap.DataType == typeof(uint))
                {
                    _Wrap<IParameterReader<uint>, uint>((IParameterReader<uint>)wrap, false);
                }
                else if (wrap.DataType == typeof(long))
                {
                    _Wrap<IParameterReader<long>, long>((IParameterReader<long>)wrap, false);
                }
                else if (wrap.DataType == typeof(ulong))
                {
                    _Wrap<IParameterReader<ulong>, ulong>((IParameterReader<ulong>)wrap, false);
                }
                else if (wrap.DataType == typeof(float))
                {
                    _Wrap<IParameterReader<float>, float>((IParameterReader<float>)wrap, false);
                }
                else if (wrap.DataType == typeof(double))
                {
                    _Wrap<IParameterReader<double>, double>((IParameterReader<double>)wrap, false);
                }
                else if (wrap.DataType == typeof(string))
                {
                    _Wrap<IParameterReader<string>, string>((IParameterReader<string>)wrap, false);
                }
                else if (wrap.DataType == typeof(bool))
                {
                    _Wrap<IParameterReader<bool>, bool>((IParameterReader<bool>)wrap, false);
                }
                else
                {
                    // Raised from inside the constructor, so no wrapper is produced when any
                    // supported parameter has an unlisted type.
                    throw new Exception("Unable to cast IParameterReader to IParameterReader<T> because T is not"
                        + " sbyte, byte, short, ushort, int,"
                        + " uint, long, ulong, float, double, string,"
                        + " or bool.");
                }
            }
        }

        /// <summary>
        /// Timing-only form, used for each performance profile; m_Stick stays null.
        /// </summary>
        public MemoryInfoWrapper(IMemoryTimingReader timing, RemotingClient client_object) : base(false, client_object)
        {
            m_Timings = timing;
            _InitTimings();
        }

        public MemoryInfoWrapper(IMemoryStickReader stick, RemotingClient client_object) : base(false, client_object)
        {
            m_Stick = stick;
            // The stick's own timings become m_Timings, so the timing properties of a stick
            // wrapper report the timings of that stick.
            m_Timings = stick.TimingInfo;
            // Unlike the timing readers, which are wrapped with false, the custom RAM type passes
            // the base's m_InputSupported flag.
            _Wrap<IParameterReader<string>, string>(m_Stick.CustomRamType, m_InputSupported);

            //Wrap and store each of the performance memory profiles
            foreach (IMemoryTimingReader profile in m_Stick.PerformanceMemoryProfiles)
            {
                // Each profile gets its own nested wrapper sharing this client object, paired with
                // the profile reader in the _Wrap call.
                _Wrap<IMemoryTimingReader>(profile, new MemoryInfoWrapper(profile, client_object));
            }

            _InitTimings();
        }

        protected override void _GeneralPreconditionTests(bool with_input_support)
        {
            // Dispose nulls m_Timings, so after disposal this check raises a descriptive exception
            // before the base tests run.
            if (m_Timings == null) throw new Exception("Caller was disconnected prior to calling this method or property.");
            base._GeneralPreconditionTests(with_input_support);
        }

        #region IDisposable Members

        public override void Dispose()
        {
            lock (m_Lock)
            {
                // A second or later call returns here, so base.Dispose runs once, before the inner
                // references are dropped.
                if (m_Timings == null) return;

                base.Dispose();
                m_Stick = null;
                m_Timings = null;
            }
        }

        #endregion

        #region IMemoryStickReader Members

        public int Bank
        {
            get { return m_Stick.Bank; }
        }

        public int Slot
        {
            get { return m_Stick.Slot; }
        }

        public int Size
        {
            get { return m_Stick.Size; }
        }

        public float Mhz
        {
            get { return m_Stick.Mhz; }
        }

        public RamTypes Type
        {
            get { return m_Stick.Type; }
        }

        public IParameterReader<string> CustomRamType
        {
            get { return _GetWrapper<IParameterReader<string>>(false, m_Stick.CustomRamType); }
        }

        public IMemoryTimingReader TimingInfo
        {
            get 
            { 
                // Returns null for a timing-only wrapper instead of dereferencing the absent
                // stick.
                if (m_Stick == null) return null;

                return (MemoryInfoWrapper)_GetThis<IMemoryTimingReader>(false, m_Stick.TimingInfo);
            }
        }

        public ReadOnlyCollection<IMemoryTimingReader> PerformanceMemoryProfiles
        {
            // Every read builds a new read-only view over the list returned by _GetList.
            get { return _GetList<IMemoryTimingReader>(false, m_Stick.PerformanceMemoryProfiles).AsReadOnly(); }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Rebuilds from the same inner reader and client, choosing the constructor by whether
            // a stick is present, so the clone reruns all of the wrapping.
            if (m_Stick != null)
                return new MemoryInfoWrapper(m_Stick, m_ClientObject);
            else
                return new MemoryInfoWrapper(m_Timings, m_ClientObject);
        }


        #endregion

        #region IMemoryTimingReader Members

        /// <summary>
        /// Each timing property below reads the inner reader's current value and hands it to
        /// _GetWrapper with input support off.
        /// </summary>
        public IParameterReaderDiscrete<int> tCL
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tCL); }
        }

        public IParameterReaderDiscrete<int> tRCD
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tRCD); }
        }

        public IParameterReaderDiscrete<int> tRP
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tRP); }
        }

        public IParameterReaderDiscrete<int> tRASmin
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tRASmin); }
        }

        public IParameterReaderDiscrete<int> CPC
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.CPC); }
        }

        public IParameterReaderDiscrete<int> tWR
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tWR); }
        }

        public IParameterReaderDiscrete<int> Static_tRD
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.Static_tRD); }
        }

        public IParameterReaderDiscrete<int> tRFC
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tRFC); }
        }

        public IParameterReaderDiscrete<int> tRRD
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tRRD); }
        }

        public IParameterReaderDiscrete<int> tWTR
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tWTR); }
        }

        public IParameterReaderDiscrete<int> tRTP
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tRTP); }
        }

        public IParameterReaderDiscrete<int> tFAW
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tFAW); }
        }

        public IParameterReaderDiscrete<int> tRC
        {
            get { return _GetWrapper<IParameterReaderDiscrete<int>>(false, m_Timings.tRC); }
        }

        public ReadOnlyCollection<MemoryTimingParameters> SupportedNormativeParameters
        {
            // Returned unwrapped, because the list holds enum values and not readers.
            get { return m_Timings.SupportedNormativeParameters; }
        }

        public IParameterReader GetTimingParameter(MemoryTimingParameters parameter)
        {
            return _GetWrapper<IParameterReader>(false, m_Timings.GetTimingParameter(parameter));
        }

        #endregion
    }
}
