/*
 * Exposes named properties three ways: lookup by name, a list, and a name indexer whose values are
 * untyped objects.
 */
using System.Collections.Generic;

namespace Intel.PerfTune.Public
{
    public interface IPropertiesCollection
    {
        IProperty GetProperty(string name);
        IList<IProperty> Properties { get; }
        object this[string name] { get; set; }
    }

    public interface IProperty
    {
        object Value { get; set; }
    }
}
