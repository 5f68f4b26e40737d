/*
 * Builds the MSR setting tables for processor items. Each public overload maps an item id to a
 * processor data type and an MSR address code, checks processor capabilities where needed, and
 * delegates to the matching private builder. That builder asks ProcessorDataCompare for the AND
 * mask, the OR mask per offset and the value per offset, and loads them into a new Enumerated
 * MsrItemData. Writable float items get one table value per offset, while read-only float items
 * read the MSR once through the control object made in the constructor and keep a single value.
 * The bool item gets a true value and a false value.
 */
using System;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.ServerUtilities.ProcessorDetails;
using ChipsetAccessLib;
using Intel.PerfTune.HardwareAbstraction;

namespace Intel.PerfTune.DeviceData
{
	/// <summary>
	/// Processor device detection
	/// </summary>

   public class ProcessorTypeDetection
   {
      /// <summary>
      /// Hardware access object created in the constructor; only the read-only path of the float
      /// builder uses it, to read the current MSR contents.
      /// </summary>
      private ChipsetAccessLib.MsrControl m_MsrControl;

      public ProcessorTypeDetection()
      {
         // Any failure here, including the DeviceNotPresentException raised inside the try,
         // reaches the caller wrapped in a VirtualDeviceException.
         try
         {
            m_MsrControl = new ChipsetAccessLib.MsrControlClass();
            if (m_MsrControl == null)
            {
               throw new DeviceNotPresentException("Processor device instansiation failed!");
            }
         }
         catch (Exception ex)
         {
            throw new VirtualDeviceException("Processor Device Detection Failure", ex);
         }
      }

      public void InitializeProcessorData(ItemId itemId, out MsrItemData<float> itemData)
      {
         MsrItemData<float> localItemData = null;
         // For the four turbo ratio items, itemData stays null when the ratio cannot be read, and
         // no exception is thrown. The item is writable only when the ratio is programmable.
         switch (itemId)
         {
            case ItemId.CpuCoreFrequency:    
               if (ProcessorDetails.IsTurboModeRatioReadable())
               {
                  _InitializeProcessorMode(itemId, ProcessorDetails.IsTurboModeRatioProgrammable(), ProcessorDataType.OneCoreRatio,
                                           MsrAddressCodeEnum.ADDR_1C_RATIO_LIMIT, out localItemData);
               }
               break;
            case ItemId.CpuCoreFrequency2:     
               if (ProcessorDetails.IsTurboModeRatioReadable())
               {
                  _InitializeProcessorMode(itemId, ProcessorDetails.IsTurboModeRatioProgrammable(), ProcessorDataType.TwoCoreRatio,
                                           MsrAddressCodeEnum.ADDR_2C_RATIO_LIMIT, out localItemData);
               }
               break;
            case ItemId.CpuCoreFrequency3:     
               if ( ProcessorDetails.IsTurboModeRatioReadable() )
               {
                  _InitializeProcessorMode(itemId, ProcessorDetails.IsTurboModeRatioProgrammable(), ProcessorDataType.ThreeCoreRatio,
                                           MsrAddressCodeEnum.ADDR_3C_RATIO_LIMIT, out localItemData);
               }
               break;
            case ItemId.CpuCoreFrequency4:     
               if ( ProcessorDetails.IsTurboModeRatioReadable() )
               {
                  _InitializeProcessorMode(itemId, ProcessorDetails.IsTurboModeRatioProgrammable(), ProcessorDataType.FourCoreRatio,
                                           MsrAddressCodeEnum.ADDR_4C_RATIO_LIMIT, out localItemData);
               }
               break;
            case ItemId.CpuOneCoreRatioDisabled: 
               _InitializeProcessorMode(itemId, ProcessorDetails.IsTurboModeRatioProgrammable(), ProcessorDataType.OneCoreRatioDisabled,
                                        MsrAddressCodeEnum.ADDR_17_PLATFORM_INFO, out localItemData);
               break;
            case ItemId.CpuTurboPowerLimit:
               _InitializeProcessorMode(itemId, ProcessorDetails.IsTurboModeRatioProgrammable(), ProcessorDataType.TurboPowerLimit,
                                        MsrAddressCodeEnum.ADDR_TURBO_POWER_LIMIT, out localItemData);
               break;
            case ItemId.ThermalDesignPowerRatio:
               // Read-only data, only one item in a given package (e.g. the master silicon die)
               _InitializeProcessorMode(itemId, false, ProcessorDataType.Tdp,
                                        MsrAddressCodeEnum.ADDR_193_PLL_TDC_EDC_STATUS, out localItemData);
               break;
            default:
               // Any item id without a case here is rejected, including the turbo-disable item
               // handled by the bool overload.
               throw new DeviceNotPresentException("Wrong request for Processor data");
         }

         itemData = localItemData;
      }

      public void InitializeProcessorData(ItemId itemId, out MsrItemData<bool> itemData)
      {
         MsrItemData<bool> localItemData = null;
         switch (itemId)
         {
            case ItemId.CpuTurboModeDisabled:
               // Unlike the ratio items, an unsupported turbo mode throws instead of leaving
               // itemData null.
               if (ProcessorDetails.IsTurboModeSupported())
               {
                  _InitializeProcessorMode(itemId, ProcessorDetails.IsTurboModeSupported(), ProcessorDataType.TurboModeDisabled,
                                           MsrAddressCodeEnum.ADDR_1AC_MISC_ENABLE, out localItemData);
               }
               else
               {
                  throw new DeviceNotPresentException("Turbo Mode cannot be enabled in real-time without being initialized by the BIOS");
               }
               break;
            default:
               throw new DeviceNotPresentException("Wrong request for Processor data");
         }

         itemData = localItemData;
      }

