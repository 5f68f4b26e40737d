/*
 * Turns thermal settings and sensor monitor items into SMBus byte commands for a fan and
 * temperature controller chip, and decodes the bytes read back into typed values. The two setting
 * classes write only chosen bits through read-modify-write messages. Their initialization replays
 * the value stored in DiskStoreDevice through the same apply path, and builds nothing when no
 * value is stored. The monitor base class picks register addresses from the item id's range, and
 * its subclasses decode the resulting bytes into fan RPM, temperature or voltage. All chip access
 * uses shared static state in Thermals.HecetaInfo: the chip description TheHeceta, its SMBus
 * address and its vendor.
 */
using System;
using System.Collections.Generic;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.DeviceData.Thermals;

using Intel.PerfTune.HardwareAbstraction;
using Intel.Utilities;

namespace Intel.PerfTune.DeviceData
{
    #region Settings

    
    /// <summary>
    /// Discrete setting that switches the fan controllers between AlwaysOn and Automatic mode, both
    /// together, and reads the mode back from the controllers' configuration bytes.
    /// </summary>
    class HecetaOperatingModeSetting : HecetaDiscreteSetting<Public.ThermalControlMode>, IInitializedHecetaOperatingModeSetting
    {
        /// <summary>
        /// The allowed values come from the chip description's AllowedOperatingModes. Only
        /// CoolingConfigAutoMode is accepted, and any other id throws ArgumentException after the
        /// base constructor has already run.
        /// </summary>
        public HecetaOperatingModeSetting(CommonDefs.ItemId item_id, bool value_writable, bool reboot_required)
            : base(Thermals.HecetaInfo.TheHeceta.AllowedOperatingModes.Values, item_id, value_writable, reboot_required)
        {
            if (item_id != CommonDefs.ItemId.CoolingConfigAutoMode)
            {
                throw new ArgumentException("item_id of " + item_id + " is not valid for this class.", "item_id");
            }
        }

        #region IHardwareInitialized implementation

        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // A null stored value means nothing was saved, so an empty list is returned and the
            // hardware keeps its current mode.
            IComparable value = DiskStoreDevice.ReadCurrentValue(IdOfItem);

            List<IHardwareCommandMessage> rval;

            if (value != null)
            {
                // The stored value is numeric, so it is converted to the enum first. Reusing
                // GetApplyMessage makes initialization emit exactly the same writes as applying
                // the setting.
                rval = GetApplyMessage((Public.ThermalControlMode)TypeHelperFunctions.ConvertNumericIComparable(typeof(Public.ThermalControlMode), value), hwResponse, exceptionContext);
            }
            else
            {
                rval = new List<IHardwareCommandMessage>();
            }
            return rval;
        }

        /// <summary>
        /// Builds one read-modify-write per fan controller, plus a second one per controller on
        /// ANDIGILOG parts. For ANDIGILOG the list order is 0x5C, 0x30, 0x5D, 0x31, 0x5E, 0x32.
        /// </summary>
        public override List<IHardwareCommandMessage> GetApplyMessage(Public.ThermalControlMode appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> hardwareCommandMessageList = new List<IHardwareCommandMessage>();

            if (IdOfItem == CommonDefs.ItemId.CoolingConfigAutoMode)
            {
                #region Setting Mode for three normal fan controllers
                
                byte hecetaSetting;
                byte hecetaMask;
                byte hecetaRegister;

                // Controllers 0 to 2 map to configuration registers 0x5C, 0x5D and 0x5E.
                byte _numFanControllers = 3;
                for (byte i = 0; i < _numFanControllers; i++)
                {
                    // 0xE8 covers bits 7, 6, 5 and 3. These are the only bits this mode change
                    // touches in the configuration register.
                    hecetaMask = 0xe8; //Mask to isolate out the bits that are config as part of MIN Mode in ruth and other temperature config
                    
                    if (appliedSetting == Public.ThermalControlMode.AlwaysOn)
                    {
                        // 0xE0 under mask 0xE8 sets bits 7 to 5 and clears bit 3. GetValueFromData
                        // treats exactly this pattern as AlwaysOn.
                        hecetaSetting = 0xe0;
                    }
                    else if (appliedSetting == Public.ThermalControlMode.Automatic)
                    {
                        // The mapping is keyed from 1, so controller i uses key i + 1. For
                        // example, controller 0 reads key 1.
                        hecetaSetting = Thermals.HecetaInfo.TheHeceta.MappingFanControllerToAutoModeSetting[(byte)(1 + i)];
                    }
                    else
                    {
                        // Any mode other than the two handled ones throws, so the caller gets no
                        // partial list.
                        throw new HardwareException("Unsupported ThermalControlMode was requested to be applied!");
                    }

                    // For example, i = 2 gives register 0x5E.
                    hecetaRegister = (byte)(0x5C + i);
                    hardwareCommandMessageList.Add(new SmbusByteReadModifyWriteCommandMessage(Thermals.HecetaInfo.TheHecetaSmbusAddress, hecetaRegister, hecetaMask, hecetaSetting, hwResponse, exceptionContext));

                    // If setting Andigilog, also set the New Min Mode registers.
                    if (Thermals.HecetaInfo.TheHecetaVendor.Equals(Thermals.HecetaInfo.HecetaVendor.ANDIGILOG))
                    {
                        // Mask 0xFF covers all eight bits of the 0x30 + i register.
                        hecetaMask = 0xff;
                        hecetaRegister = (byte)(0x30 + i);
                        // The value comes from a static array in
                        // HecetaDataContinuousNumericSetting indexed by controller 0 to 2, so that
                        // array needs at least three entries.
                        hecetaSetting = HecetaDataContinuousNumericSetting.m_OrMaskForAndigilog[i];
                        hardwareCommandMessageList.Add(new SmbusByteReadModifyWriteCommandMessage(Thermals.HecetaInfo.TheHecetaSmbusAddress, hecetaRegister, hecetaMask, hecetaSetting, hwResponse, exceptionContext));
                        
                    }
                
                }
                #endregion
            }
            else
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }

            return hardwareCommandMessageList;
        }

        /// <summary>
        /// Accepts either one boxed byte or an object[] of boxed bytes, one per controller
        /// configuration register. All controllers must agree on the mode.
        /// </summary>
        public override Public.ThermalControlMode GetValueFromData(object hardwareData)
        {
            bool atLeastOneInAutoMode;
            bool atLeastOneInManualMode;
            byte hecetaRegister;
            Public.ThermalControlMode rval;

            atLeastOneInAutoMode = false;
            atLeastOneInManualMode = false;
            byte hecetaMask = 0xE8;
            byte alwaysOnMask = 0xE0;
            // By default, make it Always On Mode
            rval = Public.ThermalControlMode.AlwaysOn;


            object[] hardwareArray = hardwareData as object[];
            byte[] byteArray;
            if (hardwareArray == null)
            {
                byteArray = new byte[1];
                // Unboxing requires hardwareData to be a boxed byte exactly. A boxed int or other
                // type throws InvalidCastException.
                byteArray[0] = (byte)hardwareData;
            }
            else
            {
                byteArray = new byte[hardwareArray.Length];
                // Array.CopyTo unboxes each element into the byte array, so every element must be
                // a boxed byte.
                hardwareArray.CopyTo(byteArray, 0);
            }

            if (IdOfItem == CommonDefs.ItemId.CoolingConfigAutoMode)
            {
                for (int i = 0; i < byteArray.Length; i++)
                {
                    // Example: 0xF2 & 0xE8 = 0xE0, which means AlwaysOn. 0x62 & 0xE8 = 0x60, which
                    // is not 0xE0, so it means Automatic. Any masked value other than 0xE0 counts
                    // as Automatic.
                    hecetaRegister = (byte)(byteArray[i] & hecetaMask);
                    if (hecetaRegister == alwaysOnMask)
                    {
                        atLeastOneInManualMode = true;
                        rval = Public.ThermalControlMode.AlwaysOn;
                    }
                    else
                    {
                        atLeastOneInAutoMode = true;
                        rval = Public.ThermalControlMode.Automatic;
                    }
                }
            }
            else
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }

            // A mix of AlwaysOn and Automatic bytes throws instead of reporting either mode.
            if (atLeastOneInAutoMode)
            {
                if (atLeastOneInManualMode)
                {
                    throw new Exception("Mismatched modes for different Fan Controllers!  This is an unsupported configuration.");
                }
            }

            // Once the mixed case is ruled out, the last byte's mode equals every byte's mode.
            return rval;

        }

        #endregion

        #region ICloneable implementation


        /// <summary>
        /// The clone is rebuilt through the constructor, so the allowed values are read again from
        /// the chip description.
        /// </summary>
        public override object Clone()
        {
            HecetaOperatingModeSetting clone = new HecetaOperatingModeSetting(IdOfItem, IsValueWritable, IsRebootRequired);
            return clone;
        }

        #endregion
    }


    /// <summary>
    /// Boolean setting for one fan controller's minimum-duty-cycle-off bit in the shared register
    /// 0x62. The bit is inverted: true is written and read as a clear bit.
    /// </summary>
    class HecetaDutyCycleOffSetting : HecetaDiscreteSetting<bool>, IInitializedHecetaDutyCycleOffSetting
    {
        /// <summary>
        /// Offset of the item id from CoolingConfigTempThreshEnableBit4FanController0, fixed when
        /// the object is built.
        /// </summary>
        private byte m_TempUsage;

        /// <summary>
        /// The allowed values are looked up by item id before the range check below runs.
        /// </summary>
        public HecetaDutyCycleOffSetting(CommonDefs.ItemId item_id, bool value_writable, bool reboot_required)
            : base(Thermals.HecetaInfo.TheHeceta.AllowedOffModes[item_id], item_id, value_writable, reboot_required)
        {
            // The initializer for this class is shared amongst the various items which can be read.
            if ((int)IdOfItem < (int)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit4FanController0 ||
                (int)IdOfItem > (int)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit3FanController3)
            {
                throw new ArgumentException("item_id of " + item_id + " is not valid for this class.", "item_id");
            }
            // Example: the first id in the range gives 0, and the third id gives 2.
            m_TempUsage = (byte)((byte)item_id - (byte)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit4FanController0);
        }

        #region IHardwareInitialized implementation

        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            IComparable value = DiskStoreDevice.ReadCurrentValue(IdOfItem);

            List<IHardwareCommandMessage> rval;

            if (value != null)
            {
                // The stored value must be a boxed bool for this cast to succeed.
                rval = GetApplyMessage((bool)value, hwResponse, exceptionContext);
            }
            else
            {
                rval = new List<IHardwareCommandMessage>();
            }
            return rval;
        }

        /// <summary>
        /// Number between 0 and 3 to indicate what temperature usage this cooling config monitor is describring
        /// For example, is the Min Duty Cycle for fan controller 0 or fan controller 1
        /// </summary>
        public byte TempUsage
        {
            get
            {
                return m_TempUsage;
            }
        }
        /// <summary>
        /// Only offsets 1, 2 and 3 produce a message. Offset 0 passes the constructor's range check
        /// but reaches the default case here and throws.
        /// </summary>
        public override List<IHardwareCommandMessage> GetApplyMessage(bool appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> hardwareCommandMessageList = new List<IHardwareCommandMessage>();

            if ((int)IdOfItem >= (int)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit4FanController0 &&
                (int)IdOfItem <= (int)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit3FanController3)
            {
                byte tempUsage = (byte)((byte)IdOfItem - (byte)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit4FanController0);
                if (tempUsage > 3)
                {
                    throw new Exception("Invalid Fan Controller Index");
                }

                // Register 0x62 controls the MinOffMode for all the fan controllers.  Mask it such that we only deal with the MinOffMode
                byte hecetaMaskRegister = 0x62;
                byte hecetaRegister;
                byte hecetaMask;
                byte hecetaAppliedSetting;

                // Make sure to only change the Bits 5, 6, & 7 as they control Min Off Modes
                switch (tempUsage)
                {
                    // Example: offset 1 with appliedSetting true writes 0x00 under mask 0x20,
                    // clearing bit 5. With false, it writes 0x20, setting bit 5.
                    case 1:
                        hecetaMask = 0x20; // Mask off everything but bit 5
                        if (appliedSetting)
                        {
                            hecetaAppliedSetting = 0x00;
                        }
                        else
                        {
                            hecetaAppliedSetting = 0x20;
                        }
                        break;
                    case 2:
                        hecetaMask = 0x40; //Mask off everything but bit 6
                        if (appliedSetting)
                        {
                            hecetaAppliedSetting = 0x00;
                        }
                        else
                        {
                            hecetaAppliedSetting = 0x40;
                        }
                        break;
                    case 3:
                        hecetaMask = 0x80; //Mask off everything but bit 7
                        if (appliedSetting)
                        {
                            hecetaAppliedSetting = 0x00;
                        }
                        else
                        {
                            hecetaAppliedSetting = 0x80;
                        }
                        break;
                    default:
                        throw new Exception("Heceta only supports Duty Cycle Off values associated with Fan Controllers 1, 2, & 3");
                }

                hecetaRegister = hecetaMaskRegister;

                // Only the one masked bit of 0x62 is targeted, so the other controllers' bits in
                // the same register are left out of the mask.
                hardwareCommandMessageList.Add(new SmbusByteReadModifyWriteCommandMessage(Thermals.HecetaInfo.TheHecetaSmbusAddress, hecetaRegister, hecetaMask, hecetaAppliedSetting, hwResponse, exceptionContext));

            }
            else
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }

            return hardwareCommandMessageList;
        }

        /// <summary>
        /// Expects a single boxed byte holding register 0x62, and decodes the same inverted bit
        /// that GetApplyMessage writes.
        /// </summary>
        public override bool GetValueFromData(object hardwareData)
        {
            bool minDutyCycleOff;

            if ((int)IdOfItem >= (int)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit4FanController0 &&
                (int)IdOfItem <= (int)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit3FanController3)
            {
                byte minOffModeMask;
                byte minOffModeSetting;
                byte hecetaInputData;

                int tempUsage = (int)IdOfItem - (int)CommonDefs.ItemId.CoolingConfigTempThreshEnableBit4FanController0;
                switch (tempUsage)
                {
                    case 1:
                        minOffModeMask = 0x20;
                        // Example: hardwareData 0x2F with offset 1 gives 0x2F & 0x20 = 0x20, which
                        // reads as false.
                        hecetaInputData = (byte)((byte)hardwareData & minOffModeMask);
                        minOffModeSetting = 0x20;
                        break;
                    case 2:
                        minOffModeMask = 0x40;
                        hecetaInputData = (byte)((byte)hardwareData & minOffModeMask);
                        minOffModeSetting = 0x40;
                        break;
                    case 3:
                        minOffModeMask = 0x80;
                        hecetaInputData = (byte)((byte)hardwareData & minOffModeMask);
                        minOffModeSetting = 0x80;
                        break;
                    default:
                        throw new Exception("Heceta only supports Duty Cycle Off values associated with Fan Controllers 1, 2, & 3");
                }

                // A set bit means false and a clear bit means true, mirroring the values written
                // in GetApplyMessage.
                if (hecetaInputData == minOffModeSetting)
                {
                    minDutyCycleOff = false;
                }
                else if (hecetaInputData == 0x00)
                {

                    minDutyCycleOff = true;
                }
                else
                {
                    throw new Exception("Unexpected value found in the MinOffMode Heceta setting.");
                }
            }
            else
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }

            return minDutyCycleOff;

        }

        #endregion

        #region ICloneable implementation


        /// <summary>
        /// The clone is rebuilt from the id and flags, so m_TempUsage is recomputed from the same
        /// id.
        /// </summary>
        public override object Clone()
        {
            HecetaDutyCycleOffSetting clone = new HecetaDutyCycleOffSetting(IdOfItem, IsValueWritable, IsRebootRequired);
            return clone;
        }

        #endregion
    }


    #endregion Settings

    #region Monitors


    /// <summary>
    /// Base for chip-backed monitors. It validates item id ranges and builds the SMBus read
    /// messages for fan, temperature, status and voltage items, while subclasses decode the
    /// returned bytes.
    /// </summary>
    abstract class HecetaDataMonitor<T> : MonitorItemData<T> where T : struct, IComparable
    {
        /// <summary>
        /// This constructor accepts ids in the DtsTemerature to StatusFanController00 range or in
        /// the sensor-register range. Any other id throws.
        /// </summary>
        public HecetaDataMonitor(CommonDefs.ItemId item_id, T range_min, T range_max)
            : base(item_id, range_min, range_max)
        {
            if ( ((int)item_id < (int)CommonDefs.ItemId.DtsTemerature) || ((int)item_id > (int)CommonDefs.ItemId.StatusFanController00) )
            {
                if ( ((int)item_id < (int)CommonDefs.ItemId.SensorRegVPP3_0_Register) || ((int)item_id > (int)CommonDefs.ItemId.SensorRegVDDR_VTTRegister) )
                {
                    throw new ArgumentException("item_id is not valid for this class: " + item_id, "item_id");
                }
            }
        }

        /// <summary>
        /// The full constructor also accepts the FanSpeedControllerSlot00 to
        /// FanSpeedControllerSlot13 range, which the Clone methods of subclasses rely on.
        /// </summary>
        public HecetaDataMonitor(CommonDefs.ItemId item_id, T range_min, T range_max, T normal_min, T normal_max, T warning_danger_low, T warning_danger_high)
            : base(item_id, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high)
        {
            if( ((int)item_id < (int)CommonDefs.ItemId.DtsTemerature) || ((int)item_id > (int) CommonDefs.ItemId.StatusFanController00) )
            {
                if( ((int)item_id < (int)CommonDefs.ItemId.SensorRegVPP3_0_Register) || ((int)item_id > (int) CommonDefs.ItemId.SensorRegVDDR_VTTRegister) )
                {
                    if( ((int)item_id < (int) CommonDefs.ItemId.FanSpeedControllerSlot00) || ((int)item_id > (int) CommonDefs.ItemId.FanSpeedControllerSlot13) )
                    {
                        throw new ArgumentException("item_id is not valid for this class: " + item_id, "item_id");
                    }
                }
            }
        }

        /// <summary>
        /// Monitors only read, so there is nothing to send at initialization.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return new List<IHardwareCommandMessage>();
        }

        /// <summary>
        /// Chooses register reads by the id's range. The fan-slot range is checked first, then
        /// temperature and status, then sensor voltage. Ids outside all three throw.
        /// </summary>
        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> hardwareCommandMessageList = new List<IHardwareCommandMessage>();
            
            if ( ((int)IdOfItem >= (int)CommonDefs.ItemId.FanSpeedControllerSlot00) && ((int)IdOfItem <= (int)CommonDefs.ItemId.FanSpeedControllerSlot13) )
            {
                // The mapping gives a 1-based fan number, so subtracting 1 gives the 0-based index
                // used for the register pair.
                byte fanControllerNumberIndex = (byte)(Thermals.HecetaInfo.TheHeceta.MappingFanUsageToFanIndex[(byte)((int)IdOfItem -
                                                       (int)CommonDefs.ItemId.FanSpeedControllerSlot00)] - 1);
                // Fan n is read as two bytes: first 0x28 + 2n, then 0x29 + 2n. For example, index
                // 1 reads 0x2A and then 0x2B. HecetaFanSpeedMonitor treats the first byte as the
                // low byte.
                hardwareCommandMessageList.Add(
                       new SmbusByteReadCommandMessage(
                                                       Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                       (byte)(0x28 + (byte)(fanControllerNumberIndex * 2)),
                                                       hwResponse,
                                                       exceptionContext));
                hardwareCommandMessageList.Add(
                       new SmbusByteReadCommandMessage(
                                                       Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                       (byte)(0x28 + (byte)(fanControllerNumberIndex * 2 + 1)),
                                                       hwResponse,
                                                       exceptionContext));
            }
            else if ((int)IdOfItem >= (int)CommonDefs.ItemId.DtsTemerature && ((int) IdOfItem <= (int)CommonDefs.ItemId.StatusFanController00))
            {
                // The mapping gives a 1-based zone number, and subtracting 1 gives the index
                // tested below.
                byte zoneIndex = (byte)(Thermals.HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[(byte)((int)IdOfItem -
                                                                      (int)CommonDefs.ItemId.DtsTemerature)] - 1);

                // Zones 0 to 2 read registers 0x25 to 0x27. Any index of 3 or above reads register
                // 0x33.
                if ( zoneIndex < 3 )
                {
                    hardwareCommandMessageList.Add(
                           new SmbusByteReadCommandMessage(
                                                           Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                           (byte)(0x25 + zoneIndex),
                                                           hwResponse,
                                                           exceptionContext));
                }
                else
                {
                    hardwareCommandMessageList.Add(
                           new SmbusByteReadCommandMessage(
                                                           Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                           0x33,
                                                           hwResponse,
                                                           exceptionContext));
                }
            }
            else if ( ( (int)IdOfItem >= (int)CommonDefs.ItemId.SensorRegVPP3_0_Register) &&
                      ( (int)IdOfItem <= (int)CommonDefs.ItemId.SensorRegVDDR_VTTRegister) )
            {
                // Each voltage sensor reads one byte register. Ids inside the range that have no
                // case here fall to the default and throw.
                switch (IdOfItem)
                {
                    case CommonDefs.ItemId.SensorRegVP_0_QUIET_SSByteRegister:
                        hardwareCommandMessageList.Add(
                               new SmbusByteReadCommandMessage(
                                                               Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                               0x24,
                                                               hwResponse,
                                                               exceptionContext));
                        break;
                    case CommonDefs.ItemId.SensorRegVP_1_MEM_AB_DEFByteRegister:
                        hardwareCommandMessageList.Add(
                               new SmbusByteReadCommandMessage(
                                                               Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                               0x23,
                                                               hwResponse,
                                                               exceptionContext));
                        break;
                    case CommonDefs.ItemId.SensorRegVP_2_MEM_CD_GHJRegByteRegister:
                        hardwareCommandMessageList.Add(
                               new SmbusByteReadCommandMessage(
                                                               Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                               0x22,
                                                               hwResponse,
                                                               exceptionContext));
                        break;

                    case CommonDefs.ItemId.SensorRegVSA_MEM_ODLG_QByteRegister:
                        hardwareCommandMessageList.Add(
                               new SmbusByteReadCommandMessage(
                                                               Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                               0x21,
                                                               hwResponse,
                                                               exceptionContext));
                        break;

                    case CommonDefs.ItemId.SensorRegVCCIO_ByteRegister:
                        hardwareCommandMessageList.Add(
                               new SmbusByteReadCommandMessage(
                                                               Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                               0x20,
                                                               hwResponse,
                                                               exceptionContext));
                        break;
                    case CommonDefs.ItemId.SensorRegVDDQ_VTByteRegister:
                        hardwareCommandMessageList.Add(
                               new SmbusByteReadCommandMessage(
                                                               Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                               0x20,
                                                               hwResponse,
                                                               exceptionContext));
                        break;
                    case CommonDefs.ItemId.SensorRegVDDR_VTTByteRegister:
                        // This register is only read on ONSEMI parts. Other vendors throw, so the
                        // monitor cannot be polled on them.
                        if (Thermals.HecetaInfo.TheHecetaVendor.Equals(Thermals.HecetaInfo.HecetaVendor.ONSEMI))
                        {
                            hardwareCommandMessageList.Add(
                                   new SmbusByteReadCommandMessage(
                                                                   Thermals.HecetaInfo.TheHecetaSmbusAddress,
                                                                   0x1E,
                                                                   hwResponse,
                                                                   exceptionContext));
                        }
                        else
                        {
                            throw new Exception(IdOfItem + " is not handled for non-OnSemi Heceta parts");
                        }
                        break;
                    default:
                        throw new Exception("Unhandled ItemId: " + IdOfItem);
                }
            }
            else
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }

            return hardwareCommandMessageList;
        }
        /// <summary>
        /// The base throws, so every concrete monitor must supply its own decoding.
        /// </summary>
        public override T GetValueFromData(object hardwareData)
        {
            throw new Exception("GetValueFromData() must be overridden");
        }

        /// <summary>
        /// The base throws, so every concrete monitor must supply its own Clone.
        /// </summary>
        public override object Clone()
        {
            throw new Exception("Clone() must be overridden");
        }


    }

    /// <summary>
    /// Decodes the two tachometer bytes read for a fan slot into an RPM value.
    /// </summary>
    class HecetaFanSpeedMonitor : HecetaDataMonitor<ushort>
    {
        public HecetaFanSpeedMonitor(CommonDefs.ItemId item_id, ushort range_min, ushort range_max)
            : base(item_id, range_min, range_max)
        {
        }

        public HecetaFanSpeedMonitor(CommonDefs.ItemId item_id, ushort range_min, ushort range_max, 
                                     ushort normal_min, ushort normal_max, ushort warning_danger_low, ushort warning_danger_high)
            : base(item_id, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high)
        {
        }

        /// <summary>
        /// Only fan-slot ids are decoded here. Any other id throws before the data is touched.
        /// </summary>
        public override ushort GetValueFromData(object hardwareData)
        {
            if ((int)IdOfItem < (int)CommonDefs.ItemId.FanSpeedControllerSlot00 || 
                (int)IdOfItem > (int)CommonDefs.ItemId.FanSpeedControllerSlot13)
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }
            
            // Expects an object[] of two boxed bytes in the order GetReadMessage reads them:
            // element 0 is the low byte and element 1 is the high byte.
            object[] fanTachArray = (object[])hardwareData;
            
            // A combined count of 0xFFFF is reported as 0 RPM instead of being passed on to the
            // conversion.
            if ( ((byte)fanTachArray[0] == 0xff) &&
                 ((byte)fanTachArray[1] == 0xff) )
            {
                return 0;
            }
            
            // Example: low 0x40 and high 0x01 give 0x0140 = 320, and halving that gives 160, which
            // is passed to the RPM conversion. Integer division drops the half from odd counts.
            ushort hecetaTachCount = (ushort)(((byte)fanTachArray[1] << 8 | (byte)fanTachArray[0]) / 2);
            
            
            return Thermals.HecetaInfo.ConvertFanTachDataToRPM(hecetaTachCount);
            
        }

        #region ICloneable implementation

        public override object Clone()
        {
            // The clone goes through the seven-argument constructor, which accepts fan-slot ids
            // and copies all the thresholds.
            HecetaFanSpeedMonitor clone = new HecetaFanSpeedMonitor(IdOfItem, Minimum, Maximum, NormalMin, NormalMax, LowWarningThreshold, HighWarningThreshold);
            
            return clone;
        }

        #endregion
    }

    /// <summary>
    /// Decodes a single register byte into a temperature or a voltage, depending on the item id's
    /// range.
    /// </summary>
    class HecetaTempVoltageMonitor : HecetaDataMonitor<float>
    {
        public HecetaTempVoltageMonitor(CommonDefs.ItemId item_id, float range_min, float range_max)
            : base(item_id, range_min, range_max)
        {
        }

        public HecetaTempVoltageMonitor(CommonDefs.ItemId item_id, float range_min, float range_max, float normal_min, float normal_max, float warning_danger_low, float warning_danger_high)
            : base(item_id, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high)
        {
        }

        public override float GetValueFromData(object hardwareData)
        {
            if ( ((int)IdOfItem >= (int)CommonDefs.ItemId.DtsTemerature) && ((int)IdOfItem <= (int)CommonDefs.ItemId.StatusFanController00) )
            {
                // The second argument is true only for the two baseboard temperature ids, so those
                // bytes go through a different branch of ConvertTemperatureByteToFloat.
                return ((float)Thermals.HecetaInfo.ConvertTemperatureByteToFloat((byte)hardwareData, (int)IdOfItem == (int)CommonDefs.ItemId.BaseboardTemerature ||
                                                                                                     (int)IdOfItem == (int)CommonDefs.ItemId.BaseboardTemerature_alt));
            }
            else if ( ( (int)IdOfItem >= (int)CommonDefs.ItemId.SensorRegVPP3_0_Register) &&
                      ( (int)IdOfItem <= (int)CommonDefs.ItemId.SensorRegVDDR_VTTRegister) )
            {
                // The voltage conversion receives the item id together with the raw byte.
                return((float)Thermals.HecetaInfo.ConvertVoltageByteToFloat(IdOfItem, (byte)hardwareData ));
            }


            
            // Ids outside both ranges, including fan slots, throw here.
            throw new Exception("Unhandled ItemId: " + IdOfItem);
        }

        #region ICloneable implementation

        public override object Clone()
        {
            // Cloned through the full constructor so the normal and warning thresholds carry over.
            HecetaTempVoltageMonitor clone = new HecetaTempVoltageMonitor(IdOfItem, Minimum, Maximum, NormalMin, NormalMax, LowWarningThreshold, HighWarningThreshold);

            return clone;
        }

        #endregion
    }

    /// <summary>
    /// Monitor item with no hardware reads of its own. It builds no messages and throws if asked to
    /// decode data.
    /// </summary>
    class DerivedMonitorItemData<T> : MonitorItemData<T> where T : struct, IComparable
    {
        public DerivedMonitorItemData(CommonDefs.ItemId item, T min, T max)
            : base(item, min, max)
        {
        }

        public override object Clone()
        {
            // Only the id, minimum and maximum are passed on. The normal and warning thresholds
            // are whatever the three-argument base constructor sets.
            DerivedMonitorItemData<T> clone = new DerivedMonitorItemData<T>(IdOfItem, Minimum, Maximum);
            return clone;
        }

        /// <summary>
        /// Calling this always throws, so derived items cannot be decoded from hardware bytes.
        /// </summary>
        public override T GetValueFromData(object hardwareData)
        {
            throw new Exception("GetValueFromData is not implemented for derived monitor items.");
        }

        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return new List<IHardwareCommandMessage>();
        }

        /// <summary>
        /// An empty read list means no SMBus traffic is generated for this item.
        /// </summary>
        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return new List<IHardwareCommandMessage>();
        }

    }
    #endregion Monitors

}
