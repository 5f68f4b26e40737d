using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Utilities = Intel.Utilities;
using Public = Intel.PerfTune.Public;
using CommonDefs = Intel.PerfTune.CommonDefs;
using Intel.PerfTune.VirtualDevices;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.ServerUtilities.XMP;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.PerfTune.ServerUtilities.ProcessorDetails;
using FullControl = Intel.PerfTune.FullControl;
using Intel.GenericParameters.Input;
using Intel.PerfTune.CommonDefs;
using Intel.Utilities;

namespace Intel.PerfTune.CmdHandler
{	
	/// <summary>
	/// Handler class to handle Manual Tuning
	/// </summary>
	public partial class ManualTuningHandler : GenericCommandHandler, ITuningFunctions
	{
		#region Protected Members
			/// <summary>M:
			/// Initialized setting that will be used to update the final PT Config
			/// </summary>
			/// <param name="mtp">Memory timing parameter to which the setting needs to be added</param>
			/// <param name="initSetting">Initialized setting</param>
			/// <returns>None</returns>
			protected void _AddTimingParameter<T> (PerfTune.Public.MemoryTimingParameters mtp, PerfTune.CommonDefs.IInitializedSetting<T> initSetting) where T : IComparable
            {
                // Add the ACTIVE Value of the setting to SystemMemoryTiming
                T current_value;
                // The snapshot takes the boot-time value when a reboot is pending, so it reflects
                // what will run after the committed change takes effect.
                if (initSetting.IsRebootRequired == false)
                {
                    current_value = initSetting.Value;
                }
                else
                {
                    // When a reboot is required for a commit, we want to capture the new committed value in our snapshot.
                    current_value = (T)initSetting.ValueOnBoot;
                }
                m_ManualTune.MemoryTiming.SystemMemoryTiming.AddTimingParameter<T> (mtp, current_value);
            }

			/// <summary>
			/// Callback that is called when the proposed_value of a Plugin item is to be updated
			/// </summary>
			/// <param name="sender">Sender of the message</param>
			/// <param name="IdOfEvent">EventId of the Event that resulted in the status encapsulated by this parameter.</param>
			/// <param name="IdOfItem">ItemId of the Item that was the target of the event command message.</param>
			/// <param name="status">VirtualDeviceCommandResult value describing the outcome.</param>
			/// <param name="ReturnValue">The object returned from the device in response to the command message.</param>
			/// <param name="ErrorInfo">A list of any error info collected in response to the command message.</param>
			/// <returns>None</returns>
			protected void _ProposedValueUpdate (IVirtualDeviceCommandMessage sender, EventId IdOfEvent,
											   ItemId IdOfItem,
											   ErrorTypes status, object ReturnValue, List<Exception> ErrorInfo)
			{
				IMeter target_meter;
				IParameter target_setting;

				// Only items that resolve to a setting can take a derived proposed value; a
				// meter-only item throws.
				HwMonitorHandler.GetRemotedInterface (IdOfItem, out target_meter, out target_setting);

				if (null == target_setting)
				{
					throw new Exception ("Non-Derived Setting not supported by the _ProposedValueUpdate Method: " + IdOfItem.ToString ());
				}

				((IParameterProposedValue) target_setting).Value = (IComparable) ReturnValue; // Emits OnProposedValueChanged.
			}

			/// <summary>
			/// Helper function to SendTuningMessage
			/// 
			/// This helper function forwards to either _SendApplyMessage () or
			/// _SendCommitMessage ().
			/// </summary>
			/// <returns>True if the messages were dispatched. False if not.</returns>
			/// <param name="item">The Id of the item being manually tuned.</param>
			/// <param name="value">The value to be committed, wher appropriate. Else NULL.</param>
			/// <param name='caller_context'>The caller_context integer parameter value which was passed to VirtualDeviceCommandProcessor.SendMsg ().</param>
			/// <param name="apply">True if Apply was requested, False if commit was requested.</param>
			/// <param name="callback">The callback handler</param>
			protected bool _SendTuningMessage (ItemId item, bool apply, IComparable value, System.Threading.WaitCallback callback, IReturnValue<bool> caller_context)
			{
				bool block = false;

				// Apply and commit are exclusive per call; an item lacking the requested
				// capability throws rather than returning false.
				if ((m_InitializedSettings[item].ApplySupported == true) && (apply == true))
				{
					block = _SendApplyMessage (item, value, callback, caller_context);
				}
				else if ((m_InitializedSettings[item].CommitSupported == true) && (apply == false))
				{
					block = _SendCommitMessage (item, value, callback, caller_context);
				}
				else
				{
					if (apply == true)
						throw new Exception ("Specified item does not support APPLY");
					else
						throw new Exception ("Specified item does not support COMMIT");
				}

				return block;
			}

