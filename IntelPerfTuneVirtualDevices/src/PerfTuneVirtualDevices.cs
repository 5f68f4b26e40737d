using System ;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.ItemPrioritization;
using Intel.PerfTune.VirtualDevices.Properties;
using Intel.Utilities;

namespace Intel.PerfTune.VirtualDevices
{
    /// <summary>
    /// Abstract base class for all messages creating for the virtual device command processor
    /// </summary>
    public abstract class BaseVirtualDeviceCommandMessage : IVirtualDeviceCommandMessage, IVirtualDeviceCommandProcessing
    {
        /// <summary>
        /// States if the message is ready to be forwarded
        /// </summary>
        protected bool m_MessageReady;

        /// <summary>
        /// The item this message targets; it is settable after construction through IdOfItem.
        /// </summary>
        protected ItemId m_IdOfItem;

        protected EventId m_IdOfEvent;

        protected MessagePriority m_PriorityLevel;

        protected VirtualDeviceResponse m_ResponseMethod;

        protected VirtualDeviceCommandType m_CommandType;

        /// <summary>
        /// For coherent apply commands, want to make a set of parameters for latcheed data modifications
        /// </summary>
        internal IDictionary<ItemId, IComparable> m_ParameterList;

        internal ProcessVirtualDeviceCommand m_ProcessCommand;

        protected BaseVirtualDeviceCommandMessage(ItemId item, VirtualDeviceCommandType command_type,
            MessagePriority priority,
            VirtualDeviceResponse response_method)
        {
            m_CommandType = command_type;
            m_IdOfItem = item;

            // Each constructed message gets a fresh event id, which the processor uses as a key
            // (m_CommandMessageList in VirtualClockDevice).
            m_IdOfEvent = EventIdGenerator.GenerateEventId();
            m_PriorityLevel = priority;
            // Only apply and commit messages create a parameter list; for other types it stays
            // null, so readers must check for null.
            m_ParameterList = null;
            m_ResponseMethod = response_method;
            // Derived constructors set this to true once their own fields are filled in; a message
            // built only by this base constructor is never ready.
            m_MessageReady = false;
        }

        /// <summary>
        /// Made PUBLIC: since this type has to be initialized (there is no .Add method)
        /// </summary>
        public BaseVirtualDeviceCommandMessage()
        {
            m_ParameterList = null;
        }

        #region IVirtualDeviceCommandMessage Members
        /// <summary>
        /// Virtual device event identifier
        /// </summary>
        public virtual EventId IdOfEvent
        {
            get { return (m_IdOfEvent); }
        }

        /// <summary>
        /// Item Id of this virtual device message 
        /// </summary>
        public virtual ItemId IdOfItem
        {
            get
            {
                return m_IdOfItem;
            }
            set { m_IdOfItem = value; }
        }

        /// <summary>
        /// done communicating, others... (call back delegate)
        /// </summary>
        public virtual VirtualDeviceResponse ResponseHandler
        {
            get
            {
                return m_ResponseMethod;
            }
            set { m_ResponseMethod = value; }
        }
        #endregion

        #region IVirtualDeviceCommandProcessing Members
        /// <summary>
        /// Explicit interface members keep the processing hooks and the settable event id off the
        /// public surface; the processor reaches them only through IVirtualDeviceCommandProcessing.
        /// </summary>
        ProcessVirtualDeviceCommand IVirtualDeviceCommandProcessing.ProcessCommand
        {
            get
            {
                return m_ProcessCommand;
            }
            set { m_ProcessCommand = value; }
        }

        EventId IVirtualDeviceCommandProcessing.IdOfEvent
        {
            get
            {
                return m_IdOfEvent;
            }
            // The event id can be reassigned through the processing interface, so it does not
            // always stay the one generated at construction.
            set { m_IdOfEvent = value; }
        }

        MessagePriority IVirtualDeviceCommandProcessing.PriorityLevel
        {
            get
            {
                return m_PriorityLevel;
            }
        }

        public bool MessageReady
        {
            get
            {
                return m_MessageReady;
            }
        }

        VirtualDeviceCommandType IVirtualDeviceCommandProcessing.MessageCommandType
        {
            get { return m_CommandType; }
        }
        #endregion
    }

    /// <summary>
    /// Attempt to read a item on a virtual device.
    /// Use this when a consumer wants to read the actual, hardware measured value of that item
    /// </summary>
    public sealed class VirtualDeviceReadCommand : BaseVirtualDeviceCommandMessage, IVirtualDeviceCommandMessage
    {
        /// <summary>
        /// Read Command message
        /// </summary>
        /// <param name="item">Item ID to be read</param>
        /// <param name="responseMethod">teh delegate to be used to respond back to the requestor</param>
        public VirtualDeviceReadCommand(ItemId item, VirtualDeviceResponse responseMethod)
            : base(item, VirtualDeviceCommandType.Read, Prioritization.GetPriority(item), responseMethod)
        {
            m_MessageReady = true;
        }
    }

    /// <summary>
    /// Attempt to read a derived item on a virtual device.
    /// Derived items include things like core clock mhz.
    /// Use this when a consumer wants to read the actual, hardware measured value of that derived item
    /// </summary>
    public sealed class VirtualDeviceReadDerivedDependencyCommand : BaseVirtualDeviceCommandMessage, IVirtualDeviceCommandMessage
    {
        /// <summary>
        /// Read Derived Command message
        /// </summary>
        /// <param name="item">Item ID to be read</param>
        /// <param name="responseMethod">teh delegate to be used to respond back to the requestor</param>
        public VirtualDeviceReadDerivedDependencyCommand(ItemId item, VirtualDeviceResponse responseMethod)
            : base(item, VirtualDeviceCommandType.ReadDerivedDependency, Prioritization.GetPriority(item), responseMethod)
        {
            m_MessageReady = true;
        }
    }

