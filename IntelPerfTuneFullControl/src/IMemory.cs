/*
 * Gives the server write access to memory module and timing descriptions. Each member re-declared
 * with new either adds a setter to the reader's property or swaps its reader type for a
 * full-control one. One object can then be filled in by the server and handed to clients as
 * IMemoryStickReader or IMemoryTimingReader.
 */
using System;
using System.Collections.Generic;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// One memory module as the server fills it in from the SPD data.
    /// </summary>
    public interface IMemoryStick : IMemoryStickReader
    {
        new int Bank { get; set; }
        new int Slot { get; set; }
        new int Size { get; set; }
        new float Mhz { get; set; }
        new RamTypes Type { get; set; }
        new IParameter<string> CustomRamType { get; }
        new IMemoryTiming TimingInfo { get; }
        /// <summary>
        /// An IList here, where the reader exposes a ReadOnlyCollection, so the profile list can be
        /// changed on this side while clients see it read-only.
        /// </summary>
        new IList<IMemoryTiming> PerformanceMemoryProfiles { get; }
        IMemoryTiming EnableTimingInfo();
        IMemoryTiming AddPerformanceMemoryProfile();
    }

    /// <summary>
    /// A set of memory timings; only the timings added through AddTimingParameter are supported.
    /// </summary>
    public interface IMemoryTiming : IMemoryTimingInput
    {
        new void ResetProposedValue(ResetOperations reset_op);
        new IParameterDiscrete<int> tCL { get; }
        new IParameterDiscrete<int> tRCD { get; }
        new IParameterDiscrete<int> tRP { get; }
        new IParameterDiscrete<int> tRASmin { get; }
        new IParameterDiscrete<int> CPC { get; }
        new IParameterDiscrete<int> tWR { get; }
        new IParameterDiscrete<int> Static_tRD { get; }
        new IParameterDiscrete<int> tRFC { get; }
        new IParameterDiscrete<int> tRRD { get; }
        new IParameterDiscrete<int> tWTR { get; }
        new IParameterDiscrete<int> tRTP { get; }
        new IParameterDiscrete<int> tFAW { get; }
        new IParameterDiscrete<int> tRC { get; }
        new IParameter GetTimingParameter(MemoryTimingParameters parameter);
        /// <summary>
        /// T must be IComparable, and the returned discrete parameter is typed by T, whereas
        /// GetTimingParameter above hands back the untyped IParameter.
        /// </summary>
        IParameterDiscrete<T> AddTimingParameter<T>(MemoryTimingParameters parameter, T value) where T : IComparable;
    }
}