			/// <summary>
			/// Function to check if the item being requested is within constraints
			/// </summary>
			/// <param name="item_id">ItemId of the Parameter that is being tuned</param>
			/// <param name="newvalue">The new requested value of the item</param>
			/// <returns> true if the new value is within constraints and valid</returns>
			protected bool _WithinConstraints (ItemId item_id, object newvalue)
			{
				float mem_clk_mhz;
				int sys_mem_clk_mhz;
				bool min_requirement = false;
				switch (item_id)
				{
				case ItemId.CpuMultiplier:
					// Both speeds are built from proposed values, with the item being checked
					// replaced by newvalue. Example: host clock 100 and multiplier 35.0 give 3500
					// for the CPU; 100 * 4 / ratio 2 / divisor 1 gives 200 for memory.
					mem_clk_mhz = (m_ItemParameterList[ItemId.HostClockFrequencyMhz] as IParameter <int>).ProposedValue * (float) newvalue;
					// Integer division truncates at each step, so the result is rounded down; a
					// zero ratio or divisor throws DivideByZeroException.
					sys_mem_clk_mhz = (m_ItemParameterList[ItemId.HostClockFrequencyMhz] as IParameter <int>).ProposedValue * 4 /
						(m_ItemParameterList[ItemId.MemoryRatio] as IParameter <int>).ProposedValue /
						(m_ItemParameterList[ItemId.MemoryDivisor] as IParameter <int>).ProposedValue;
					break;
				case ItemId.HostClockFrequencyMhz:
					mem_clk_mhz = (int) newvalue * (m_ItemParameterList[ItemId.CpuMultiplier] as IParameter <float>).ProposedValue;
					sys_mem_clk_mhz = (int) newvalue * 4 /
						(m_ItemParameterList[ItemId.MemoryRatio] as IParameter <int>).ProposedValue /
						(m_ItemParameterList[ItemId.MemoryDivisor] as IParameter <int>).ProposedValue;
					break;
				case ItemId.MemoryRatio:
					mem_clk_mhz = (m_ItemParameterList[ItemId.HostClockFrequencyMhz] as IParameter <int>).ProposedValue * (m_ItemParameterList[ItemId.CpuMultiplier] as IParameter <float>).ProposedValue;
					sys_mem_clk_mhz = (m_ItemParameterList[ItemId.HostClockFrequencyMhz] as IParameter <int>).ProposedValue * 4 /
						(int) newvalue /
						(m_ItemParameterList[ItemId.MemoryDivisor] as IParameter <int>).ProposedValue;
					break;
				case ItemId.MemoryDivisor:
					mem_clk_mhz = (m_ItemParameterList[ItemId.HostClockFrequencyMhz] as IParameter <int>).ProposedValue * (m_ItemParameterList[ItemId.CpuMultiplier] as IParameter <float>).ProposedValue;
					sys_mem_clk_mhz = (m_ItemParameterList[ItemId.HostClockFrequencyMhz] as IParameter <int>).ProposedValue * 4 /
						(m_ItemParameterList[ItemId.MemoryRatio] as IParameter <int>).ProposedValue /
						(int) newvalue;
					break;
				default:
					mem_clk_mhz = (m_ItemParameterList[ItemId.HostClockFrequencyMhz] as IParameter <int>).ProposedValue * (m_ItemParameterList[ItemId.CpuMultiplier] as IParameter <float>).ProposedValue;
					sys_mem_clk_mhz = (m_ItemParameterList[ItemId.HostClockFrequencyMhz] as IParameter <int>).ProposedValue * 4 /
						(m_ItemParameterList[ItemId.MemoryRatio] as IParameter <int>).ProposedValue /
						(m_ItemParameterList[ItemId.MemoryDivisor] as IParameter <int>).ProposedValue;
					break;
				}

				// Check if constraints are present, And check if the constraints are valid
				if (false == m_Constraints.ContainsKey (ConstraintTypes.CpuSpeed))
					min_requirement = true;
				else if (mem_clk_mhz > (float) m_Constraints[ConstraintTypes.CpuSpeed])
					min_requirement = true;

				if (m_Constraints.ContainsKey (ConstraintTypes.SystemMemorySpeed) &&
					(sys_mem_clk_mhz <= (int) m_Constraints[ConstraintTypes.SystemMemorySpeed]))
					min_requirement = false;


				return min_requirement;
			}

