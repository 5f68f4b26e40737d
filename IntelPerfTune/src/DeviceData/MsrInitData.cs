/*
 * Holds the hardware side of one setting value: each MsrDataEntry pairs an address code with an
 * AND mask and an OR mask, and MsrSettingsInitData keeps an ordered list of these entries. The
 * masks serve two purposes. CheckMatch tests a read value against them, and the three parallel
 * array properties hand the same index-aligned triples to message builders. Entries compare by
 * value, and lists compare element by element, in order.
 */
using System;
using System.Collections.Generic;
using Intel.Utilities;

namespace Intel.PerfTune.DeviceData
{
   /// <summary>
   /// Needed to initialize MSRItemData class with new signatures during 
   /// construction 
   /// </summary>
   public class MsrDataEntry
   {
      public uint addressEnum;
      /// <summary>
      /// Selects the bits this entry owns; CheckMatch ignores all bits outside this mask.
      /// </summary>
      public ulong andMask;
      /// <summary>
      /// Holds the wanted bit pattern; only its bits that fall under andMask take part in
      /// CheckMatch.
      /// </summary>
      public ulong orMask;

      public MsrDataEntry(uint localAddrEnum, ulong localAndMask, ulong localOrMask)
      {
         addressEnum = localAddrEnum;
         andMask = localAndMask;
         orMask = localOrMask;
      }

      public bool CheckMatch(ulong testData)
      {
         bool returnValue = false;

         ulong localAndMask = (ulong)TypeHelperFunctions.ConvertNumericIComparable(typeof(ulong), andMask);
         ulong localOrMask = (ulong)TypeHelperFunctions.ConvertNumericIComparable(typeof(ulong), orMask);
         ulong localTestData = (ulong)TypeHelperFunctions.ConvertNumericIComparable(typeof(ulong), testData);

         // Matches when the masked bits of the read value equal the masked OR pattern. For
         // example, andMask 0xFF00 with orMask 0x1200 and testData 0x12AB gives 0x1200 on both
         // sides, so true; testData 0x13AB gives 0x1300 and false.
         if (((localAndMask & localTestData) == (localAndMask & localOrMask)))
         {
            returnValue = true;
         }
         return returnValue;
      }

      public override bool Equals(object obj)
      {
         MsrDataEntry kBCRO = obj as MsrDataEntry;

         if (ReferenceEquals(kBCRO, null))
         {
            return false;
         }

         // Entries are equal only when the address code and both masks all match, which keeps
         // Equals consistent with GetHashCode, since that combines the same three fields.
         if ((addressEnum.CompareTo(kBCRO.addressEnum) != 0) ||
             (andMask.CompareTo(kBCRO.andMask) != 0) ||
             (orMask.CompareTo(kBCRO.orMask) != 0))
         {
            return false;
         }
         return true;
      }
      public override int GetHashCode()
      {
         return (addressEnum.GetHashCode() ^
                 andMask.GetHashCode() ^
                 orMask.GetHashCode());
      }

      public static Boolean operator ==(MsrDataEntry a,
                                        MsrDataEntry b)
      {
         // Two nulls compare equal, and a null left operand against a non-null right is unequal. A
         // non-null left defers to Equals, which returns false for a null right.
         if (ReferenceEquals(a, null))
         {
            return ReferenceEquals(b, null);
         }
         return a.Equals(b);
      }
      public static Boolean operator !=(MsrDataEntry a,
                                    MsrDataEntry b)
      {
         return !(a == b);
      }

   }


   /// <summary>
   /// Needed to initialize MSRItemData class with new signatures during 
   /// construction 
   /// </summary>
   public class MsrSettingsInitData
   {
      /// <summary>
      /// Ordered entries; index i here is index i in each of the three array properties below.
      /// </summary>
      public List<MsrDataEntry> hwValueEntries;

      public MsrSettingsInitData()
      {
         hwValueEntries = new List<MsrDataEntry>();
      }

      public MsrSettingsInitData(ICollection<MsrDataEntry> initSettings)
         : this()
      {        
         // The cast throws InvalidCastException unless initSettings really is a
         // List<MsrDataEntry>, and it replaces the empty list made by this().
         hwValueEntries = (List<MsrDataEntry>) initSettings; 
      }
      public MsrSettingsInitData(System.Array AddrLocation, System.Array AndMasks, System.Array OrMasks)
         : this()
      {
         uint[] tempAddressEnum = new uint[AddrLocation.Length];
         ulong[] tempAndMasks = new ulong[AndMasks.Length];
         ulong[] tempOrMasks = new ulong[OrMasks.Length];

         AddrLocation.CopyTo(tempAddressEnum, 0);
         AndMasks.CopyTo(tempAndMasks, 0);
         OrMasks.CopyTo(tempOrMasks, 0);
         // The entry count follows AddrLocation, so AndMasks and OrMasks must be at least as long,
         // and every element must be storable by CopyTo into the typed temporary arrays.
         for (int z = 0; z < AddrLocation.Length; z++)
         {
            hwValueEntries.Add(new MsrDataEntry(tempAddressEnum[z], tempAndMasks[z], tempOrMasks[z]));
         }
      }

      #region Properties

      public uint[] AddressEnum
      {
         get
         {
            // Each call builds a fresh array from the current entries, so changing the returned
            // array does not change hwValueEntries; the same holds for the other two properties.
            uint[] returnValue = new uint[hwValueEntries.Count];
            for (int i = 0; i < hwValueEntries.Count; i++)
            {
               returnValue[i] = hwValueEntries[i].addressEnum;
            }
            return returnValue;
         }
      }

      public ulong[] AndMasks
      {
         get
         {
            ulong[] returnValue = new ulong[hwValueEntries.Count];
            for (int i = 0; i < hwValueEntries.Count; i++)
            {
               returnValue[i] = hwValueEntries[i].andMask;
            }
            return returnValue;
         }
      }

      public ulong[] OrMasks
      {
         get
         {
            ulong[] returnValue = new ulong[hwValueEntries.Count];
            for (int i = 0; i < hwValueEntries.Count; i++)
            {
               returnValue[i] = hwValueEntries[i].orMask;
            }
            return returnValue;
         }
      }

      #endregion

      #region IEquatable Members

      public override int GetHashCode()
      {
         return hwValueEntries.GetHashCode() ;
      }

      public override bool Equals(object obj)
      {
         MsrSettingsInitData kBCRO = obj as MsrSettingsInitData;

         if (kBCRO == null)
         {
            return false;
         }

         if (hwValueEntries.Count == kBCRO.hwValueEntries.Count)
         {
            for (int i = 0; i < hwValueEntries.Count; i++)
            {
               // Uses the MsrDataEntry != operator, so the comparison is by value and
               // order-sensitive: the same entries in another order make the lists unequal.
               if (hwValueEntries[i] != kBCRO.hwValueEntries[i])
               {
                  return false;
               }
            }

         }
         else
         {
            return false;
         }

         return true;

      }

      #endregion
   }

}