    /// <summary>
    /// Attempts to apply a item on a virtual device. 
    /// Should ONLY be used during an INITIAL state or to restore a LATCHED value,
    /// Use this when a consumer wants to Write a setting to the hardware (this normally occurs during Apply Processing)
    /// </summary>
    public sealed class VirtualDeviceApplyCommand : BaseVirtualDeviceCommandMessage, IVirtualDeviceCommandMessage
    {
        /// <summary>
        /// Apply Command message
        /// </summary>
        /// <param name="item">Item ID to be written to</param>
        /// <param name="responseMethod">teh delegate to be used to respond back to the requestor</param>
        /// <param name="appliedSetting">Value to be setup/written on target item</param>
        public VirtualDeviceApplyCommand(ItemId item, VirtualDeviceResponse responseMethod, IComparable appliedSetting)
            : base(item, VirtualDeviceCommandType.Apply, Prioritization.GetPriority(item), responseMethod)
        {
            // The parameter list holds exactly one entry, keyed by the target item with the value
            // to apply; a null setting is stored as it is.
            m_ParameterList = new Dictionary<ItemId, IComparable>();
            m_ParameterList.Add(item, appliedSetting);
            m_MessageReady = true;
        }
    }

    /// <summary>
    /// Attempts to commit/write a item on a virtual device. 
    /// Should ONLY be used during the FINAL stage of the algo
    /// Use this when a consumer wants to Write a setting to the hardware (this normally occurs during Apply Processing)
    /// </summary>
    public sealed class VirtualDeviceCommitCommand : BaseVirtualDeviceCommandMessage, IVirtualDeviceCommandMessage
    {
        /// <summary>
        /// Commit Command message
        /// </summary>
        /// <param name="item">Item ID to be written to</param>
        /// <param name="responseMethod">teh delegate to be used to respond back to the requestor</param>
        /// <param name="commitSetting">Value to be setup/written on target item</param>
        public VirtualDeviceCommitCommand(ItemId item, VirtualDeviceResponse responseMethod, IComparable commitSetting)
            : base(item, VirtualDeviceCommandType.Commit, Prioritization.GetPriority(item), responseMethod)
        {
            // This follows the same single-entry layout as apply; the command type is what tells a
            // commit apart from an apply.
            m_ParameterList = new Dictionary<ItemId, IComparable>();
            m_ParameterList.Add(item, commitSetting);
            m_MessageReady = true;
        }
    }

    /// <summary>
    /// Attempt to initialize (restore to factory defaults) an item on a virtual device.
    /// Use this when a consumer wants to revert the target item to factory defaults
    /// </summary>
    public sealed class VirtualDeviceInitCommand : BaseVirtualDeviceCommandMessage, IVirtualDeviceCommandMessage
    {
        /// <summary>
        /// Init Command message
        /// </summary>
        /// <param name="item">Item ID to be initialized</param>
        /// <param name="responseMethod">teh delegate to be used to respond back to the requestor</param>
        public VirtualDeviceInitCommand(ItemId item, VirtualDeviceResponse responseMethod)
            : base(item, VirtualDeviceCommandType.Init, Prioritization.GetPriority(item), responseMethod)
        {
            m_MessageReady = true;
        }
    }

    /// <summary>
    /// Attempts to read the default value of an item on a virtual device. 
    /// Use this when a consumer wants to obtain the defualt value for the hardware (factory settings)
    /// </summary>
    public sealed class VirtualDeviceReadDefaultCommand : BaseVirtualDeviceCommandMessage, IVirtualDeviceCommandMessage
    {
        /// <summary>
        /// Read Default command message
        /// </summary>
        /// <param name="item">Item ID to read</param>
        /// <param name="responseMethod">teh delegate to be used to respond back to the requestor</param>
        public VirtualDeviceReadDefaultCommand(ItemId item, VirtualDeviceResponse responseMethod)
            : base(item, VirtualDeviceCommandType.ReadDefault, Prioritization.GetPriority(item), responseMethod)
        {
            m_MessageReady = true;
        }
    }

    /// <summary>
    /// Attempts to read the value of an item on a virtual device that was read during the BOOT cycle. 
    /// Use this when a consumer wants to obtain the value, but cannot issue read commands due to access
    /// regulations.
    /// Only some devices support CommandReadValueAtBoot.  It is intended to obtain a cached read value that
    /// was read when the algo began the Boot cycle.  This avoids a second, subsequent read command from
    /// the apply processor.  Instead, it pulls the read value from the cache.
    /// </summary>
    public sealed class VirtualDeviceReadBootValueCommand : BaseVirtualDeviceCommandMessage, IVirtualDeviceCommandMessage
    {
        /// <summary>
        /// Read Boot Value command message
        /// </summary>
        /// <param name="item">Item ID to read</param>
        /// <param name="responseMethod">Delegate used to respond back to the requestor</param>
        public VirtualDeviceReadBootValueCommand(ItemId item, VirtualDeviceResponse responseMethod)
            : base(item, VirtualDeviceCommandType.ReadValueAtBoot, Prioritization.GetPriority(item), responseMethod)
        {
            m_MessageReady = true;
        }
    }

}
