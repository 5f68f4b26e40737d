using System;

namespace Intel.Utilities
{
    /// <summary>
    /// A value together with the type it is to be read back as.
    /// </summary>
    public interface IValueTypePair : IEquatable<IValueTypePair>
    {
        IComparable Value { get; set; }
        Type Type { get; set; }
    }
}
