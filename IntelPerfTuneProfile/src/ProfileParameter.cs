/*
 * Stores one typed value as a profile entry and exposes it through generic parameter interfaces as
 * a writable input and as a continuous or discrete reader. Every range, supported-value list and
 * proposed value collapses to that one stored value. The non-generic base gives untyped access to
 * the value and its runtime type. The static CopyValueFrom helpers snapshot readers, or
 * dictionaries of them, into new ProfileParameter<T> instances, taking either the current or the
 * proposed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using System.Collections.ObjectModel;

using Intel.Utilities;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.Profile
{
    #region Non-Generic base classes
    /// <summary>
    /// Untyped base, so collections can hold parameters of mixed T and read them through Value and
    /// DataType.
    /// </summary>
    [Serializable()]
    public abstract class ProfileParameter : IParameterInput, ICloneable
    {
        #region Public Methods and Properties
        /// <summary>
        /// Excluded from XML serialization; the derived class serializes the typed field instead.
        /// </summary>
        [XmlIgnore()]
        public abstract IComparable Value { get; set; }
        [XmlIgnore()]
        public abstract Type DataType { get; }
        #endregion
        #region Explicit interface implementation
        #region IParameterInput implementation
        /// <summary>
        /// Writability is fixed at true, because a profile entry is always editable.
        /// </summary>
        bool IParameterInput.IsValueWritable { get { return true; } }
        event DelegatePropertyChanged<IParameterInput, bool> IParameterInput.OnIsValueWritableChanged
        {
            add { 
                throw new Exception("The method or operation is intentionally not implemented."); 
            }
            remove { 
                throw new Exception("The method or operation intentionally is not implemented."); 
            }
        }
        #endregion
        #region IParameterReader implementation
        event DelegatePropertyChanged<IParameterReader, IComparable> IParameterReader.OnValueChanged
        {
            add { throw new Exception("The method or operation is intentionally not implemented."); }
            remove { throw new Exception("The method or operation intentionally is not implemented."); }
        }
        /// <summary>
        /// Public and non-virtual, so every ProfileParameter&lt;T&gt; also reports Discrete
        /// whichever interface it is reached through.
        /// </summary>
        public ParameterConstraintTypes ConstraintType { get { return ParameterConstraintTypes.Discrete; } } //default value
        IComparable IParameterReader.ProposedValue
        {
            get { throw new Exception("This property is intentionally not implemented."); }
        }
        event DelegatePropertyChanged<IParameterReader, IComparable> IParameterReader.OnProposedValueChanged
        {
            add { throw new InvalidOperationException("Events are not supported on this implementation."); }
            remove { throw new InvalidOperationException("Events are not supported on this implementation."); }
        }
        #endregion

        #endregion
        #region ICloneable Members

        public virtual object Clone()
        {
            throw new Exception("The method or operation is intentionally not implemented.");
        }

        #endregion
    }
    #endregion
    /////////////////////////////////////////////////////
    #region Class ProfileParameter<T>
    [Serializable]
    public class ProfileParameter<T>
        : ProfileParameter,
        IParameterInputContinuousNumeric<T>,   
        IParameterInputDiscrete<T>,
        IParameterReaderContinuousNumeric<T>,  
        IParameterReaderDiscrete<T>
        where T : IComparable
    {
        #region Public members
        #region Public methods and properties
        /// <summary>
        /// Public so XmlSerializer writes it; the Value property is XmlIgnore, so this field
        /// carries the value in serialized profiles.
        /// </summary>
        public T _Value;
        /// <summary>
        /// The setter converts the incoming value to T first, then casts through object. If the
        /// converted result is not a boxed T, the cast throws InvalidCastException.
        /// </summary>
        [XmlIgnore()]
         public override IComparable Value { get { return _Value; } set { _Value = (T)(object)TypeHelperFunctions.ConvertNumericIComparable(typeof(T), value); } }
        public override Type DataType { get { return typeof(T); } }
         /// <summary>
         /// Stores the value as given, with no conversion, unlike the untyped Value setter.
         /// </summary>
         public ProfileParameter(T value)
        {
            _Value = value;
        }
        /// <summary>
        /// Parameterless constructor for XML deserialization and generic creation; _Value stays
        /// default(T) until set.
        /// </summary>
        public ProfileParameter()
        {
        }
        #endregion

        #region Copy from a {Dictionary<KT, ProfileParameter<T>>} <-- {ReadOnlyDictionary<KT, IParameterReader<T>>}
        /// <summary>
        /// Replaces new_param rather than updating it. A null source yields null.
        /// ProfileSource.Value copies the current value, and any other source copies ProposedValue.
        /// </summary>
        public static void CopyValueFrom(ref ProfileParameter<T> new_param, IParameterReader<T> src_param, ProfileSource prf_src)
        {
            if (src_param != null)
            {
                if (prf_src == ProfileSource.Value)
                    new_param = new ProfileParameter<T>(src_param.Value);
                else
                    new_param = new ProfileParameter<T>(src_param.ProposedValue);
            }
            else
                new_param = null;
        }

        /// <summary>
        /// Assigns a fresh DCT to dest, discarding any earlier dictionary; a null src sets dest to
        /// null. Keys are unique in src, so Add cannot hit a duplicate. A null reader stored under
        /// a key is not mapped to null: reading its value throws NullReferenceException.
        /// </summary>
        public static void CopyValueFrom<DCT, KT>(ref DCT dest,
            IDictionary<KT, IParameterReader<T>> src, ProfileSource prf_src)
            where DCT : Dictionary<KT, ProfileParameter<T>>, new()
        {
            if (src != null)
            {
                dest = new DCT();
                if (prf_src == ProfileSource.Value)
                {
                    foreach (KT key in src.Keys)
                        dest.Add(key, new ProfileParameter<T>(src[key].Value));
                }
                else
                {
                    foreach (KT key in src.Keys)
                        dest.Add(key, new ProfileParameter<T>(src[key].ProposedValue));
                }
            }
            else
                dest = null;
        }

        public static void CopyValueFrom<DCT, KT>(ref DCT dest,
            IDictionary<KT, IParameterInputDiscrete<T>> src, ProfileSource prf_src)
            where DCT : Dictionary<KT, ProfileParameter<T>>, new()
        {
            // Rebuilds src as a dictionary typed to IParameterReader<T> through
            // CopyDictionaryByRef, then delegates to the reader overload for the null check and
            // value selection.
            CopyValueFrom<DCT, KT>(ref dest,
                TypeHelperFunctions.CopyDictionaryByRef<Dictionary<KT, IParameterReader<T>>, KT, IParameterReader<T>, IParameterInputDiscrete<T>>(src),
                prf_src);
        }

        public static void CopyValueFrom<DCT, KT>(ref DCT dest,
            IDictionary<KT, IParameterReaderDiscrete<T>> src, ProfileSource prf_src)
            where DCT : Dictionary<KT, ProfileParameter<T>>, new()
        {
            // Same adaptation as the discrete-input overload, for discrete readers.
            CopyValueFrom<DCT, KT>(ref dest,
                TypeHelperFunctions.CopyDictionaryByRef<Dictionary<KT, IParameterReader<T>>, KT, IParameterReader<T>, IParameterReaderDiscrete<T>>(src),
                prf_src);
        }

        #endregion
        #endregion
        #region Private members
        #region Explicit Interface Implementation
        #region IParameterInput<T>
        /// <summary>
        /// The typed setters assign directly. Only the untyped IComparable setters run the numeric
        /// conversion.
        /// </summary>
        T IParameterInput<T>.Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        #endregion //IParameterInput<T>
        #region IParameterInput
        bool IParameterInput.IsValueWritable { get { return true; } }
        IComparable IParameterInput.Value
        {
            get { return _Value; }
            // Lets an untyped caller pass another numeric type, which is converted to T before
            // storage.
            set
            { _Value = (T)(object)TypeHelperFunctions.ConvertNumericIComparable(typeof(T), value); }
        }

        /// <summary>
        /// Subscriptions are accepted and dropped, since writability never changes and no event is
        /// ever raised.
        /// </summary>
        event DelegatePropertyChanged<IParameterInput, bool> IParameterInput.OnIsValueWritableChanged
        {
            add { }
            remove { }
        }
        #endregion //IParameterInput
        #region IParameterReader<T>
        IComparable IParameterReader.Value
        {
            get { return _Value; }
        }
        /// <summary>
        /// No separate pending value exists, so the proposed value always equals the stored one.
        /// </summary>
        T IParameterReader<T>.ProposedValue
        {
            get { return _Value; }
        }
        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnProposedValueChanged
        {
            add { }
            remove { }
        }
        #endregion //IParameterReader<T>
        #region ICloneable Members

        /// <summary>
        /// Shallow copy: for a reference-type T the new parameter shares the same _Value instance.
        /// </summary>
        public override object Clone()
        {
            return new ProfileParameter<T>(_Value);
        }

        #endregion
        #region IParameterReader<T>
        /// <summary>
        /// All typed reader and input views read and write the single _Value field, so a write
        /// through one interface is seen through every other.
        /// </summary>
        T IParameterReader<T>.Value 
        { 
            get { return _Value; } 
        }
        /// <summary>
        /// Value changes raise no notifications; handlers are ignored.
        /// </summary>
        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnValueChanged
        {
            add { }
            remove { }
        }
        #endregion
        #region IParameterReaderContinuousNumeric
        #region IParameterReaderContinuousNumeric
        /// <summary>
        /// Minimum and Maximum both return the current value, so the continuous range is one point.
        /// If the value is 5, the range is [5, 5].
        /// </summary>
        IComparable IParameterReaderContinuousNumeric.Minimum { get { return this.Value; } }
        IComparable IParameterReaderContinuousNumeric.Maximum { get { return this.Value; } }
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> IParameterReaderContinuousNumeric.OnMinimumChanged
        {
            add { }
            remove { }
        }
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric, IComparable> IParameterReaderContinuousNumeric.OnMaximumChanged
        {
            add { }
            remove { }
        }
        #endregion
        #region IParameterReaderContinuousNumeric<T>
        T IParameterInputContinuousNumeric<T>.Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        /// <summary>
        /// Typed counterparts of the bounds above, returning _Value without boxing.
        /// </summary>
        T IParameterReaderContinuousNumeric<T>.Minimum { get { return _Value; } }
        T IParameterReaderContinuousNumeric<T>.Maximum { get { return _Value; } }
        /// <summary>
        /// Bounds move only when the value moves, and neither raises an event here.
        /// </summary>
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> IParameterReaderContinuousNumeric<T>.OnMinimumChanged
        {
            add { }
            remove { }
        }
        event DelegatePropertyChanged<IParameterReaderContinuousNumeric<T>, T> IParameterReaderContinuousNumeric<T>.OnMaximumChanged
        {
            add { }
            remove { }
        }
        #endregion
        #endregion //IParameterReaderContinuousNumeric
        #region IParameterReaderDiscrete
        #region IParameterReaderDiscrete
        /// <summary>
        /// Builds a new one-element read-only list on each call. A value of 5 yields [5], and later
        /// writes do not change lists already returned.
        /// </summary>
        ReadOnlyCollection<IComparable> IParameterReaderDiscrete.SupportedValues { get { List<IComparable> lst = new List<IComparable>(1); lst.Add(this.Value); return lst.AsReadOnly(); } }
        event DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> IParameterReaderDiscrete.OnSupportedValuesChanged
        {
            add { }
            remove { }
        }
        #endregion
        #region IParameterReaderDiscrete<T>
        /// <summary>
        /// Discrete typed input writes the same field as the continuous one.
        /// </summary>
        T IParameterInputDiscrete<T>.Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        /// <summary>
        /// Typed form of the single supported value, again rebuilt on every read.
        /// </summary>
        ReadOnlyCollection<T> IParameterReaderDiscrete<T>.SupportedValues { get { List<T> lst = new List<T>(1); lst.Add(_Value); return lst.AsReadOnly(); } }
        event DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>> IParameterReaderDiscrete<T>.OnSupportedValuesChanged
        {
            add { }
            remove { }
        }
        #endregion
        #endregion
        #endregion
        #region Object functions
        /// <summary>
        /// Uses the stored value's own text. For a reference-type T holding null, this throws
        /// NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            return _Value.ToString();
        }
        #endregion
        #endregion
    }
    #endregion
}
