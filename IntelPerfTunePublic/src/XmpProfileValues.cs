namespace Intel.PerfTune.Public
{
    using System;
    using Intel.Utilities;

    /// <summary>
    /// Serializable so both value sets can be stored and copied as one profile.
    /// </summary>
    [Serializable]
    public class XmpProfileValues
    {
        public IValueTypePair Profile;      // XMP profile values
        public IValueTypePair Platform;     // Platform (DIMM/Channel) values
    }
}
