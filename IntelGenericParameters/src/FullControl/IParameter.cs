using System;

using Intel.GenericParameters.Input;

namespace Intel.GenericParameters.FullControl
{
    /// <summary>
    /// The owner's view of a parameter. Unlike the input view, writing Value here sets the
    /// current value, and ProposedValue and IsValueWritable can be written too. Both writes are
    /// checked against the parameter's constraint; IsValueWritable only limits the input view.
    /// </summary>
    public interface IParameter : IParameterInput, ICloneable
    {
        new IComparable Value { get; set; }
        new IComparable ProposedValue { get; set; }
        new bool IsValueWritable { get; set; }
        /// <summary>Any object the owner keeps with the parameter; copied by Clone.</summary>
        object FullControlUserObject { get; set; }
        /// <summary>Name used in log messages; null until the owner sets it.</summary>
        string ItemIdString { get; set; }
        /// <summary>Sets the value and the proposed value from their text form.</summary>
        void AssignValue(string value);
    }

    public interface IParameter<T> : IParameterInput<T>, IParameter
    {
        new T Value { get; set; }
        new T ProposedValue { get; set; }
    }

    /// <summary>
    /// Writing Value through this view sets the proposed value, the same as IParameter.ProposedValue.
    /// </summary>
    public interface IParameterProposedValue
    {
        IComparable Value { get; set; }
    }
}
