/*
 * Builds SMBus command messages that read and write Heceta hardware-monitor registers for manual,
 * automatic and backup fan controllers, temperature zones and power limits. Each setting maps its
 * ItemId to a register address. That address is usually a base plus a zero-based index, taken
 * either from the id's offset within its block or from
 * HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex. An apply produces one read-modify-write
 * message. At initialization, a value stored in DiskStoreDevice is pushed back through that same
 * apply path so the hardware and the settings store agree. Continuous settings share a static
 * three-entry OR-mask array, while discrete settings keep a fixed list of allowed values and
 * refuse change subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.Utilities;
using Intel.PerfTune.DeviceData.Thermals;

namespace Intel.PerfTune.DeviceData
{
    #region Definitions of HECETA* setting data subclasses.

    /// <summary>
    /// Continuous float setting whose apply path picks a Heceta register from the range its ItemId
    /// falls in. The fan and zone classes below derive from it and reuse GetApplyMessage unchanged.
    /// </summary>
    internal class HecetaDataContinuousNumericSetting
        : HecetaDataContinuousNumeric
            , ISettingItemData<float>
    {
        /// <summary>
        /// Every construction writes 0xFF into all three entries of the static m_OrMaskForAndigilog
        /// array. This includes subclasses and Clone, so building any instance overwrites mask
        /// values stored by earlier GetApplyMessage calls.
        /// </summary>
        public HecetaDataContinuousNumericSetting(float min, float max, ItemId item_id, bool value_writable, bool reboot_required)
            : base(min, max, item_id, value_writable, reboot_required)
        {
            //
            // Because some hardware can only write out an extreme OR value of 0xFF, we 
            //  must pre-configure an initial OR value of 0xFF.
            //
            for (byte i = 0; i < 3; ++i)
            {
                m_OrMaskForAndigilog[i] = 0xFF;
            }
        }

        /// <summary>
        /// Returns an empty list, with no hardware traffic, when DiskStoreDevice has no stored
        /// value (a null reading). Otherwise it returns exactly what GetApplyMessage builds for the
        /// stored value.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            IComparable reading = DiskStoreDevice.ReadCurrentValue(this.IdOfItem);

            List<IHardwareCommandMessage> messages;
            //
            // If we are able to read our setting from our settings database then apply it so that the motherboard and setting db agree.
            //
            if (reading != null)
            {
                // The cast unboxes, so the stored value must be a boxed float; a value boxed as
                // any other type throws InvalidCastException.
                messages = GetApplyMessage((float)reading, hwResponse, exceptionContext);
            }
            else
            {
                messages = new List<IHardwareCommandMessage>();
            }
            return messages;
        }

        /// <summary>
        /// Chooses register, data byte and mask by testing the ItemId ranges in order: manual fan,
        /// auto fan, backup fan, zone minimum temperature, zone all-on temperature. Any other id
        /// throws. On success the list holds one SmbusByteReadModifyWriteCommandMessage for
        /// HecetaInfo.TheHecetaSmbusAddress; nothing is sent from here.
        /// </summary>
        public List<IHardwareCommandMessage> GetApplyMessage(float appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            byte settingRegister;
            byte writtenValue;
            byte orMask;
            byte index;

            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();

            //
            // Which item we are dealing with determines what kind of SMBUS cmd we must send.
            //
            if (this.IdOfItem >= ItemId.FanController_Begin
                && this.IdOfItem <= ItemId.FanController_End)
            {
                orMask = 0xFF;
                // Fan values go through HecetaInfo.ConvertFloatToByte, while the two temperature
                // branches below truncate to a signed byte instead.
                writtenValue = HecetaInfo.ConvertFloatToByte(appliedSetting);

                //
                // We need to know the index of the Andigilog sub-device that we are dealing with.
                //
                index = (byte)(this.IdOfItem - ItemId.FanController_Begin - 1);
                if (index >= 3)
                {
                    throw new System.Exception("Invalid Fan Controller");
                }

                //
                // The hardware can only write out an extreme OR Mask (0xFF), so we 
                //  must maintain the OR Mask ourselves.
                //
                if (HecetaInfo.TheHecetaVendor == HecetaInfo.HecetaVendor.ANDIGILOG)
                {
                    m_OrMaskForAndigilog[index] = writtenValue;
                }

                // Manual fan registers run consecutively from 0x30, so index 0, 1 and 2 go to
                // 0x30, 0x31 and 0x32.
                settingRegister = (byte)(0x30 + index);
            }

            else if (this.IdOfItem >= ItemId.AutoFanController_Begin
                     && this.IdOfItem <= ItemId.AutoFanController_End)
            {
                orMask = 0xFF;
                writtenValue = HecetaInfo.ConvertFloatToByte(appliedSetting);

                // Same offset and wrap rule as the manual fan branch, counted from
                // AutoFanController_Begin; the registers run from 0x64 to 0x66.
                index = (byte)(this.IdOfItem - ItemId.AutoFanController_Begin - 1);
                if (index >= 3)
                {
                    throw new System.Exception("Invalid Fan Controller");
                }

                settingRegister = (byte)(0x64 + index);
            }

            else if (this.IdOfItem >= ItemId.FanControllerBackup_Begin
                     && this.IdOfItem <= ItemId.FanControllerBackup_End)
            {
                orMask = 0xFF;
                writtenValue = HecetaInfo.ConvertFloatToByte(appliedSetting);

                // Backup fan controllers use the same indexing from FanControllerBackup_Begin,
                // writing to registers 0x38 to 0x3A.
                index = (byte)(this.IdOfItem - ItemId.FanControllerBackup_Begin - 1);
                if (index >= 3)
                {
                    throw new System.Exception("Invalid Fan Controller");
                }

                settingRegister = (byte)(0x38 + index);
            }

            else if (this.IdOfItem >= ItemId.TempZone_T0_min
                     && this.IdOfItem <= ItemId.TempZone_T16_min)
            {
                orMask = 0xFF;
                // The temperature is truncated toward zero and written as a two's-complement byte.
                // For example, 45.7 becomes 45 (0x2D), and -5.0 becomes sbyte -5, written as 0xFB.
                writtenValue = (byte)(sbyte)appliedSetting;

                // temp_usage is the item's position in the T0..T16 block, and the zone map turns
                // it into a one-based zone number. A zone of 0 wraps to index 255 and is rejected,
                // as is any zone above 4.
                byte temp_usage = (byte)(this.IdOfItem - ItemId.TempZone_T0_min);
                index = (byte)(HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[temp_usage] - 1);
                if (index >= 4)
                {
                    throw new System.Exception("Invalid Zone Index");
                }

                // Zone 4 is outside the consecutive run: zones 1, 2 and 3 use 0x67, 0x68 and 0x69,
                // while zone 4 uses register 0x3B.
                if (HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[temp_usage]
                    == 4)
                {
                    settingRegister = 0x3B;
                }
                else
                {
                    settingRegister = (byte)(0x67 + index);
                }
            }
            else if (this.IdOfItem >= ItemId.TempZone_T0_all_on
                     && this.IdOfItem <= ItemId.TempZone_T16_all_on)
            {
                orMask = 0xFF;
                writtenValue = (byte)(sbyte)appliedSetting;

                // Same lookup as the minimum-temperature branch, counted from TempZone_T0_all_on.
                byte temp_usage = (byte)(this.IdOfItem - ItemId.TempZone_T0_all_on);
                index = (byte)(HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[temp_usage] - 1);
                if (index >= 4)
                {
                    throw new System.Exception("Invalid Zone Index");
                }

                // All-on thresholds for zones 1 to 3 sit at 0x6A to 0x6C, and zone 4 goes to 0x3D.
                if (HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[temp_usage]
                    == 4)
                {
                    settingRegister = 0x3D;
                }
                else
                {
                    settingRegister = (byte)(0x6A + index);
                }
            }
            else
            {
                throw new System.Exception("Unhandled ItemId: " + this.IdOfItem);
            }

            // Every branch above sets orMask to 0xFF, so the mask covers all eight bits here; only
            // the range setting further down uses a narrower mask.
            messages.Add(new SmbusByteReadModifyWriteCommandMessage(HecetaInfo.TheHecetaSmbusAddress,
                                                                  settingRegister /* which Heceta register to write */,
                                                                  orMask   /* Or Mask */,
                                                                  writtenValue /* Data to write */,
                                                                  hwResponse,
                                                                  exceptionContext));
            return messages;
        }

        /// <summary>
        /// Commit has no meaning for this device, so both the typed and the object overload throw
        /// for every input.
        /// </summary>
        public List<IHardwareCommandMessage> GetCommitMessage(float commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            throw new System.Exception("Heceta does not support COMMIT messages.");
        }

        #region Non-generic interface implementations

        /// <summary>
        /// Unboxes to float before forwarding, so a value boxed as another type throws
        /// InvalidCastException before the commit overload is reached.
        /// </summary>
        public List<IHardwareCommandMessage> GetCommitMessage(object commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetCommitMessage((float)commitSetting, hwResponse, exceptionContext);
        }

        /// <summary>
        /// Non-generic entry point; as with commit, the argument must be a boxed float.
        /// </summary>
        public List<IHardwareCommandMessage> GetApplyMessage(object appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetApplyMessage((float)appliedSetting, hwResponse, exceptionContext);
        }
        #endregion

        #region IItemData Members

        /// <summary>
        /// The clone is built through the constructor, so it also runs the 0xFF reset of the shared
        /// mask array.
        /// </summary>
        public override object Clone()
        {
            HecetaDataContinuousNumericSetting clone = new HecetaDataContinuousNumericSetting(this.Minimum, this.Maximum, this.IdOfItem, this.IsValueWritable, this.IsRebootRequired);
            return clone;
        }

        #endregion

        //
        // Andigilog device on Heceta has the limitation that the Fan Controller, AUTOCONFIG registers 
        //  have a tri-state of : Hi-to-Low, Lo-to-Hi, OR Masked. The problem is that there is no 
        //  'Or' mask, we can only select off of one of the two bits that effect each Fan Controlle'.  
        //  Andigilog also has a Read-Clear (R/C) write behavior where  each time an AUTOCONFIG register 
        //  is written, all of its bits become 'Set'.
        //
        // To support our CPU Boost functionality, and to allow us to control each Fan Controller's 
        //  behavior independently, we must maintain 'OR Masks' in a manner that accommodates these H/W 
        //  limitations. 
        //
        // In this data structure we shall maintain the OR Masks in a 'bit-centric' manner rather than the 'register-centric' 
        //  manner that the H/W implemented. This assures that we may implement the 'OR Mask' the hardware
        //  can't implement.
        //
        // At initialization time this array is set to all 0xFF.
        //
        public static byte[] m_OrMaskForAndigilog = new byte[3];
    }

    /// <summary>
    /// Base for settings limited to a fixed set of values. It builds read messages for zone range,
    /// fan-temperature and power-limit registers, but leaves decoding and applying to subclasses;
    /// the base versions of those throw.
    /// </summary>
    internal abstract class HecetaDiscreteSetting<T> : BaseItemData<T>
          , ISettingItemData<T>
          , IInitializedDiscreteSetting<T>
        where T : struct, IComparable
    {
        /// <summary>
        /// Allowed values are copied into this private list at construction and never modified
        /// afterwards. That is why the change events below refuse subscribers.
        /// </summary>
        private List<T> m_SupportedValues = new List<T>();
        public HecetaDiscreteSetting(IEnumerable<T> allowed_vals,
                               ItemId item_id, bool value_writable, bool reboot_required)
            : base(item_id, value_writable, reboot_required, SettingModes.None, ParameterConstraintTypes.SupportedValues)
        {
            m_SupportedValues.AddRange(allowed_vals);
        }

        #region IParameterInputDiscrete<T> & IParameterReaderDiscrete<T>"

        public ReadOnlyCollection<T> SupportedValues
        {
            get
            {
                // AsReadOnly wraps the live list, so callers can see the values but cannot add to
                // them.
                return m_SupportedValues.AsReadOnly();
            }
        }
        #endregion


        #region ISettingItemData

        /// <summary>
        /// Returns one read message for a zone range item or a power-limit item, and three for
        /// TempFan_all. The raw bytes come back through hwResponse and are decoded by a subclass's
        /// GetValueFromData.
        /// </summary>
        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            byte settingRegister;
            byte index;

            //
            // Which item we are dealing with determines what kind of SMBUS cmd we must send.
            //  
            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();
            if (this.IdOfItem >= ItemId.TempZone_T0_tcrit
                && this.IdOfItem <= ItemId.TempZone_T16_tcrit)
            {
                // Zone lookup and wrap check as in the continuous apply path: zone 0 wraps to 255
                // and is rejected, as is any zone above 4.
                byte temp_usage = (byte)(this.IdOfItem - ItemId.TempZone_T0_tcrit);
                index = (byte)(HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[temp_usage] - 1);
                if (index >= 4)
                {
                    throw new System.Exception("Invalid Zone Index");
                }

                // Zone 4 is again outside the run: zones 1 to 3 read 0x5F to 0x61, and zone 4
                // reads 0x3C.
                if (HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[temp_usage] == 4)
                {
                    settingRegister = 0x3C;
                }
                else
                {
                    settingRegister = (byte)(0x5F + index);
                }
                messages.Add(new SmbusByteReadCommandMessage(HecetaInfo.TheHecetaSmbusAddress,
                                                                       settingRegister,
                                                                       hwResponse, exceptionContext));
            }
            else if (this.IdOfItem == ItemId.TempFan_all)
            {
                // TempFan_all reads three consecutive registers, 0x5C, 0x5D and 0x5E, as separate
                // messages, so the caller receives three responses in that order.
                for (byte i = 0; i < 3; ++i)
                {
                    settingRegister = (byte)(/* SMBUS Register */ 0x5C + i);
                    messages.Add(new SmbusByteReadCommandMessage(HecetaInfo.TheHecetaSmbusAddress,
                                                                               settingRegister,
                                                                               hwResponse, exceptionContext));
                }
            }
            else if (this.IdOfItem >= ItemId.PowerZone_PLIM1
                     && this.IdOfItem <= ItemId.PowerZone_PLIM8)
            {
                // All eight power-limit items, PLIM1 to PLIM8, read this same single register.
                settingRegister = 0x62;
                messages.Add(new SmbusByteReadCommandMessage(HecetaInfo.TheHecetaSmbusAddress,
                                                                       settingRegister,
                                                                       hwResponse, exceptionContext));
            }
            else
            {
                throw new System.Exception("Unhandled ItemId: " + this.IdOfItem);
            }
            return messages;

        }

        /// <summary>
        /// A subclass must override this to decode raw bytes; HecetaZoneTempRangeSetting does so.
        /// </summary>
        public override T GetValueFromData(object hardwareData)
        {
            throw new System.Exception("Caller must specify the specific HecetaDiscreteSetting class for GetValueFromData.");
        }
        #endregion // ISettingItemData

        /// <summary>
        /// Virtual so a subclass can supply its own register encoding; the object overload further
        /// down dispatches here.
        /// </summary>
        public virtual List<IHardwareCommandMessage> GetApplyMessage(T appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            throw new System.Exception("Caller must specify the specific HecetaDiscreteSetting class for GetApplyMessage.");
        }

        public List<IHardwareCommandMessage> GetCommitMessage(T commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            throw new System.Exception("Heceta does not support COMMIT messages.");
        }

        #region Non-generic interface implementations
        #region IParameterInputDiscrete<T>

        #region IInitializedDiscreteSetting Members

        /// <summary>
        /// Builds a fresh IComparable copy of the supported values on each access, so two reads
        /// return different collection instances with equal contents.
        /// </summary>
        ReadOnlyCollection<IComparable> IInitializedDiscreteSetting.SupportedValues
        {
            get { return TypeHelperFunctions.CopyCollection<IComparable, T>(SupportedValues).AsReadOnly(); }
        }

        /// <summary>
        /// Merging extra values is refused because the list is fixed once construction ends.
        /// </summary>
        void IInitializedDiscreteSetting.UnionSupportedValues(ReadOnlyCollection<IComparable> values)
        {
            throw new System.Exception("This function is not supported by this implementation.");
        }
        #endregion

        #region IParameterReaderDiscrete Members

        ReadOnlyCollection<IComparable> IParameterReaderDiscrete.SupportedValues
        {
            // Forwards to the explicit IInitializedDiscreteSetting property, so both interfaces
            // report the same values.
            get { return (this as IInitializedDiscreteSetting).SupportedValues; }
        }

        /// <summary>
        /// Attaching or detaching a handler through either the generic or non-generic event throws,
        /// so code that wires change handlers to this setting fails at attach time.
        /// </summary>
        event DelegatePropertyChanged<IParameterReaderDiscrete, ReadOnlyCollection<IComparable>> IParameterReaderDiscrete.OnSupportedValuesChanged
        {
            add { throw new System.Exception("This method is intentionally not implemented. SupportedValues cannot change."); }
            remove { throw new System.Exception("This method is intentionally not implemented. SupportedValues cannot change."); }
        }

        public event DelegatePropertyChanged<IParameterReaderDiscrete<T>, ReadOnlyCollection<T>> OnSupportedValuesChanged
        {
            add { throw new System.Exception("This method is intentionally not implemented. SupportedValues cannot change."); }
            remove { throw new System.Exception("This method is intentionally not implemented. SupportedValues cannot change."); }
        }
        #endregion
        #endregion

        /// <summary>
        /// The argument must be a boxed T; the typed overload it calls then throws unconditionally.
        /// </summary>
        public List<IHardwareCommandMessage> GetCommitMessage(object commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetCommitMessage((T)commitSetting, hwResponse, exceptionContext);
        }

        /// <summary>
        /// Overridden by HecetaZoneTempRangeSetting; here the unboxing cast requires exactly T.
        /// </summary>
        public virtual List<IHardwareCommandMessage> GetApplyMessage(object appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetApplyMessage((T)appliedSetting, hwResponse, exceptionContext);
        }

        #endregion // non-generic interface implementations
    }

    /// <summary>
    /// Manual fan controller setting that also carries the fan usage numbers it drives. Applying
    /// goes through the inherited continuous-setting path.
    /// </summary>
    internal class HecetaFanControllerSetting
        : HecetaDataContinuousNumericSetting
            , IInitializedFanControllerConfigSetting
    {
        byte[] m_FanUsages;

        /// <summary>
        /// The id check runs only when the runtime type is exactly this class, which lets
        /// HecetaAutoFanControllerSetting pass auto-fan and backup ids through. Usages are checked
        /// on every construction: any value above 13 throws ArgumentException, and a null array
        /// throws once it is enumerated.
        /// </summary>
        public HecetaFanControllerSetting(float min, float max, ItemId item_id, bool value_writable, bool reboot_required,
                                          byte[] fan_usages)
            : base(min, max, item_id, value_writable, reboot_required)
        {
            if (this.GetType() == typeof(HecetaFanControllerSetting))
            {
                if (item_id < ItemId.FanController_1
                    || item_id > ItemId.FanController_3)
                {
                    throw new ArgumentException("item_id of "
                        + item_id.ToString() + " is not valid for this class.", "item_id");
                }
            }
            //
            // Validate the fan_usages are valid.  This vendor (Heceta/Andigilog) has a min of zero and max of 13.
            //
            byte smallest_fan_usage = 0;
            byte largest_fan_usage = 13;
            foreach (byte fan_usage in fan_usages)
            {
                if (fan_usage < smallest_fan_usage
                    || fan_usage > largest_fan_usage)
                {
                    throw new ArgumentException("fan_usages contains an invalid fan usage: " + fan_usage,
                        "fan_usages");
                }
            }
            // The array is stored by reference. FanUsages returns that same array and Clone passes
            // it on, so a clone and its source share one array.
            m_FanUsages = fan_usages;
        }

        #region IInitializedFanControllerConfigSetting Members
        public byte[] FanUsages
        {
            get { return m_FanUsages; }
        }
        #endregion

        #region IItemData Members

        public override object Clone()
        {
            HecetaFanControllerSetting clone = new HecetaFanControllerSetting(
                this.Minimum,
                this.Maximum,
                this.IdOfItem,
                this.IsValueWritable,
                this.IsRebootRequired,
                this.FanUsages
                );
            return clone;
        }

        #endregion
    }

    // This class was created to differentiate between the Fan and Auto Fan types at
    //  the top level of the settings area, not because the internal properties are different. 
    //  This class could really be combined with the above class 
    //  and not have a noticeable functional difference. 
    //
    internal class HecetaAutoFanControllerSetting
        : HecetaFanControllerSetting
            , IInitializedHecetaAutoFanControllerConfigSetting
    {
        /// <summary>
        /// Temperature usage numbers, stored as given with no range or null check.
        /// </summary>
        byte[] m_TempUsages;
        /// <summary>
        /// Accepts AutoFanController_1..3 or FanControllerBackup_1..3, and throws for any other id
        /// unless the runtime type is a further subclass. Because the runtime type here is not
        /// HecetaFanControllerSetting, the base constructor skips its manual-fan id check.
        /// </summary>
        public HecetaAutoFanControllerSetting(float min, float max, ItemId item_id,
                                        bool value_writable, bool reboot_required,
                                        byte[] fan_usages, byte[] temp_usages)
            : base(min, max, item_id, value_writable, reboot_required, fan_usages)
        {
            // Derived classes don't need to pass the subsequent checks
            if (this.GetType() == typeof(HecetaAutoFanControllerSetting))
            {
                if (item_id < ItemId.AutoFanController_1
                    || item_id > ItemId.AutoFanController_3)
                {
                    if (item_id < ItemId.FanControllerBackup_1
                        || item_id > ItemId.FanControllerBackup_3)
                    {
                        throw new ArgumentException("item_id of "
                            + item_id.ToString() + " is not valid for this class.", "item_id");
                    }
                }
            }
            m_TempUsages = temp_usages;
        }

        public byte[] TempUsages
        {
            get { return m_TempUsages; }
        }

        #region IItemData Members

        public override object Clone()
        {
            // Passes the same FanUsages and TempUsages arrays, so the clone shares both with this
            // instance.
            return new HecetaAutoFanControllerSetting(
                this.Minimum,
                this.Maximum,
                this.IdOfItem,
                this.IsValueWritable,
                this.IsRebootRequired,
                this.FanUsages,
                this.TempUsages
                );
        }

        #endregion

    }

    /// <summary>
    /// Used to encapsulate the Heceta MINZONETEMP<x> register data
    /// </summary>
    internal class HecetaZoneMinTempSetting
        : HecetaDataContinuousNumericSetting
            , IInitializedHecetaMinTempSetting
    {
        byte m_TempUsage;
        /// <summary>
        /// Rejects ids outside TempZone_T0_min..TempZone_T16_min, then records the offset as
        /// TempUsage. TempZone_T0_min gives 0 and the next id gives 1; that same offset indexes the
        /// zone map during apply.
        /// </summary>
        public HecetaZoneMinTempSetting(float min, float max, ItemId item_id, bool value_writable, bool reboot_required)
            : base(min, max, item_id, value_writable, reboot_required)
        {
            if (item_id < ItemId.TempZone_T0_min
                || item_id > ItemId.TempZone_T16_min)
            {
                throw new ArgumentException("item_id of "
                    + item_id.ToString() + " is not valid for this class.", "item_id");
            }
            m_TempUsage = (byte)(item_id - ItemId.TempZone_T0_min);
        }

        #region IInitializedHecetaMinTempSetting Members

        public byte TempUsage
        {
            get { return m_TempUsage; }
        }
        #endregion
    }

    /// <summary>
    /// Used to encapsulate the Heceta FANALLON<x> register data
    /// </summary>
    internal class HecetaZoneAllOnTempSetting
        : HecetaDataContinuousNumericSetting
            , IInitializedAllOnTempSetting

    {
        byte m_TempUsage;
        /// <summary>
        /// Same rule for the all-on block: ids outside TempZone_T0_all_on..TempZone_T16_all_on
        /// throw, and the offset becomes TempUsage.
        /// </summary>
        public HecetaZoneAllOnTempSetting(float min, float max, ItemId item_id, bool value_writable, bool reboot_required)
            : base(min, max, item_id, value_writable, reboot_required)
        {
            if (item_id < ItemId.TempZone_T0_all_on
                || item_id > ItemId.TempZone_T16_all_on)
            {
                throw new ArgumentException("item_id of "
                    + item_id.ToString() + " is not valid for this class.", "item_id");
            }
            m_TempUsage = (byte)(item_id - ItemId.TempZone_T0_all_on);
        }

        #region IInitializedAllOnTempSetting Members

        public byte TempUsage
        {
            get { return m_TempUsage; }
        }
        #endregion
    }

    /// <summary>
    /// Used to encapsulate the Heceta TZONERANGE<x> register data
    /// </summary>
    internal class HecetaZoneTempRangeSetting
        : HecetaDiscreteSetting<float>

            , IInitializedHecetaTempRangeSetting
    {
        byte m_TempUsage;
        /// <summary>
        /// Allowed values come from HecetaInfo.TheHeceta.AllowedTempRanges and are copied at
        /// construction, so HecetaInfo must be populated before any instance is built. Later
        /// changes to that table do not reach existing instances.
        /// </summary>
        public HecetaZoneTempRangeSetting(ItemId item_id, bool value_writable, bool reboot_required)
            : base(HecetaInfo.TheHeceta.AllowedTempRanges.Values, item_id, value_writable, reboot_required)
        {
            if (item_id < ItemId.TempZone_T0_tcrit
                || item_id > ItemId.TempZone_T16_tcrit)
            {
                throw new ArgumentException("item_id of "
                    + item_id.ToString() + " is not valid for this class.", "item_id");
            }
            m_TempUsage = (byte)(item_id - ItemId.TempZone_T0_tcrit);
        }

        #region non-generic class interface implementation

        /// <summary>
        /// Same flow as the continuous setting: nothing stored yields an empty list. A stored value
        /// must be a boxed float and is re-applied through the typed GetApplyMessage below.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            IComparable reading = DiskStoreDevice.ReadCurrentValue(this.IdOfItem);

            List<IHardwareCommandMessage> messages;
            //
            // If we are able to read our setting from our settings database then apply it so that the motherboard and setting db agree.
            //
            if (reading != null)
            {
                messages = GetApplyMessage((float)reading, hwResponse, exceptionContext);
            }
            else
            {
                messages = new List<IHardwareCommandMessage>();
            }
            return messages;
        }

        #endregion

        #region IInitializedHecetaTempRangeSetting Members

        public byte TempUsage
        {
            get { return m_TempUsage; }
        }

        #endregion

        #region non-generic interface implementations

        /// <summary>
        /// Overrides the base object overload so the unboxed float goes straight to this class's
        /// typed overload.
        /// </summary>
        public override List<IHardwareCommandMessage> GetApplyMessage(object appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return GetApplyMessage((float)appliedSetting, hwResponse, exceptionContext);
        }


        /// <summary>
        /// Builds one read-modify-write message for the zone's range register, the same register
        /// GetReadMessage reads.
        /// </summary>
        public override List<IHardwareCommandMessage> GetApplyMessage(float appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            byte settingRegister;
            byte writtenValue;
            byte orMask;

            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();


            if (this.IdOfItem >= ItemId.TempZone_T0_tcrit
                && this.IdOfItem <= ItemId.TempZone_T16_tcrit)
            {
                // The range code lives in the upper four bits, so the mask is 0xF0 and the code is
                // shifted left by four. For example, a code of 0x9 is written as 0x90.
                orMask = 0xF0;
                // RangeToRanx turns a range value into its code, and GetValueFromData uses
                // RanxToRange to go back the other way.
                writtenValue = HecetaInfo.TheHeceta.RangeToRanx[appliedSetting];
                writtenValue <<= 4; // This setting holds its data in the upper nibble of its byte

                byte temp_usage = (byte)(this.IdOfItem - ItemId.TempZone_T0_tcrit);
                // Zone 0 wraps to index 255 and any zone above 4 exceeds 3, and both throw below.
                byte index = (byte)(HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[temp_usage] - 1);
                if (index >= 4)
                {
                    throw new System.Exception("Invalid Zone Index");
                }

                if (HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[temp_usage] == 4)
                {
                    settingRegister = 0x3C;
                }
                else
                {
                    settingRegister = (byte)(0x5F + index);
                }
            }
            else
            {
                throw new System.Exception("Unhandled ItemId: " + this.IdOfItem);
            }


            messages.Add(new SmbusByteReadModifyWriteCommandMessage(HecetaInfo.TheHecetaSmbusAddress,
                                                                  settingRegister /* which Heceta register to write */,
                                                                  orMask   /* Or Mask */,
                                                                  writtenValue /* Data to write */,
                                                                  hwResponse,
                                                                  exceptionContext));
            return messages;
        }

        /// <summary>
        /// Decodes the byte from a read of the range register; hardwareData must be a boxed byte
        /// for the cast to succeed.
        /// </summary>
        public override float GetValueFromData(object hardwareData)
        {
            float returnValue;
            if (this.IdOfItem >= ItemId.TempZone_T0_tcrit
                    && this.IdOfItem <= ItemId.TempZone_T16_tcrit)
            {
                // Keeps only the upper nibble and ignores the lower four bits. For example, raw
                // byte 0xA3 gives nibble 0xA, and the value returned is RanxToRange[10].
                byte nibble = (byte)(((byte)hardwareData & 0xF0) >> 4);
                returnValue = HecetaInfo.TheHeceta.RanxToRange[nibble];
            }
            else
            {
                throw new System.Exception("Unhandled ItemId: " + this.IdOfItem);
            }
            return returnValue;

        }
        #endregion

        #region IItemData Members

        /// <summary>
        /// Rebuilding through the constructor re-reads AllowedTempRanges from HecetaInfo rather
        /// than copying this instance's list.
        /// </summary>
        public override object Clone()
        {
            HecetaZoneTempRangeSetting clone = new HecetaZoneTempRangeSetting(
                this.IdOfItem,
                this.IsValueWritable,
                this.IsRebootRequired
                );
            return clone;
        }

        #endregion
    }


    #endregion
}
