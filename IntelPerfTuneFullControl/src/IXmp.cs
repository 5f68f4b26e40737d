using System.Collections.Generic;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// XMP memory profile support, initialized once from the profiles read from the modules.
    /// </summary>
    public interface IXmp : IXmpInput
    {
        bool IsInitialized { get; }
        new IParameterDiscrete<XmpSelection> SelectedProfile { get; }
        new IParameterDiscrete<bool> AllowUnsupportedProfiles { get; }
        void InitializeXmpSupport(IParameterDiscrete<XmpSelection> paramCurrentProfile, IParameterDiscrete<bool> paramAllowUnsupportedProfiles, Dictionary<XmpSelection, IXmpProfile> profiles, XmpStatus status);
    }
}