			/// <summary>
			/// Callback that is called on the Change of a value of an item that another is dependant on
			/// </summary>
			/// <param name="id">The Changed Item</param>
			/// <param name="changedValue">The Changed Item's value</param>
			/// <returns>None</returns>
			protected void _OnDependencyValueChanged (ItemId changedItem, IComparable changedValue)
			{
				IParameterReader parameterDependant;
				try
				{

					parameterDependant = null;
					IParameterReader parameterChanged = null;
					IInitializedSetting initSettingDependant = null;
					// Any exception from this switch, including the default case for an unknown
					// item, is logged as a warning and swallowed, so a dependency failure never
					// aborts the propose that triggered it.
					switch (changedItem)
					{
					case ItemId.OverrideGlobalMemoryFrequency:
						bool overrideMemoryMultiplier = Convert.ToBoolean (changedValue);
						// The indexer throws KeyNotFoundException when the item has no dependency
						// entry; that exception is caught below and logged.
						List<ItemId> itemsDependentOnOverrideMemoryMultiplier = m_ItemDepedentDictionary[changedItem];
						if ((null != itemsDependentOnOverrideMemoryMultiplier) && (0 < itemsDependentOnOverrideMemoryMultiplier.Count))
						{
							foreach (ItemId item in itemsDependentOnOverrideMemoryMultiplier)
							{
								m_ItemParameterList.TryGetValue (item, out parameterDependant);
								m_InitializedSettings.TryGetValue (item, out initSettingDependant);
								if ((null != parameterDependant) && (null != initSettingDependant)) // null initSetting implies item is not exposed through the Tuning Interface
								{
									// Apply the value change upon change to the ProposedValue of the item.
									(parameterDependant as IParameter).ProposedValue = (parameterDependant as IParameter).Value;
									// Enable/Disable the VALUE/ON-BOOT-VALUE of the item based on the value of the changed item and the capability of the item
									#pragma warning disable 618
									(parameterDependant as IParameter).IsValueWritable = overrideMemoryMultiplier && initSettingDependant.IsValueWritable;  
									#pragma warning restore 618  
								}
							}
						}
						break;
					case ItemId.UncoreMultiplier:
						float uncoreMultiplier = (float) changedValue;
						List<ItemId> itemsDependentOnUNCOREMULTIPLIER = m_ItemDepedentDictionary[changedItem];
						if ((null != itemsDependentOnUNCOREMULTIPLIER) && (0 < itemsDependentOnUNCOREMULTIPLIER.Count))
						{
							if (itemsDependentOnUNCOREMULTIPLIER.Contains(ItemId.MemoryMultiplier))
							{
								foreach (ItemId item in itemsDependentOnUNCOREMULTIPLIER)
								{
									if (item == ItemId.MemoryMultiplier)
									{
										m_ItemParameterList.TryGetValue(item, out parameterDependant);
										m_ItemParameterList.TryGetValue(changedItem, out parameterChanged);
										if ((null != parameterDependant) && (null != parameterChanged))
										{
											// Apply the value change upon change to the ProposedValue of the item.
											float maxMemoryMultiplier = ProcessorDetails.GetMaximumMemoryMultiplier((float)parameterChanged.ProposedValue);
											if (TypeHelperFunctions.CompareNumericIComparable(parameterDependant.DataType, parameterDependant.ProposedValue, maxMemoryMultiplier) > 0)
											{
												int currentIndex = (parameterDependant as IParameterDiscrete).SupportedValues.IndexOf(parameterDependant.ProposedValue);
												// Walks downward from the current index to the first
												// supported value not above the maximum. If the
												// value is absent, IndexOf returns -1 and the loop
												// stops at once; running past index 0 gives a
												// negative index, which the Count check below does
												// not catch.
												for (; (currentIndex < (parameterDependant as IParameterDiscrete).SupportedValues.Count) && (TypeHelperFunctions.CompareNumericIComparable(parameterDependant.DataType, (parameterDependant as IParameterDiscrete).SupportedValues[currentIndex], maxMemoryMultiplier) > 0); currentIndex--);
												if (currentIndex >= (parameterDependant as IParameterDiscrete).SupportedValues.Count)
													throw new Exception("No acceptable value was found for the Memory Multiplier due to the change in the Uncore Multiplier and the type of processor");
												(parameterDependant as IParameter).ProposedValue = (parameterDependant as IParameterDiscrete).SupportedValues[currentIndex];
											}
										}
										else
										{
											ExceptionHandling.Log(EventLogEntryType.Warning, "Platform BIOS is expected to handle necessary changes to the Memory Multiplier after a change to the Uncore Multiplier from XTU when the Uncore Multiplier is not exposed through the XTU BIOS Interface.");
										}
									}
								}
							}
							else
							{
								ExceptionHandling.Log(EventLogEntryType.Error, string.Format("Unexpected dependency (ItemId: {0} encountered for ItemId: {1}", ItemId.MemoryMultiplier, changedItem));
							}
						}
						break;
					case ItemId.MemoryMultiplier:
						float memoryMultiplier = (float)changedValue;
						List<ItemId> itemsDependentOnMEMORYMULTIPLIER = m_ItemDepedentDictionary[changedItem];
						if ((null != itemsDependentOnMEMORYMULTIPLIER) && (0 < itemsDependentOnMEMORYMULTIPLIER.Count))
						{
							if (itemsDependentOnMEMORYMULTIPLIER.Contains(ItemId.UncoreMultiplier))
							{
								foreach (ItemId item in itemsDependentOnMEMORYMULTIPLIER)
								{
									if (item == ItemId.UncoreMultiplier)
									{
										m_ItemParameterList.TryGetValue(item, out parameterDependant);
										m_ItemParameterList.TryGetValue(changedItem, out parameterChanged);
										if ((null != parameterDependant) && (null != parameterChanged))
										{
											// Apply the value change upon change to the ProposedValue of the item.
											float minUncoreMultiplier = ProcessorDetails.GetMinimumUncoreMultiplier((float)parameterChanged.ProposedValue);
											if (TypeHelperFunctions.CompareNumericIComparable(parameterDependant.DataType, parameterDependant.ProposedValue, minUncoreMultiplier) < 0)
											{
												int currentIndex = (parameterDependant as IParameterDiscrete).SupportedValues.IndexOf(parameterDependant.ProposedValue);
												// Walks upward from the current index to the first
												// supported value not below the minimum; running off
												// the end leaves currentIndex equal to Count, which
												// the check below turns into an exception.
												for (; (currentIndex < (parameterDependant as IParameterDiscrete).SupportedValues.Count) && (TypeHelperFunctions.CompareNumericIComparable(parameterDependant.DataType, (parameterDependant as IParameterDiscrete).SupportedValues[currentIndex], minUncoreMultiplier) < 0); currentIndex++);
												if (currentIndex >= (parameterDependant as IParameterDiscrete).SupportedValues.Count)
													throw new Exception("No acceptable value was found for the Uncore Multiplier due to the change in the Memory Multiplier and the type of processor");
												(parameterDependant as IParameter).ProposedValue = (parameterDependant as IParameterDiscrete).SupportedValues[currentIndex];
											}
										}
										else
										{
											ExceptionHandling.Log(EventLogEntryType.Warning, "Platform BIOS is expected to handle necessary changes to the Uncore Multiplier after a change to the Memory Multiplier from XTU when the Uncore Multiplier is not exposed through the XTU BIOS Interface.");
										}
									}
								}
							}
							else
							{
								ExceptionHandling.Log(EventLogEntryType.Error, string.Format("Unexpected dependency (ItemId: {0} encountered for ItemId: {1}", ItemId.UncoreMultiplier, changedItem));
							}
						}
						break;
					default:
						throw new Exception ("Unhandled dependency value change update requested: " + changedItem.ToString ());
					}
				}
				catch (Exception e)
				{
					string msg = "Changed Item not found for dependancy value changed: " + changedItem.ToString ();
					ExceptionHandling.Log (EventLogEntryType.Warning, msg, e);
				}
			}

