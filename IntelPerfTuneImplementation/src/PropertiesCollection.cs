/*
 * Stores named, typed properties in a dictionary keyed by name, each Property carrying its
 * declared Type, a read-only flag and a value. Writes take two paths with different rules: the
 * indexer and the Value setter honour the read-only flag, while SetProperty calls SetValue
 * directly and ignores it. Both paths drop values whose runtime type is not exactly the declared
 * type. Unknown names read as null, and writes to them are ignored.
 */
using System;
using System.Collections.Generic;

using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.Implementation
{
    [Serializable]
    class Property : IPropertyInternal
    {
        private object m_value;
        private readonly bool m_readOnly;
        private readonly string m_name;
        private readonly Type m_type;

        public Property(string propertyName, bool ReadOnly, Type propertyType)
            : this( propertyName,  ReadOnly,  propertyType, null)
        {}

        /// <summary>
        /// The initial value gets no type check, unlike later writes, so a default of another type
        /// is stored as given.
        /// </summary>
        public Property(string propertyName, bool ReadOnly, Type propertyType, object value)
        {
            m_name = propertyName;
            m_readOnly = ReadOnly;
            m_type = propertyType;
            m_value = value;
        }

        public string Name { get { return m_name; } }
        public Type Type { get { return m_type; } }
        public bool ReadOnly { get { return m_readOnly; } }
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // A read-only property ignores the setter silently; no exception signals the
                // refused write.
                if (!m_readOnly)
                    SetValue(value);
            }
        }

        public void SetValue(object value)
        {
            // Exact type match only: a value of a derived type, or a boxed int for a long
            // property, is dropped without error.
            if (value.GetType() == m_type)
                m_value = value;
        }
    }

    [Serializable]
    class PropertiesCollection : IPropCollectionInternal
    {
        #region IPropCollectionInternal Members

        private Dictionary<string, IPropertyInternal> m_properties = new Dictionary<string, IPropertyInternal>();

        #endregion


        #region IPropertiesCollection Members

        /// <summary>
        /// Builds a new read-only snapshot on each call, so later additions or removals do not show
        /// in a list already returned.
        /// </summary>
        public System.Collections.Generic.IList<IProperty> Properties
        {
            get {
                List<IProperty> p = new List<IProperty>();
                foreach (IProperty prop in m_properties.Values)
                    p.Add(prop);
                return p.AsReadOnly(); 
            }
        }

        public object this[string propertyName]
        {
            get
            {
                IProperty p = GetProperty(propertyName);
                object o = null;
                if (p != null)
                    o = p.Value;
                return o;
            }
            set
            {
                IProperty p = GetProperty(propertyName);
                if (p != null)
                    p.Value = value;
            }
        }

        public void AddProperty(string propertyName, bool ReadOnly, System.Type propertyType)
        {
            AddProperty(propertyName, ReadOnly, propertyType, null);
        }

        public void AddProperty(string propertyName, bool ReadOnly, System.Type propertyType, object defValue)
        {
            IPropertyInternal p = new Property(propertyName, ReadOnly, propertyType, defValue);
            // The first registration of a name wins; a later AddProperty with the same name is
            // ignored, default value included.
            if (p != null && !m_properties.ContainsKey(propertyName) )
                m_properties.Add(propertyName, p);
        }

        public void SetProperty(string propertyName, object value)
        {
            // Null removes the property entirely rather than clearing its value, so later reads
            // return null and writes are ignored until AddProperty runs again.
            if (value == null && m_properties.ContainsKey(propertyName))
            {
                m_properties.Remove(propertyName);
                return;
            }
            IPropertyInternal p;
            // A non-null value reaches SetValue directly, bypassing the read-only flag that the
            // indexer honours.
            if ( m_properties.TryGetValue(propertyName, out p) && p != null)
                p.SetValue(value);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public IProperty GetProperty(string propertyName)
        {
            IPropertyInternal p = null;
            m_properties.TryGetValue(propertyName, out p);
            return p;
        }

        #endregion
    }
}
