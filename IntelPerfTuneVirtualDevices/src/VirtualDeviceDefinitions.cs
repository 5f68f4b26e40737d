using System;
using System.Collections.Generic;

using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.VirtualDevices
{
    #region Message Passing Structs/Enums for client-server interaction

    /** Passing the following struct and enum around internal.*/
    internal delegate void ProcessVirtualDeviceCommand(IVirtualDeviceCommandProcessing cmdMsg);

    /// <summary>
    /// Internal queued command that carries its own processing delegate and priority and reports
    /// when it is ready to run.
    /// </summary>
    internal interface IVirtualDeviceCommandProcessing
    {
        /** Delegate to VDCP::ProcessInputQueue.*/
        ProcessVirtualDeviceCommand ProcessCommand { get; set; }
        /** Provide MessagePriority.*/
        MessagePriority PriorityLevel { get; }

        EventId IdOfEvent { set; get; }

        /// <summary>
        /// Tells the processor whether the command may be dispatched yet.
        /// </summary>
        bool MessageReady { get; }

        VirtualDeviceCommandType MessageCommandType { get; }
    }

    /// <summary>
    /// Stored as a byte; UNKNOWN_COMMAND is zero, so a default value means no command was set.
    /// </summary>
    public enum VirtualDeviceCommandType : byte
    {
        UNKNOWN_COMMAND,
        READ_ITEM,
        APPLY_ITEM,
        READ_COMMITTED_ITEM,
        COMMIT_ITEM,
        INITIALIZE_ITEM,
        READ_ITEM_DEFAULT,
        READ_ITEM_VALUE_AT_BOOT,
        CALCULATE_DERIVED_VALUE,
        READ_DERIVED_DEPENDENCY,
        // The names the command classes use.
        Read = READ_ITEM,
        Apply = APPLY_ITEM,
        Commit = COMMIT_ITEM,
        Init = INITIALIZE_ITEM,
        ReadDefault = READ_ITEM_DEFAULT,
        ReadValueAtBoot = READ_ITEM_VALUE_AT_BOOT,
        CALCULATE_DERIVED = CALCULATE_DERIVED_VALUE,
        ReadDerivedDependency = READ_DERIVED_DEPENDENCY
    }

    /** Passing the following struct and enum around internal.*/
    internal struct HwEventIdAndUpdate
    {
        /// <summary>
        /// Both flags default to false, meaning the event is not found and the update is not
        /// complete until set.
        /// </summary>
        public bool EventIdFound;
        public bool UpdateComplete;
        public CommandTrackingKey CurrentCommandTrackingKey;
    }

    /** Passing the following struct and enum around internal.*/
    internal struct CommandTrackingKey
    {
        /// <summary>
        /// An item together with its event identifies one pending command; the same item under
        /// another event is a separate key.
        /// </summary>
        public ItemId KeyItemId;
        public EventId KeyEventId;
    }
    #endregion Message Passing Structs/Enums for client-server interaction

    #region IVirtualDeviceCommandMessage interface and associated type
    /** EventSink and other callers will send interface with their data.*/
    public interface IVirtualDeviceCommandMessage
    {
        /** Gets the identified of the event.*/
        EventId IdOfEvent { get; }

        /** Gets or sets the identified of the item.*/
        ItemId IdOfItem { get; set; }

        /** Gets or sets event processing route.*/
        VirtualDeviceResponse ResponseHandler { get; set; }
        
    }

    /** Delegate to response delivery EventSink.*/
    public delegate void VirtualDeviceResponse(IVirtualDeviceCommandMessage sender, EventId IdOfEvent, ItemId IdOfItem,
        ErrorTypes status, Object ReturnValue, List<Exception> ErrorInfo);

    /** This response will be used if itemid is not supported*/
    public delegate void VirtualDeviceUnsupportedResponse(ItemId IdOfItem);

    #endregion IVirtualDeviceCommandMessage interface and associated type
}
