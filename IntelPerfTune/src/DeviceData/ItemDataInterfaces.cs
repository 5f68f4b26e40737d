using System;
using System.Collections.Generic;

using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// A non-generic interface for a setting item data.  This returns type object for setting, value and range
    /// as opposed to typing to a certain type for a certain individual item.  
    /// Base classes are absolutely required to implement the basic methods.  Implementation for the Message-producing 
    /// operations is recommended.
    /// </summary>
    public interface ISettingItemData: IItemData
    {
        /// <summary>
        /// The ICollection of messages used to effect the hardware apply operation
        /// </summary>
        /// <param name="appliedSetting">The setting, as an object to be applied</param>
        /// <param name="hwResponse">The function to call when a response message is available</param>
        /// <param name="exceptionContext">Extra data that can be added if an exception occurs. It will be part of the exception.
        /// Data such as a function name or thread number would be good examples.</param>
        /// <returns>An ordered list of messages used to apply the supplied setting </returns>
        List<IHardwareCommandMessage> GetApplyMessage(Object appliedSetting, HardwareCommandResponse hwResponse, Object exceptionContext);

        /// <summary>
        /// The ICollection of messages used to effect the hardware commit operation
        /// </summary>
        /// <param name="commitSetting">The setting to be committed as an object</param>
        /// <param name="hwResponse">The function to call when a response message is available</param>
        /// <param name="exceptionContext">Extra data that can be added if an exception occurs. It will be part of the exception.
        /// Data such as a function name or thread number would be good examples.</param>
        /// <returns>An ordered list of messages used to commit the supplied setting</returns>
        List<IHardwareCommandMessage> GetCommitMessage(Object commitSetting, HardwareCommandResponse hwResponse, Object exceptionContext);
    }

    /// <summary>
    /// A generic interface for a setting item data.  This returns the setting, value or range
    /// for a specific type that is bound to this class when it is instantiated.  
    /// Base classes are absolutely required to implement the basic methods.  Implementation for the Message-producing 
    /// operations is recommended.
    /// </summary>
    public interface ISettingItemData<T>: ISettingItemData, IItemData<T> where T : IComparable
    {
        /// <summary>
        /// The ICollection of messages used to effect the hardware apply operation
        /// </summary>
        /// <param name="appliedSetting">The setting to be applied as a generic</param>
        /// <param name="hwResponse">The function to call when a response message is available</param>
        /// <param name="exceptionContext">Extra data that can be added if an exception occurs. It will be part of the exception.
        /// Data such as a function name or thread number would be good examples.</param>
        /// <returns>A collection of messages used to apply the supplied setting</returns>
        List<IHardwareCommandMessage> GetApplyMessage(T appliedSetting, HardwareCommandResponse hwResponse, Object exceptionContext);

        /// <summary>
        /// The ICollection of messages used to effect the hardware commit operation
        /// </summary>
        /// <param name="commitSetting">The setting to be committed as generic.</param>
        /// <param name="hwResponse">The function to call when a response message is available</param>
        /// <param name="exceptionContext">Extra data that can be added if an exception occurs. It will be part of the exception.
        /// Data such as a function name or thread number would be good examples.</param>
        /// <returns>A collection of messages used to commit the supplied setting</returns>
        List<IHardwareCommandMessage> GetCommitMessage(T commitSetting, HardwareCommandResponse hwResponse, Object exceptionContext);
    }

    /// <summary>
    /// A non-generic interface for an item data.  This returns the setting, value or range as types of
    /// "object", as opposed to types specific to an item.  
    /// Base classes are absolutely required to implement the basic methods.  Implementation for the Message-producing 
    /// operations is recommended.
    /// </summary>    
    public interface IItemData : IInitializedSetting, IParameterInput, IParameterReader, ICloneable
    {
        /// <summary>
        /// The ID of the user control that can display this item.
        /// </summary>
        ItemId IdOfItem { get; }

        /// <summary>
        /// Parse the data received back from the hardware and return the proper data
        /// type.  This is written as an object so that both setting data and IDT and IDV
        /// values can use it.
        /// </summary>
        /// <param name="hardwareData">The data that has been read from the hardware device</param>
        /// <returns>A strongly typed value.  This is an object so that it can be used to find both
        /// a value and a setting, which are both strongly typed.  This method is not virtual and
        /// should never be overridden.</returns>
        IComparable GetValueFromData(Object hardwareData);

        /// <summary>
        /// This operation is expected to return a list of messages to be processed in order.
        /// This message will be returned in the hwResponse delegate method that the caller passes.
        /// </summary>
        /// <param name="hwResponse">The delegate to be called when the response is created.  It may
        /// be a multi-cast delegate.</param>
        /// <param name="exceptionContext">Extra data that can be added if an exception occurs. It will be part of the exception.
        /// Data such as a function name or thread number would be good examples.</param>
        /// <returns>A message instance the singular message to be processed in order to initialize the setting.</returns>
        List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, Object exceptionContext);

        /// <summary>
        /// This operation is expected to return a list of messages to be processed in order.
        /// This message will be returned in the hwResponse delegate method that the caller passes.
        /// </summary>
        /// <param name="hwResponse">The delegate to be called when the response is created.  It may
        /// be a multi-cast delegate.</param>
        /// <param name="exceptionContext">Extra data that can be added if an exception occurs. It will be part of the exception.
        /// Data such as a function name or thread number would be good examples.</param>
        /// <returns>A message instance the singular message to be processed in order to read the
        /// setting from the hardware</returns>
        List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, Object exceptionContext);
    }
    
    /// <summary>
    /// A generic interface that returns the setting, value or range for a specific type.  This
    /// generic type is specified at run-time.
    /// Basic classes can choose to implement either the ISetting interface or the ISettingItemData
    /// interface.  They should never implement both.
    /// </summary>
    /// <typeparam name="T">The type of the ISetting Interface</typeparam>
    public interface IItemData<T>: IInitializedSetting<T>, IParameterInput<T>, IParameterReader<T>, IItemData where T : IComparable
    {
        /// <summary>
        /// Parse the data received back from the hardware and return the proper data
        /// type.  This returns a generic instead of an object
        /// </summary>
        /// <param name="hardwareData">The data that has been read from the hardware device</param>
        /// <returns>A strongly typed value.  This is a generic.</returns>
        T GetValueFromData(Object hardwareData);
    }

    /// <summary>
    /// An interface for the range of any given item.  A range can have a minimum and a maximum and
    /// also a Recommended minimum and a recommdened maximum.  The possible return types for
    /// these attributes are defined in the Vendor and PerfTune2.0 specifications.  The return
    /// type should match that defined first.  The defaul is a string.
    /// The Vendor defines the total range and then the PerfTune2.0 defines a more recommended value for the
    /// min and max.  This allows the user to go outside the recommended values if they wish but they have been
    /// warned and they accept responsibility.
    /// </summary>
    public interface IRange
    {
        /// <summary>
        /// The minimum value from the Vendor's specifications.  The actual type is defined as an
        /// attribute to the class definition, and it always must match that attribute type or
        /// an InvalidCastException will be thrown.
        /// If they want the PerfTune This property contains the lowest attainable setting for an item.  The
        /// overloaded operator will type it properly.
        /// </summary>
        Object Minimum { get; }

        /// <summary>
        /// The maximum value from the Vendor's specifications.  The actual type is defined as an
        /// attribute to the class definition, and it always must match that attribute type or
        /// an InvalidCastException will be thrown.
        /// the highest attainable setting for an item. The overloaded operator will type it
        /// properly.
        /// </summary>
        Object Maximum { get; }

        /// <summary>
        /// The minimum recommended value according to the PerfTune2.0 specifications.  The actual type is defined as an
        /// attribute to the class definition, and it always must match that attribute type or
        /// an InvalidCastException will be thrown.
        /// </summary>
        Object NormalMin { get; }

        /// <summary>
        /// The maximum value according to the PerfTune2.0 specifications.  The actual type is defined as an
        /// attribute to the class definition, and it always must match that attribute type or
        /// an InvalidCastException will be thrown.
        /// </summary>
        Object NormalMax { get; }

        /// <summary>
        /// Low danger warning that can be raised if the power goes below this threshold.
        /// </summary>
        Object LowDangerWarningThreshold { get; }

        /// <summary>
        /// Hi danger warning that can be raised when the power starts going above this threshold.
        /// </summary>
        Object HighDangerWarningThreshold { get; }
    }
}
