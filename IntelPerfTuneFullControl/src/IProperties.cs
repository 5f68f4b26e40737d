using System;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.FullControl
{
    /// <summary>
    /// The server's side of the named properties: it adds them and may set read-only ones.
    /// </summary>
    public interface IPropCollectionInternal : IPropertiesCollection
    {
        void AddProperty(string propertyName, bool ReadOnly, Type propertyType);
        void AddProperty(string propertyName, bool ReadOnly, Type propertyType, object defValue);
        void SetProperty(string name, object value);
    }

    public interface IPropertyInternal : IProperty
    {
        void SetValue(object value);
    }
}