			/// <summary>
			/// Callback that is called on the Change of a Propsed value of an item
			/// </summary>
			/// <param name="sender">Sender of the update request</param>
			/// <param name="new_value">The new requested value of the item</param>
			/// <returns>None</returns>
			protected void _OnParameterProposedValueChanged<T> (IParameterReader<T> sender, T new_value) where T : IComparable
			{
				ExceptionHandling.Log (EventLogEntryType.Information, string.Format ("PROPOSE ({0}, {1})... ENTER/WAIT-ENTER", (sender as IParameter).ItemIdString, new_value));
				// If this item is a prereq for any other item, recompute those items
				List<ItemId> derived_items = null;
				// Derived items and dependencies are recomputed only once initialization is
				// complete, so proposes made during setup do not cascade.
				if (InitStatus.INITIALIZED == m_Complete)
				{
					derived_items = m_VdCommandProcessor.GetItemsDerivedFrom (m_ParameterItemList[sender]);
					// If the state is not complete, then do not notify other items about the changes.
					// cache the values to avoid overwriting a previous layer of indexed proposes.
					// do this only at the top of the stack.

					// If a Transaction applying to this item is already in progress, wait for
					// it to complete before making the next requested change. 
					do
					{
						bool block = false;

						// if not, check ApplyCommitTransaction List
						lock (m_Transactions) // This is basically a WaitOnOutstandingTransactions () partial implementation.
						{
							foreach (ApplyCommitTransaction apply_commit in m_Transactions)
							{
								if (apply_commit.PendingACCountRead (m_ParameterItemList[sender]) > 0)
								{
									block = true;
								}
								foreach (ItemId parm in derived_items)
								{
									if (apply_commit.PendingACCountRead (parm) > 0)
									{
										block = true;
									}
								}
								if (block == true)
									break;
							}
							ExceptionHandling.Log (EventLogEntryType.Information, string.Format ("PROPOSE ({0}, {1})... WAIT-EXIT", (sender as IParameter).ItemIdString, new_value));
							if (block == false)
							{
								// Evaluate affected dependencies for the item in question.
								if ((null != derived_items) && (0 < derived_items.Count))
								{
									foreach (ItemId individualDerivedItem in derived_items)
									{
										// For each derived item, query all of their dependencies.
										Dictionary<ItemId, IComparable> itemDependencyDictionary = new Dictionary<ItemId, IComparable>();
										List<ItemId> derivedDependencies = m_VdCommandProcessor.GetDerivedItemDependencies (individualDerivedItem);
										for (int i = 0; i < derivedDependencies.Count; i++)
										{
											// Only initialized dependencies are passed in; if none
											// are initialized, no recompute message is sent for
											// that derived item.
											if (m_ItemInitList.ContainsKey(derivedDependencies[i]) && m_ItemInitList[derivedDependencies[i]] == InitStatus.INITIALIZED)
											{
												itemDependencyDictionary.Add(derivedDependencies[i], m_ItemParameterList[derivedDependencies[i]].ProposedValue); // cached!
											}
										}
										// Query the item for its new value based on its dependancies.
										if (itemDependencyDictionary.Count != 0)
										{
											VirtualDeviceCalculateDerivedValueCommand msg = new VirtualDeviceCalculateDerivedValueCommand (individualDerivedItem, _ProposedValueUpdate, itemDependencyDictionary);
											m_VdCommandProcessor.AddErrorInfo (msg.IdOfEvent);
											// The recompute is asynchronous; _ProposedValueUpdate
											// later writes the result, which raises another
											// proposed-value change for the derived item.
											if (m_VdCommandProcessor.SendMessage (msg) == false)
											{
												throw new CommonDefs.VirtualDeviceException (CommonDefs.VirtualDeviceException.GetMessageFailedToSend (msg.IdOfItem, msg));
											}
										}
									}
									HwMonitorHandler.UpdateHardwareMonitors(HwMonitorHandler.UpdateHardwareMonitorFlags.DerivedSettings); // Update derived readback sensor settings on change to provide responsiveness
								}
								if (null != m_ManualTune.XmpSupport.SelectedProfile)
								{
									m_Xmp.OnProposedValueChange(sender);
								}
								// Only items that others depend on are passed on to
								// _OnDependencyValueChanged; for any other item this loop does
								// nothing.
								foreach (ItemId id in m_ItemDepedentDictionary.Keys)
								{
									if (id == m_ParameterItemList[sender])
									{
										_OnDependencyValueChanged(id, new_value);
									}
								}
							}
						}
						// Blocked: the lock is released first, then the thread sleeps
						// _PendingACSleep and retries; the loop never times out, so a transaction
						// whose pending count never drops holds this propose forever.
						if (block == true)
						{
							// If so, check Tuning ACTION in progress status.
							Thread.Sleep (_PendingACSleep); // Delay allows ApplyCommitTransaction.AppleCommitCB () to return, and the ACTION to be updated so the recursion below will complete.
							continue; // and try again.
						}
						break; // From do while loop.
					} while (true);
				}
				ExceptionHandling.Log (EventLogEntryType.Information, string.Format ("PROPOSE ({0}, {1})... EXIT", (sender as IParameter).ItemIdString, new_value));
			}
		#endregion

