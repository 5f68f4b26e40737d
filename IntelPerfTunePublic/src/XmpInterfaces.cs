/*
 * Describes memory profile selection. A reader offers the selected profile, a switch that allows
 * unsupported profiles, and the support status, and returns the settings of a given profile. The
 * input twin re-declares the two parameters as writable.
 */
using System.Collections.Generic;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;

namespace Intel.PerfTune.Public
{
    public interface IXmpReader
    {
        IParameterReaderDiscrete<XmpSelection> SelectedProfile { get; }
        IParameterReaderDiscrete<bool> AllowUnsupportedProfiles { get; }
        XmpStatus XmpSupportStatus { get; }
        IXmpProfile GetXmpProfile(XmpSelection profile);
    }

    public interface IXmpInput : IXmpReader
    {
        new IParameterInputDiscrete<XmpSelection> SelectedProfile { get; }
        new IParameterInputDiscrete<bool> AllowUnsupportedProfiles { get; }
    }

    public interface IXmpProfile
    {
        IDictionary<XmpProfileSettings, XmpProfileValues> ProfileSettings { get; }
        bool IsUnsupportedProfile { get; }
    }
}
