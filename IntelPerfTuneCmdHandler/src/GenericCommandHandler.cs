using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using Intel.Utilities;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.Profile;
using Intel.PerfTune.VirtualDevices;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.FullControl;

namespace Intel.PerfTune.CmdHandler
{
	/// <summary>
	/// The base abstract class used to create the CmdHandler for a given system.
	/// </summary>
	public abstract class GenericCommandHandler
	{
		/// <summary>
		/// Ctor - used for instatiating derived classes.
		/// </summary>
		public GenericCommandHandler() : this(null)
		{ }

		/// <summary>
		/// Ctor - used for instatiating derived classes with synchronization event.
		/// </summary>
		/// <param name="synch">The synchronization event that will be set once
		/// initialization of the virtual devices has finished. 
		/// If this value is null ((Nothing in VB), no synchronization event will be set.</param>
		public GenericCommandHandler(ManualResetEvent synch)
		{
			// May be null, in which case _CommonInitHandler signals nothing when it finishes.
			this.m_synchEvent = synch;
		}

		/// <summary>
		/// Returns a list of tunable parameters  by ItemID.
		/// </summary>
		/// <returns>List of tunable parameters by ItemId and parameter.</returns>
		public IDictionary<ItemId, IParameterReader> GetItemParameterList()
		{
			// Returns a copy so callers cannot change the handler's own dictionary.
			return TypeHelperFunctions.CopyDictionaryByRef(m_ItemParameterList);
		}

		#region Static Information

		/// <summary>
		/// Synchronization lock object for manipulating the static dictionaries
		/// from multiple instances of this object.
		/// </summary>
		protected static Object TheLock = new Object();

		/// <summary>
		/// Static lookup dictionary of IParameters whose keys are ItemIds used to build the collection 
		/// of tunable parameters from the lower level library.
		/// </summary>
		protected static Dictionary<ItemId, IParameterReader> TheItemParameterList = new Dictionary<ItemId, IParameterReader>();

		/// <summary>
		/// Static lookup dictionary of IParameters whose values are ItemIds used to build the collection 
		/// of tunable parameters from the lower level library.
		/// </summary>
		protected static Dictionary<IParameterReader, ItemId> TheParameterItemList = new Dictionary<IParameterReader, ItemId>();

		/// <summary>
		/// Static lookup dictionary used to keep track of all the settings created.
		/// The key is the ItemID of the respective setting.
		/// </summary>
		protected static Dictionary<ItemId, IInitializedSetting> TheInitializedSettings = new Dictionary<ItemId, IInitializedSetting>();

		#endregion

		#region Local Instance Information

		/// <summary>
		/// Used to lock access to local instance dictionaries (between threads).
		/// </summary>
		protected Object m_Lock = new Object();

		/// <summary>
		/// Tracks CmdHandler's initialization state.
		/// </summary>
		protected InitStatus m_Complete = InitStatus.NOT_INITIALIZED;

		/// <summary>
		/// Keeps track of the devices to be initialized.
		/// </summary>
		protected Dictionary<ItemId, InitStatus> m_ItemInitList = new Dictionary<ItemId, InitStatus>();

		/// <summary>
		/// The object to lock to synchronization critical regions in this class.
		/// </summary>
		protected Object m_InitObject = new Object();

		/// <summary>
		/// The reference to the VirutalDeviceCommandProcessor which is used to send
		/// Initialization Commands.
		/// </summary>
		protected VirtualDeviceCommandProcessor m_VdCommandProcessor;

		/// <summary>
		/// Synchronization event that is set after initialization of the virtual devices has finished
		/// </summary>
		protected ManualResetEvent m_synchEvent;

		/// <summary>
		/// Local instance lookup dictionary of IParameters whose keys are ItemIds used to build the collection 
		/// of tunable parameters from the lower level library.
		/// </summary>
		protected Dictionary<ItemId, IParameterReader> m_ItemParameterList = new Dictionary<ItemId, IParameterReader>();

		/// <summary>
		/// Local instance lookup dictionary of IParameters whose values are ItemIds used to build the collection 
		/// of tunable parameters from the lower level library.
		/// </summary>
		protected Dictionary<IParameterReader, ItemId> m_ParameterItemList = new Dictionary<IParameterReader, ItemId>();

		/// <summary>
		/// Local instance dictionary used to keep track of all the settings created.
		/// The key is the ItemID of the respective setting.
		/// </summary>
		protected Dictionary<ItemId, IInitializedSetting> m_InitializedSettings = new Dictionary<ItemId, IInitializedSetting>();

		/// <summary>
		/// The total number of init msgs sent in this class.
		/// </summary>
		protected Int64 m_TotalInitMsgSent;