		#region Public Properties
			#region ManualTuneSummary 
				/// <summary>M:
				/// Helper function for InitSummary.
				/// </summary>
				/// <param name="p">The parameter to be retrieved</param>
				/// <param name="f">The appropriate SummaryFeatues name of the summary value.</param>
				/// <returns></returns>
				private void _AssignSummaryIdString (IParameter p, SummaryFeatures f)
				{
					if ((null != p) && (null == p.ItemIdString))
					{
						p.ItemIdString = f.ToString ();
					}
				}

			#endregion ManualTuneSummary

			#region ManualTuneSummary
			/// <summary>
			/// Summary parameter to list the synopsis of all active settings
			/// </summary>
			public void InitSummary()
			{
				// The writer lock waits indefinitely and is always released in the finally block.
				m_ManualTune.AcquireWriterLock (int.MaxValue);
				try
				{
					if (m_InitializedSettings.ContainsKey (ItemId.HostClockFrequencyMhz))
					{
						// System memory speed is shown only when the host clock is present and a
						// ratio or multiplier exists to scale it.
						if (m_InitializedSettings.ContainsKey(ItemId.MemoryRatio) ||
							m_InitializedSettings.ContainsKey(ItemId.MemoryMultiplier))
						{
							m_ManualTune.EnableFeature (SummaryFeatures.SystemMemoryMhz, true);
							_AssignSummaryIdString (m_ManualTune.Summary.SystemMemoryMhz, SummaryFeatures.SystemMemoryMhz);
							m_ManualTune.AddSummaryInfo<float> (m_ManualTune.Summary.SystemMemoryMhz, false);
						}
						m_ManualTune.EnableFeature (SummaryFeatures.HostClockFrequency, true);
                        _AssignSummaryIdString(m_ManualTune.Summary.HostClockFrequencyMhz as IParameter, SummaryFeatures.HostClockFrequency);
                        m_ManualTune.AddSummaryInfo<float>(m_ManualTune.Summary.HostClockFrequencyMhz as IParameter<float>, false);
					}
					if (m_InitializedSettings.ContainsKey (ItemId.CacheRatio))
					{
						m_ManualTune.EnableFeature (SummaryFeatures.CacheRatio, true);
					}
					if (m_InitializedSettings.ContainsKey (ItemId.CpuMultiplier))
					{
						m_ManualTune.EnableFeature (SummaryFeatures.MaxCpuSpeed, true);
						m_ManualTune.EnableFeature (SummaryFeatures.CpuSpeed, true);
						_AssignSummaryIdString (m_ManualTune.Summary.CpuSpeed, SummaryFeatures.CpuSpeed);
						m_ManualTune.AddSummaryInfo<float> (m_ManualTune.Summary.CpuSpeed, false);
					}
					// QpiHost platforms show turbo, QPI and uncore speeds; every other platform
					// shows the system bus speed instead.
					if (PlatformDetection.GetPlatformType() == PlatformDetection.Platform.QpiHost)
					{
						if (m_InitializedSettings.ContainsKey(ItemId.IA0FreqLimitCoreCount) ||
							m_InitializedSettings.ContainsKey(ItemId.IA1FreqLimitCoreCount) ||
							m_InitializedSettings.ContainsKey(ItemId.IA2FreqLimitCoreCount) ||
							m_InitializedSettings.ContainsKey(ItemId.IA3FreqLimitCoreCount))
						{
							if (m_InitializedSettings.ContainsKey(ItemId.HostClockFrequencyMhz))
							{
								m_ManualTune.EnableFeature (SummaryFeatures.MaxTurboCpuSpeed, true);
								_AssignSummaryIdString (m_ManualTune.Summary.MaxTurboCpuSpeed, SummaryFeatures.MaxTurboCpuSpeed);
								m_ManualTune.AddSummaryInfo<float> (m_ManualTune.Summary.MaxTurboCpuSpeed, false);
							}
						}
						if (m_InitializedSettings.ContainsKey (ItemId.QpiMultiplier) && m_InitializedSettings.ContainsKey (ItemId.HostClockFrequencyMhz))
						{
							m_ManualTune.EnableFeature (SummaryFeatures.QpiSpeed, true);
							_AssignSummaryIdString (m_ManualTune.Summary.QPISpeed, SummaryFeatures.QpiSpeed);
							m_ManualTune.AddSummaryInfo<float> (m_ManualTune.Summary.QPISpeed, false);
						}
						if (m_InitializedSettings.ContainsKey (ItemId.UncoreMultiplier) && m_InitializedSettings.ContainsKey (ItemId.HostClockFrequencyMhz))
						{
							m_ManualTune.EnableFeature (SummaryFeatures.UncoreSpeed, true);
							_AssignSummaryIdString (m_ManualTune.Summary.UncoreSpeed, SummaryFeatures.UncoreSpeed);
							m_ManualTune.AddSummaryInfo<float> (m_ManualTune.Summary.UncoreSpeed, false);
						}
					}
					else
					{
						m_ManualTune.EnableFeature (SummaryFeatures.SystemBusSpeed, true);
						_AssignSummaryIdString (m_ManualTune.Summary.SystemBusSpeed, SummaryFeatures.SystemBusSpeed);
						m_ManualTune.AddSummaryInfo<float> (m_ManualTune.Summary.SystemBusSpeed, false);
					}

				}
				finally
				{
					m_ManualTune.ReleaseWriterLock ();
				}
			}
			#endregion

