/*
 * Describes one enumerated MSR setting as a table of value/hardware-pattern pairs held by the base
 * class, and turns that table into hardware command messages. Writing a value looks up its pattern
 * and emits one read-modify-write message per entry. Reading emits one read message per distinct
 * address, in ascending address order. GetValueFromData then expects the read results in that same
 * order, finds each entry's result by the position of its address in the sorted list, and returns
 * the first value whose entries all match. Commit is not supported and Continuous mode is
 * rejected.
 */
using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.DeviceData
{
   public class MsrItemData<T> : GenericSettingItemData<MsrSettingsInitData, T>, ISettingItemData<T> where T : struct, IComparable 
   {
      protected uint m_AddressEnum;
      protected List<MsrSettingsInitData> m_InitializationList = new List<MsrSettingsInitData>();

      #region ItemData Members      

      /// <summary>
      /// Constructor to set values in base - class 
      /// </summary>
      public MsrItemData(ItemId idOfItem, 
                         bool valueWritable,
                         bool rebootRequired,
                         SettingModes mode)
         : base(idOfItem, valueWritable, rebootRequired, mode) 
      {
         //no code
      }
      public override List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> GetInitializationMessage(Intel.PerfTune.HardwareAbstraction.HardwareCommandResponse hwResponse, object exceptionContext)
      {
         // Returns an empty list, so initializing this item sends no hardware commands.
         List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> li = new List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage>();
         return li;
      }

      public override List<HardwareAbstraction.IHardwareCommandMessage> GetApplyMessage(T appliedValue, Intel.PerfTune.HardwareAbstraction.HardwareCommandResponse hwResponse, object exceptionContext)
      {
         List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> li = new List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage>();

         GenericValueDataPair tempGeneric = GetInstance(appliedValue);
         // Index z selects the same entry from all three parallel arrays, so each message carries
         // one address with its own AND and OR masks. Each array property is rebuilt on every
         // access.
         for (int z = 0; z < tempGeneric.GenericSettingHardwareData.AddressEnum.Length; z++)
         {
            li.Add(new Intel.PerfTune.HardwareAbstraction.MsrReadModifyWriteCommandMessage(tempGeneric.GenericSettingHardwareData.AddressEnum[z], 
                                                                   tempGeneric.GenericSettingHardwareData.AndMasks[z],
                                                                   tempGeneric.GenericSettingHardwareData.OrMasks[z],
                                                                   hwResponse, exceptionContext));
         }
         return li;
      }

      public override List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> GetReadMessage(Intel.PerfTune.HardwareAbstraction.HardwareCommandResponse hwResponse, object exceptionContext)
      {
         List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> li = new List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage>();

         List<uint> addressEnumMasterList = _GetReadAddresses();

         for (int z = 0; z < addressEnumMasterList.Count; z++)
         {
            // One read message per distinct address; the order of this list is the order in which
            // GetValueFromData expects the read results.
            li.Add(new Intel.PerfTune.HardwareAbstraction.MsrReadCommandMessage(addressEnumMasterList[z], hwResponse, exceptionContext));
         }
         return li;
      }

      /// <summary>
      /// The addresses GetReadMessage reads, in the order of the values it reads.
      /// </summary>
      private List<uint> _GetReadAddresses()
      {
         List<uint> addressEnumMasterList = new List<uint>();
         // Collects address codes from every table value's entries and drops duplicates with a
         // linear Contains check. For example, values using addresses {5} and {3, 5} give [5, 3]
         // before sorting and [3, 5] after.
         foreach (GenericValueDataPair tempGeneric in m_Settings)
         {
            foreach (uint tempAddressEnum in tempGeneric.GenericSettingHardwareData.AddressEnum)
            {
               if (!addressEnumMasterList.Contains(tempAddressEnum))
               {
                  addressEnumMasterList.Add(tempAddressEnum);
               }
            }
         }
         //Sort the master list, to make sure that the reads do not go out of order as the list may not be built in an increasing order 
         addressEnumMasterList.Sort();
         return addressEnumMasterList;
      }

      public override List<Intel.PerfTune.HardwareAbstraction.IHardwareCommandMessage> GetCommitMessage(T commitSetting, Intel.PerfTune.HardwareAbstraction.HardwareCommandResponse hwResponse, object exceptionContext)
      {
         throw new Exception("MSR Devices do not support Commit messages");
      }


      /// <summary>
      /// Given an object of Set of VALUES - read for MSR devices as a simple ulong[] 
      /// ; return the IComparable value it corresponds to
      /// </summary>
      public override T GetValueFromData(object HardwareData)
      {
         // Accepts either an array of boxed read results, one per read address, or a single boxed
         // result.
         object[] rawDataCollection = HardwareData as object[];

         ulong[] localData;
         if (rawDataCollection != null)
         {
            localData = new ulong[rawDataCollection.Length];
            // Array.CopyTo unboxes each element into the ulong array and throws if an element is
            // not a boxed ulong.
            rawDataCollection.CopyTo(localData, 0);
         }
         else
         {
            localData = new ulong[1];
            // The unboxing cast needs exactly a boxed ulong; a different boxed numeric type or
            // null throws.
            localData[0] = (ulong)HardwareData;
         }


         bool allDevicesMatch = false;
         switch (m_Mode)
         {
            case SettingModes.Enumerated:
               {
                  // Each entry is matched against the value read at its address.
                  List<uint> readAddresses = _GetReadAddresses();
                  // The auto-mode value is tested before the table, so it wins whenever its
                  // pattern matches, even if a table value also matches.
                  if (m_AutoModeSetting != null)
                  {
                     allDevicesMatch = true;
                     foreach (MsrDataEntry kbcRoEntry in m_AutoModeSetting.GenericSettingHardwareData.hwValueEntries)
                     {
                        // The read result for an entry sits at the position of its address in the
                        // sorted read list. For example, with reads [3, 5], an entry for address 5
                        // is checked against localData[1].
                        bool matchingKbcResult = kbcRoEntry.CheckMatch(localData[readAddresses.IndexOf(kbcRoEntry.addressEnum)]);
                        if (!matchingKbcResult)
                        {
                           allDevicesMatch = false;
                        }
                     }

                     if (allDevicesMatch)
                     {
                        return m_AutoModeSetting.Value;
                     }
                  }

                  // Table values are tried in load order, and the first one whose entries all
                  // match is returned; a value with no entries matches trivially.
                  for (int j = 0; j < m_Settings.Count; j++)
                  {
                     allDevicesMatch = true;
                     foreach (MsrDataEntry kbcRoEntry in m_Settings[j].GenericSettingHardwareData.hwValueEntries)
                     {
                        bool matchingKbcResult = kbcRoEntry.CheckMatch(localData[readAddresses.IndexOf(kbcRoEntry.addressEnum)]);
                        if (!matchingKbcResult)
                        {
                           allDevicesMatch = false;
                        }
                     }

                     if (allDevicesMatch)
                     {
                        return m_Settings[j].Value;
                     }
                  }
               }
               break;

            case SettingModes.Continuous:
               {
                  throw new InvalidOperationException("MSR get value from data not implemented for Continuous mode settings");
               }

            default:
               {
                  throw new InvalidOperationException("Unhandled SettingsMode."); 
               }
         }

         // Reached in Enumerated mode when neither the auto-mode value nor any table value matches
         // the read data.
         throw new Exception("Data does not match any items in the MSR Device settings table.");
      }
      public override object Clone()
      {
         // The copy receives only the id, writability, reboot flag and mode that are passed to the
         // constructor.
         MsrItemData<T> returnValue = new MsrItemData<T>(IdOfItem,
                                                         IsValueWritable,
                                                         IsRebootRequired,
                                                         this.Mode);      
         return returnValue;
      }      
      #endregion
   }
}
