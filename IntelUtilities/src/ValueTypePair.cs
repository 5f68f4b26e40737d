/*
 * Holds an IComparable value together with a Type, compares pairs by Type and then by Value, and
 * serializes both so the value is written and read back as that stored Type.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.Utilities
{
    [Serializable]
    public class ValueTypePair : IValueTypePair, System.Runtime.Serialization.ISerializable, IEquatable<IValueTypePair>
    {
        private IComparable m_Value;
        private Type m_Type;

        public IComparable Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public Type Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }


        /// <summary>
        /// Explicit implementation, so it is reached only through IEquatable&lt;IValueTypePair&gt;;
        /// object.Equals on this class stays reference equality. vtp, its Type and its Value must
        /// be non-null.
        /// </summary>
        bool IEquatable<IValueTypePair>.Equals(IValueTypePair vtp)
        {
            bool same = true;

            if (!(vtp.Type.Equals(Type)))
            {
                same = false;
            }
            else if (!(vtp.Value.Equals(Value)))
            {
                same = false;
            }

            return same;
        }

        public ValueTypePair()
        {
        }

        /// <summary>
        /// For serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ValueTypePair(SerializationInfo info, StreamingContext context)
        {
            // The type is read first because it is the target type for reading the value.
            m_Type = (System.Type)info.GetValue("type", typeof(System.Type));
            m_Value = (IComparable)info.GetValue("value", m_Type);
        }

        /// <summary>
        /// For serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
                info.AddValue("type", m_Type);
                // Written with m_Type so the constructor above can read it back as that type.
                info.AddValue("value", m_Value, m_Type);
        }
    }
}