		#endregion

		#region ITuningFunctions Members
			/// <summary>
			/// Subscription interface for the ptc.OnCurrentStateChanged event.
			/// </summary>
			/// <param operator="+=">
			/// PERO functions to be called when ptc.OnCurrentStateChanged
			/// occurs.
			/// </param>
			/// <param operator="-=">
			/// PTC functions currently registering as a Current State Changed
			/// Event receiver that will no longer wish to be notified.
			/// </param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability",
				"CA2004:RemoveCallsToGCKeepAlive",
				Justification="COM Object must be explicitly kept alive before being released for callback to callers OOB.")]
			public event DelegateCurrentStateChanged OnCurrentStateChanged
			{
				// Synchronized accessors lock on the instance, so add and remove cannot interleave
				// on the same handler.
				[MethodImpl(MethodImplOptions.Synchronized)]
				add
				{
					m_DelegateCurrentStateChanged = (DelegateCurrentStateChanged)Delegate.Combine(m_DelegateCurrentStateChanged, value);
				}
				[MethodImpl(MethodImplOptions.Synchronized)]
				remove
				{
					m_DelegateCurrentStateChanged = (DelegateCurrentStateChanged)Delegate.Remove(m_DelegateCurrentStateChanged, value);
				}
			}

			/// <summary>
			/// Interface to get the last committed value for the specified item.
			/// </summary>
			/// <param name="id">The id of the item for which the value is needed.</param>
			/// <returns>
			/// The value of the specified item as committed by our MSR
			/// devices, if any.
			/// </returns>
			public IComparable GetLastCommittedValue(ItemId id)
			{
				IParameterReader parameterReader = null;
				IComparable lastCommittedValue = null;
				if(m_ItemParameterList.TryGetValue(id, out parameterReader))
				{
					lastCommittedValue = m_ManualTune.GetLastCommittedValue(parameterReader);
				}

				return lastCommittedValue;
			}

			/// <summary>
			/// Interface to get the default value for the specified item.
			/// </summary>
			/// <param name="id">The id of the item for which the value is needed.</param>
			/// <returns>
			/// The default value of the specified item, if any.
			/// </returns>
			public IComparable GetDefaultValue(ItemId id)
			{
				IParameterReader parameterReader = null;
				IComparable lastCommittedValue = null;
				// This lookup goes through TheItemParameterList, not m_ItemParameterList; an
				// unknown id returns null.
				if (TheItemParameterList.TryGetValue(id, out parameterReader))
				{
					lastCommittedValue = m_ManualTune.GetDefaultValue(parameterReader);
				}

				return lastCommittedValue;
			}

			/// <summary>
			/// Subscription interface for the ptc.OnGetSystemStateSnapshot event.
			/// </summary>
			/// <param operator="+=">
			/// PERO functions to be called when ptc.OnGetSystemStateSnapshot
			/// occurs.
			/// </param>
			/// <param operator="-=">
			/// PTC functions currently registering for the ptc.OnGetSystemStateSnapshot
			/// events that will no longer wish to be called.
			/// </param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability",
				"CA2004:RemoveCallsToGCKeepAlive",
				Justification="COM Object must be explicitly kept alive before being released for callback to callers OOB.")]
			public event DelegatePropertyChanged<ManualTuningHandler, IDictionary<String, IComparable>> OnGetSystemStateSnapshot
			{
				[MethodImpl(MethodImplOptions.Synchronized)]
				add
				{
					m_DelegateValuesApplied = (DelegatePropertyChanged<ManualTuningHandler, IDictionary<String, IComparable>>) Delegate.Combine(m_DelegateValuesApplied, value);
				}
				[MethodImpl(MethodImplOptions.Synchronized)]
				remove
				{
					m_DelegateValuesApplied = (DelegatePropertyChanged<ManualTuningHandler, IDictionary<String, IComparable>>) Delegate.Remove(m_DelegateValuesApplied, value);
				}
			}

			/// <summary>
			/// Subscription interface for the ptc.OnGetExpectedSystemStateSnapshotOnNextBoot event.
			/// </summary>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability",
				"CA2004:RemoveCallsToGCKeepAlive",
				Justification="COM Object must be explicitly kept alive before being released for callback to callers OOB.")]
			public event DelegatePropertyChanged<ManualTuningHandler, IDictionary<String, IComparable>> OnGetExpectedSystemStateSnapshotOnNextBoot
			{
				[MethodImpl(MethodImplOptions.Synchronized)]
				add
				{
					m_DelegateValuesCommitted = (DelegatePropertyChanged<ManualTuningHandler, IDictionary<String, IComparable>>) Delegate.Combine(m_DelegateValuesCommitted, value);
				}
				[MethodImpl(MethodImplOptions.Synchronized)]
				remove
				{
					m_DelegateValuesCommitted = (DelegatePropertyChanged<ManualTuningHandler, IDictionary<String, IComparable>>) Delegate.Remove(m_DelegateValuesCommitted, value);
				}
			}

			/// <summary>
			/// Interface to get expected system state snapshot on next reboot.
			/// </summary>
			/// <param name="snapshot_on_next_boot">
			/// Parameter indicating whether the requested snapshot would be
			/// derived from the last known system state, or should reflect the
			/// state of the next boot when the caller initiated settings are
			/// in place.
			/// </param>
			/// <returns>
			/// a map of XML system configuration elements (CPU/Memory-Timings)
			/// to their current/expected-at-next-boot values.
			/// </returns>
			public SerializableDictionary<string, IComparable> GetSystemStateSnapshot(bool snapshot_on_next_boot)
			{
				SerializableDictionary<String, IComparable> snapshot = new SerializableDictionary<String, IComparable>();
				// Each snapshot type fills the new dictionary through its own event; with no
				// subscriber an empty dictionary is returned.
				if (snapshot_on_next_boot == false)
				{
					if (null != m_DelegateValuesApplied)
					{
						m_DelegateValuesApplied(this, snapshot);
					}
				}
				else
				{
					if (null != m_DelegateValuesCommitted)
					{
						m_DelegateValuesCommitted(this, snapshot);
					}
				}

				return snapshot;
			}
			
			/// <summary>
			/// Used to restore manual tune settings to default
			/// </summary>
			/// <returns>true if a reboot is required</returns>
			public bool RestoreSystemDefaults()
			{
				bool rebootRequired = false;
				if (null != m_ManualTune)
				{
					m_ManualTune.ResetProposedValue(ResetOperations.ToDefaultValues);
					// A commit is sent only when committed or instruction changes are dirty after
					// the reset; only that path reports that a reboot is required.
					if ((m_ManualTune.DirtyFlags & (DirtyFlags.Committed | DirtyFlags.Instruction)) > 0)
					{
						OnManualTuneCommit();
						rebootRequired = true;
					}
					// Waits for any queued transactions, including the commit above, before
					// returning.
					WaitOnOutstandingTransactions();
				}

				return rebootRequired;
			}
		#endregion // ITuningFunctions Members
	}
}