      #region ProcessorDataInitialization

      /// <summary>
      /// Initializes Frequency settings
      /// </summary>
      private void _InitializeProcessorMode(ItemId itemId,
                                            bool isWritable,
                                            ProcessorDataType processorDataType,
                                            MsrAddressCodeEnum msrAddressCodeEnum,
                                            out MsrItemData<float> msrItemData)
      {

         MsrSettingsInitData msrSettingsInitData = null;
         MsrItemData<float> localItemData = null;

         ulong andMask = 0;
         ulong orMask = 0;
         float value = 0;
         float retrievedValue = 0;
         // Offsets run from 0 up to this count inclusive, so the loops below visit count + 1
         // candidates.
         ulong totalNumberOfValues = 0;
         ulong currentCpuData = 0;


         localItemData = new MsrItemData<float>(itemId, isWritable, false, SettingModes.Enumerated);
         // Get the AndMask 
         andMask = ProcessorDataCompare.GetAndMaskForDataType(processorDataType);

         //Get the total number of possible values for this device 
         totalNumberOfValues = ProcessorDataCompare.GetTotalNumberOfValuesFromOffset(processorDataType);
         // A read-only item is built from the current hardware state: the MSR is read once, and
         // only the value that matches it goes into the table.
         if (isWritable == false)
         {               
            
            m_MsrControl.MsrRead((uint)msrAddressCodeEnum, ref currentCpuData);
            retrievedValue = ProcessorDataCompare.GetCurrentValue(currentCpuData, processorDataType, andMask);

            msrSettingsInitData = new MsrSettingsInitData();
            // Scans offsets until the computed value equals the retrieved one. If none matches,
            // the loop ends on the last offset, and that offset's OR mask and value are the ones
            // loaded below.
            for (ushort z = 0; z <= totalNumberOfValues; z++)
            {
               msrSettingsInitData = new MsrSettingsInitData();
               orMask = ProcessorDataCompare.GetOrMaskForDataType(processorDataType, z);
               value = ProcessorDataCompare.GetNextValueFromOffset(processorDataType, z);
               //Breaks out of the loop once it find the matching ratio
               if (retrievedValue == value)
               {
                    break;
               }
            }

            // The table gets exactly one value in this branch, at the item's address with the data
            // type's AND mask.
            msrSettingsInitData.hwValueEntries.Add(new MsrDataEntry(((uint)msrAddressCodeEnum), andMask, orMask));
            localItemData.LoadNewSettingValuePair(msrSettingsInitData, value);
         }
         else
         {
            // A writable item gets every offset as a table value, all at the same address and AND
            // mask and differing only in OR mask. For example, a count of 2 loads offsets 0, 1 and
            // 2.
            for (ushort z = 0; z <= totalNumberOfValues; z++)
            {
               msrSettingsInitData = new MsrSettingsInitData();
               orMask = ProcessorDataCompare.GetOrMaskForDataType(processorDataType, z);
               value = ProcessorDataCompare.GetNextValueFromOffset(processorDataType, z);
               msrSettingsInitData.hwValueEntries.Add(new MsrDataEntry(((uint)msrAddressCodeEnum), andMask, orMask));
               localItemData.LoadNewSettingValuePair(msrSettingsInitData, value);
            }
         }
         msrItemData = localItemData;
      }

      private void _InitializeProcessorMode(ItemId itemId,
                                            bool isWritable,
                                            ProcessorDataType processorDataType,
                                            MsrAddressCodeEnum msrAddressCodeEnum,
                                            out MsrItemData<bool> msrItemData)
      {

         MsrSettingsInitData msrSettingsInitData = null;
         MsrItemData<bool> localItemData = null;

         ulong andMask = 0;
         ulong orMask = 0;
         bool value = true;

         localItemData = new MsrItemData<bool>(itemId, isWritable, false, SettingModes.Enumerated);

         // Get the AndMask for Disabling the Bit
         andMask = ProcessorDataCompare.GetAndMaskForDataType(processorDataType);

         //Get the total number of possible values for this device 
         ushort totalNumberOfValues = 2;

         // Starts at 1 so the loop runs exactly twice. value starts true and flips after each
         // pass, so the table holds true first and then false, both under the same address and AND
         // mask.
         for (ushort z = 1; z <= totalNumberOfValues; z++)
         {
            msrSettingsInitData = new MsrSettingsInitData();

            // Get the OR Mask
            // Enable the setting : value = true 
            // Disable the setting : value = false;
            orMask = ProcessorDataCompare.GetOrMaskForDataType(processorDataType, value);
            msrSettingsInitData.hwValueEntries.Add(new MsrDataEntry(((uint)msrAddressCodeEnum), andMask, orMask));

            localItemData.LoadNewSettingValuePair(msrSettingsInitData, value);
            value = !value;
         }
         msrItemData = localItemData;
      }

      #endregion ProcessorDataInitialization

   }
}