		/// <summary>
		/// The total number of init msgs completed, regardless of the type of completion.
		/// </summary>
		protected Int64 m_TotalInitMsgCompleted;

		/// <summary>
		/// Check command handler initialization response on each virtual device
		/// </summary>
		/// <param name="sender">The virtual device that has been initialized</param>
		/// <param name="IdOfEvent">Event Id of notification</param>
		/// <param name="IdOfItem">The ItemId of the item</param>
		/// <param name="status">The status of the initialization</param>
		/// <param name="ReturnValue">The return value</param>
		/// <param name="ErrorInfo">Error information</param>
		protected abstract void _InitializationResponse(IVirtualDeviceCommandMessage sender, EventId IdOfEvent, ItemId IdOfItem, ErrorTypes status, System.Object ReturnValue, List<Exception> ErrorInfo);

		#endregion

		#region Event Handling Mechanisms

		/// <summary>
		/// Delegate for <see cref="OnInitialized">OnInitialized event</see>.
		/// </summary>
		/// <param name="sender">Reference to the command handler object that generated the event.</param>
		public delegate void DelegateCommandHandler(object sender);
		/// <summary>
		/// Raised when initialization of the virtual devices is complete.
		/// </summary>
		public DelegateCommandHandler OnInitialized;

		/// <summary>
		/// Adds key to value, or overwrites an existing differing value with a warning; an equal
		/// existing value is left untouched.
		/// </summary>
		private void _AddMapping<TK, TV>(string dictionary_name, IDictionary<TK, TV> dictionary, TK key, TV value)
		{
			if (!dictionary.ContainsKey(key))
				dictionary.Add(key, value);
			else if (!dictionary[key].Equals(value))
			{
				ExceptionHandling.Log(EventLogEntryType.Warning, String.Format("Replacing {0}[{1}].", dictionary_name, key));
				dictionary[key] = value;
			}
		}

		/// <summary>
		/// Helper function for initializing common data strored in the dictionaries
		/// outline above.
		/// </summary>
		/// <param name="item_id"></param>
		/// <param name="parameter"></param>
		/// <param name="setting"></param>
		protected bool _AddMappings(ItemId item_id, IParameterReader parameter, IInitializedSetting setting)
		{
			bool retval = false;

			// A null parameter or setting is logged and skipped, and the method returns false
			// without touching any dictionary.
			if (parameter == null)
				ExceptionHandling.Log(EventLogEntryType.Warning, String.Format("Unable to map {0} due to null parameter.", item_id),
					null, null, ExceptionHandling.DefaultFileName);
			else if (setting == null)
				ExceptionHandling.Log(EventLogEntryType.Warning, String.Format("Unable to map {0} due to null setting.", item_id),
					null, null, ExceptionHandling.DefaultFileName);
			else
			{
				// Only full IParameter objects can carry the item id string; read-only readers are
				// stored without it.
				IParameter p = parameter as IParameter;
				if (p != null)
					p.ItemIdString = item_id.ToString();

				// Dictionary.Add throws on a duplicate ItemId or parameter, so each item may be
				// mapped only once per instance.
				lock (this.m_Lock) //Critical Region
				{
					//Stash Tunable parameters
					this.m_ItemParameterList.Add(item_id, parameter);

					//Stash Tunable settings
					this.m_ParameterItemList.Add(parameter, item_id);

					//Stash epxanded settings
					this.m_InitializedSettings.Add(item_id, setting);
				}

				// The static dictionaries are shared by all instances, so an item mapped by
				// another handler also throws here.
				lock (TheLock) //Critical Region
				{
					//Stash Tunable parameters
					TheItemParameterList.Add(item_id, parameter);

					//Stash Tunable settings
					TheParameterItemList.Add(parameter, item_id);

					//Stash expanded settings
					TheInitializedSettings.Add(item_id, setting);
				}

				retval = true;
			}

			return retval;
		}

