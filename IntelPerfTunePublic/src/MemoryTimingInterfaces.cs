/*
 * Describes a memory module and its timing set in two layers. The reader exposes thirteen named
 * timings plus a keyed GetTimingParameter. IMemoryTimingInput re-declares the same thirteen and
 * the lookup with input types, and adds reset and copy.
 */
using System.Collections.ObjectModel;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;

namespace Intel.PerfTune.Public
{
    public interface IMemoryStickReader
    {
        int Bank { get; }
        int Slot { get; }
        int Size { get; }
        float Mhz { get; }
        RamTypes Type { get; }
        /// <summary>
        /// CustomRamType is a string parameter beside the RamTypes value, whereas the other module
        /// fields are plain values.
        /// </summary>
        IParameterReader<string> CustomRamType { get; }
        IMemoryTimingReader TimingInfo { get; }
        /// <summary>
        /// The module keeps its own timing set and a collection of profile timing sets, both
        /// read-only here.
        /// </summary>
        ReadOnlyCollection<IMemoryTimingReader> PerformanceMemoryProfiles { get; }
    }

    public interface IMemoryTimingReader
    {
        /// <summary>
        /// Lists the MemoryTimingParameters this set reports as supported; GetTimingParameter takes
        /// the same enum as its key and returns an untyped reader.
        /// </summary>
        ReadOnlyCollection<MemoryTimingParameters> SupportedNormativeParameters { get; }
        IParameterReader GetTimingParameter(MemoryTimingParameters parameter);
        IParameterReaderDiscrete<int> tCL { get; }
        IParameterReaderDiscrete<int> tRCD { get; }
        IParameterReaderDiscrete<int> tRP { get; }
        IParameterReaderDiscrete<int> tRASmin { get; }
        IParameterReaderDiscrete<int> CPC { get; }
        IParameterReaderDiscrete<int> tWR { get; }
        IParameterReaderDiscrete<int> Static_tRD { get; }
        IParameterReaderDiscrete<int> tRFC { get; }
        IParameterReaderDiscrete<int> tRRD { get; }
        IParameterReaderDiscrete<int> tWTR { get; }
        IParameterReaderDiscrete<int> tRTP { get; }
        IParameterReaderDiscrete<int> tFAW { get; }
        IParameterReaderDiscrete<int> tRC { get; }
    }

    public interface IMemoryTimingInput : IMemoryTimingReader
    {
        void ResetProposedValue(ResetOperations reset_op);
        new IParameterInputDiscrete<int> tCL { get; }
        new IParameterInputDiscrete<int> tRCD { get; }
        new IParameterInputDiscrete<int> tRP { get; }
        new IParameterInputDiscrete<int> tRASmin { get; }
        new IParameterInputDiscrete<int> CPC { get; }
        new IParameterInputDiscrete<int> tWR { get; }
        new IParameterInputDiscrete<int> Static_tRD { get; }
        new IParameterInputDiscrete<int> tRFC { get; }
        new IParameterInputDiscrete<int> tRRD { get; }
        new IParameterInputDiscrete<int> tWTR { get; }
        new IParameterInputDiscrete<int> tRTP { get; }
        new IParameterInputDiscrete<int> tFAW { get; }
        new IParameterInputDiscrete<int> tRC { get; }
        new IParameterInput GetTimingParameter(MemoryTimingParameters parameter);
        /// <summary>
        /// Copies from any timing reader, such as a module's TimingInfo or one of its performance
        /// profiles.
        /// </summary>
        void CopyInputFrom(IMemoryTimingReader settings, bool require_writable);
    }
}