		/// <summary>
		/// Sends an initialization command to every virtual device in <see cref="m_ItemInitList"/>
		/// and waits until initialization is complete or a fatal error occurs.
		/// </summary>
		protected virtual void _CommonInitHandler()
		{
			// guard against bugs in the IAL by excluding this if the IAL is null
			if (this.m_VdCommandProcessor == null)
				return;

			VirtualDeviceInitCommand vdc;
			bool status;

			// List of ItemIds whose init message could not be sent
			List<ItemId> UnsupportedItems = new List<ItemId>();

			// Subscribed before any message is sent so an unsupported reply arriving early still
			// marks its item.
			m_VdCommandProcessor.OnItemNotSupported += new VirtualDeviceUnsupportedResponse(_UnsupportedItemResponse);

			//Send initialization command to all of the virtual device layers (over a copy of the
			// ids: replies on other threads mark their items in the list while the loop still runs)
			foreach (ItemId id in new List<ItemId>(m_ItemInitList.Keys))
			{
				// Create a command and sign up for the response (event)
				vdc = new VirtualDeviceInitCommand(id, new VirtualDeviceResponse(this._InitializationResponse));

				// pass the IdOfEvent to the VirtualDeviceCommandProcessor
				// This causes the messages returned from that point forward to contain the ErrorInfo that can be logged
				m_VdCommandProcessor.AddErrorInfo(vdc.IdOfEvent);

				// Send the message request.
				status = m_VdCommandProcessor.SendMessage(vdc);

				// if status is true, message was submitted successfully; otherwise
				// the message was not submitted because it is not supported by the object
				if (status == false)
				{
					// Items the processor refused are marked under the lock after the loop, not
					// while m_ItemInitList is being enumerated.
					UnsupportedItems.Add(id);
				}
				else // message was sent
				{
					// Interlocked because init responses may be counted on other threads.
					Interlocked.Increment(ref m_TotalInitMsgSent);

					ExceptionHandling.Log(EventLogEntryType.Information,
								string.Format("{0} should be supported. Initialization message sent.", id),
								null, null, ExceptionHandling.DefaultFileName);
				}// else valid item
			}// for each item

			ExceptionHandling.Log(EventLogEntryType.Information,
				String.Format("{0} Virtual Device Init messages were sent.", Interlocked.Read(ref m_TotalInitMsgSent)),
				null, null, ExceptionHandling.DefaultFileName);

			StringBuilder s;
			// Shares m_InitObject with _UnsupportedItemResponse so the status table and completion
			// check are not raced.
			lock (m_InitObject) // Critial region
			{
				//Flag "not supported" items
				foreach (ItemId id in UnsupportedItems)
				{
					s = new StringBuilder();

					s.AppendFormat("{0} is unsupported. Failed to detect presence of hardware.", id);

					ExceptionHandling.Log(EventLogEntryType.Information, s.ToString(),
						null, null, ExceptionHandling.DefaultFileName);

					// m_ItemInitList is modified from possibly multiple threads,
					// so synchronization is required to protect it.
					this.m_ItemInitList[id] = InitStatus.NOT_SUPPORTED;
				}

				// If no items remain uninitialized, initialization is complete
				if (!m_ItemInitList.ContainsValue(InitStatus.NOT_INITIALIZED))
				{
					ExceptionHandling.Log(EventLogEntryType.Information,
					"Initialization/Finalization: Virtual Devices are Initialized (occurred in Common Init Handler)",
					null, null, ExceptionHandling.DefaultFileName);

					m_Complete = InitStatus.INITIALIZED;

					// signal others of initialization completion
					if (OnInitialized != null)
						OnInitialized(this);
				}
			}

			// Polls every 50 ms; the wait ends only when a response handler marks completion or
			// the processor reports a fatal error.
			while (m_Complete == InitStatus.NOT_INITIALIZED && !m_VdCommandProcessor.FatalError)
				//Suspend the thread until initialization is complete or unless it is aborted first.
				Thread.Sleep(50);

			//We're all done initializing here, so signal the synchronization event.
			if (this.m_synchEvent != null)
				this.m_synchEvent.Set();

			// Fatal error takes priority: the method throws even though the synchronization event
			// was already set.
			if (m_VdCommandProcessor.FatalError)
			{
				throw new ApplicationException("Fatal Error occurred during initialization of the service.");
			}
		}

		/// <summary>
		/// Handler for the processor's OnItemNotSupported event; may run on another thread while
		/// initialization waits.
		/// </summary>
		protected virtual void _UnsupportedItemResponse(ItemId IdOfItem)
		{
			StringBuilder msg = new StringBuilder();
			msg.AppendFormat("Unsupported Response: {0}. Virtual Device failed to initialize itself with underlying hardware.", IdOfItem);
			ExceptionHandling.Log(EventLogEntryType.Warning, msg.ToString(),
				null, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);

			lock (this.m_InitObject)  // Critical area
			{
				// Make sure that we notify others if this was the last element needing initialization
				this.m_ItemInitList[IdOfItem] = InitStatus.NOT_SUPPORTED;

				// Now check to see if we can signal an end to initialization
				if (!m_ItemInitList.ContainsValue(InitStatus.NOT_INITIALIZED))
				{
					ExceptionHandling.Log(EventLogEntryType.Information,
					"Initialization/Finalization: Virtual Devices are Initialized (in Unsupported Response)",
					null, null, ExceptionHandling.DefaultFileName);

					m_Complete = InitStatus.INITIALIZED;

					// signal others of initialization completion
					if (OnInitialized != null)
						OnInitialized(this);
				}
			}
		}

		#endregion
	}// class GenericCommandHandler
}//namespace Intel.PerfTune.CmdHandler
