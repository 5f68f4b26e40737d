using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Intel.PerfTune.CommonDefs;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using System.Diagnostics.Contracts;
using Intel.PerfTune.DeviceData;
using Intel.PerfTune.HardwareAbstraction;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// Represents SMbus devices and the setting specific characteristics
    /// </summary>
    /// <typeparam name="S">SmbusBlock, SmbusByte, or SmbusWord ItemData 'Generic' type <SmbusSettingsInitData<T>> </typeparam>
    /// <typeparam name="T">Either Int32 or String concrete type </typeparam>
    public abstract class SmbusSettingItemData<S, T> : GenericSettingItemData<S, T> 
        where T : struct, IComparable
    {
        protected Byte[] m_SmbusCommand;
        protected Byte? m_SmbusAddress = null;

        public SmbusSettingItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired, SettingModes mode)
            : base(idOfItem, valueWritable, rebootRequired, mode)
        {
        }

        /// <summary>
        /// A Byte is a value type and never equals null, so when commands are already loaded this
        /// always leaves the device ready.
        /// </summary>
        public virtual void LoadSmbusAddress(Byte smbusAddress)
        {
            m_SmbusAddress = smbusAddress;

            // We may have already previously loaded the SmbusCommand, which is followed by the SmbusAddress. 
            if (m_SmbusCommand != null)
            {
                for (int i = 0; i < m_SmbusCommand.Length; i++) {
                    this.m_DeviceReady = true;
                    if (m_SmbusCommand[i].Equals(null))
                    {
                        m_DeviceReady = false;
                    } //End IF (m_SmbusCommand[i].Equals(null..
                } // End For (int...
            } //End ID (m_SmbusCommand != null..
        }

        /// <summary>
        /// Copies the caller's array, so later changes to it do not reach this item.
        /// </summary>
        public virtual void LoadSmbusCommand(Byte[] smbusCommand)
        {
            m_SmbusCommand = new Byte[smbusCommand.Length];
            for (int i = 0; i < smbusCommand.Length; i++)
            {
                m_SmbusCommand[i] = smbusCommand[i];
            }

            // Load Smbus Address can come before or after SmbusCommand, so check for it when we load it
            if (m_SmbusAddress.HasValue) { m_DeviceReady = true; }

        }

        public override List<IHardwareCommandMessage> GetCommitMessage(T commitSetting, HardwareCommandResponse hwResponse, object exceptionContext) 
        { throw new Exception("SMBus Devices do not support Commit messages"); }
    }

    /// <summary>
    /// Represents an SmbusBlock device, which is entirely described by indexed single of a byte value, 
    /// mask, and offset byte address. Identical and consistent mask and offset commands can be logically 
    /// issued to Pch device, because the hardware layer behind this abstraction will create a new SMbus 
    /// message for every index, for every mask, and for every offset that cannot be maxmimized at a byte 
    /// per message basis. 
    /// </summary>
    /// <typeparam name="T">Either Int32 or String concrete type </typeparam>
    public class SmbusBlockItemData<T> : SmbusSettingItemData<SmbusBlockSettingsInitData, T>, IItemData, IParameterReader<T>
            where T : struct, IComparable
    {
        protected List<SmbusBlockSettingsInitData> m_InitializationList = new List<SmbusBlockSettingsInitData>();
        public SmbusBlockItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired, SettingModes mode)
            : base(idOfItem, valueWritable, rebootRequired, mode)
        { }

        /// <summary>
        /// Each call queues a separate one-setting message, sent in call order by
        /// GetInitializationMessage.
        /// </summary>
        public void LoadSmbusBlockSizeInit(Byte offset, Byte andMask, Byte orMask)
        {
            SmbusBlockSetting setting = new SmbusBlockSetting(offset, andMask, orMask);
            SmbusBlockSettingsInitData initmsg = new SmbusBlockSettingsInitData();
            initmsg.settings.Add(setting);

            // Add initialization message to the list
            m_InitializationList.Add(initmsg);
        }

        public override void LoadSmbusCommand(Byte[] smbusCommand)
        {
            throw new ApplicationException("Loading Smbus Command not permitted in SMBus Block operation");
        }

        /// <summary>
        /// m_SmbusAddress.Value throws InvalidOperationException if no address was loaded. The same
        /// holds for the apply and read messages.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();
            Byte[][] settings;
            foreach (SmbusBlockSettingsInitData initData in this.m_InitializationList)
            {
                settings = this._ConvertToSmbusArrays(initData);
                value.Add(new SmbusBlockReadModifyWriteCommandMessage(m_SmbusAddress.Value, settings, hwResponse, exceptionContext));
              } //End Foreach
            return value;
        }

        public override List<IHardwareCommandMessage> GetApplyMessage(T appliedValue, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();
            Byte[][] settings;
            // Create a homogenous ItemGroup appliedItemGroup, and send contents in block commands
            T item = appliedValue;
            GenericValueDataPair dataPair = GetInstance(item);
            settings = this._ConvertToSmbusArrays(dataPair.GenericSettingHardwareData);
            value.Add(new SmbusBlockReadModifyWriteCommandMessage(m_SmbusAddress.Value, settings, hwResponse, exceptionContext));
            return value;
        }

        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();
            value.Add(new SmbusBlockReadCommandMessage(m_SmbusAddress.Value, hwResponse, exceptionContext));
            return value;
        }

        IComparable IItemData.GetValueFromData(object HardwareData)
        {
            return GetValueFromData(HardwareData);
        }

        /// <summary>
        /// HardwareData must be an array whose elements can be copied into Byte. hwValue is indexed
        /// by each setting's index, so a block shorter than the largest index throws.
        /// </summary>
        public override T GetValueFromData(object HardwareData)
        {
            Contract.Ensures(m_Settings.Count > 0);
            bool match = false;
            int i, j;
            Byte[] hwValue;
            try
            {
                hwValue = new Byte[((Array)HardwareData).Length];
                ((Array)HardwareData).CopyTo(hwValue, 0);
            }
            catch
            {
                throw new Exception("Hardware Data type does not match expected value for SMBus Block type device.");
            }
            List<int> foundIndexes = new List<int>();
            // A block matches a setting when, on every checked index, the bits in andMask equal
            // the same bits of orMask. For example, andMask 0x0F and orMask 0x05 match a read byte
            // of 0xA5 but not 0xA4.
            switch (m_Mode)
            {
                case (SettingModes.Auto):
                    if (m_AutoModeSetting != null && m_AutoModeSetting.GenericSettingHardwareData.settings.Count > 0)
                    {
                        match = true;
                        // The loop runs backwards, so when two entries share an index, only the
                        // last one written is checked. That last one decides the byte's final
                        // bits.
                        for (i = (m_AutoModeSetting.GenericSettingHardwareData.settings.Count - 1); i >= 0; i--)
                        {
                            SmbusBlockSetting setting = m_AutoModeSetting.GenericSettingHardwareData.settings[i];

                            // Don't check settings to be ignored when reading, or, settings having identical index values.
                            // This has occured when using:
                            // Offset = 0x01, AndMask = 0xFF, OrMask = 0x0E
                            // Offset = 0x01, AndMask = 0x01, 0rMask = 0x00
                            if ((setting.ignoreOnRead == false) && (!foundIndexes.Contains(setting.index)))
                            {
                                foundIndexes.Add(setting.index);
                                if ((setting.andMask & hwValue[setting.index]) != (setting.andMask & setting.orMask))
                                {
                                    match = false;
                                } //End IF ((setting.andMask..
                            } //End IF (setting.ignoreOnRead..
                        } //End For (int...
                        foundIndexes.Clear();
                        if (match)
                        { return m_AutoModeSetting.Value; } //End IF (match
                    } // End IF (m_AutoModeSetting..
                    // With no auto-mode match, the table is tried in order, and the first matching
                    // entry wins.
                    for (i = 0; i < m_Settings.Count; i++)
                    {
                        match = true;
                        for (j = (m_Settings[i].GenericSettingHardwareData.settings.Count - 1); j >= 0; j--)
                        {
                            SmbusBlockSetting setting = m_Settings[i].GenericSettingHardwareData.settings[j];
                            if ((setting.ignoreOnRead == false) && (!foundIndexes.Contains(setting.index)))
                            {
                                foundIndexes.Add(setting.index);
                                if ((setting.andMask & hwValue[setting.index]) != (setting.andMask & setting.orMask))
                                {
                                    match = false;
                                } //End IF ((setting.andMask..
                            } //End IF (setting.ignoreOnRead..
                        } //End For (int...
                        foundIndexes.Clear();
                        if (match)
                        { return m_Settings[i].Value; } //End IF (match
                    } //End For (int...
                    // Nothing matched, so the code falls to Manual. Manual mode also always ends
                    // in the exception, after it lists the bytes read.
                    goto case SettingModes.Manual;
                default: throw new InvalidOperationException("Unhandled SettingsMode.");
                case (SettingModes.Manual):
                    System.Text.StringBuilder badValues = new System.Text.StringBuilder();
                    // The report lists only the indexes named by the first table entry. It throws
                    // if m_Settings is empty.
                    for (i = (m_Settings[0].GenericSettingHardwareData.settings.Count - 1); i >= 0; i--)
                    {
                        SmbusBlockSetting setting = m_Settings[0].GenericSettingHardwareData.settings[i];
                        // Don't report settings having identical index values more than once.
                        // This has occured when using:
                        // Offset = 0x01, AndMask = 0xFF, OrMask = 0x0E
                        // Offset = 0x01, AndMask = 0x01, 0rMask = 0x00
                        if (!foundIndexes.Contains(setting.index))
                        {
                            foundIndexes.Add(setting.index);
                            badValues.Append("\tIndex: 0x" + setting.index.ToString("X2") + "; " + "Value: 0x" + hwValue[setting.index].ToString("X2") + "\n");
                        } //End IF (!foundIndexes..
                    } //End For (int...
                    throw new Exception("Data does not match any items in the SMBus Block Device settings table.\n"
                                        + "Data read from SMBus device at address 0x" + m_SmbusAddress.Value.ToString("X2") + " as follows:\n"
                                        + badValues.ToString());
            } //End Switch
        }

        /// <summary>
        /// The copy has only the constructor arguments: loaded addresses, commands and init
        /// messages are not carried over.
        /// </summary>
        public override object Clone()
        {
            SmbusBlockItemData<T> value = new SmbusBlockItemData<T>(this.IdOfItem, this.IsValueWritable, this.IsRebootRequired, this.Mode);
            return value;
        }

        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnValueChanged
        {
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }
        
        /// <summary>
        /// Row 0 holds the indexes, row 1 the and masks, and row 2 the or masks. Each property
        /// getter builds a new array, so every loop step rebuilds all three.
        /// </summary>
        protected Byte[][] _ConvertToSmbusArrays(SmbusBlockSettingsInitData setting)
        {
            Byte[][] result = null;
            int i;
            int maxValues = setting.Indexes.Length;
            result = new Byte[3][] { new Byte[maxValues], new Byte[maxValues], new Byte[maxValues] };

            for (i = 0; i < maxValues; i++)
            {
                result[0][i] = setting.Indexes[i];
                result[1][i] = setting.AndMasks[i];
                result[2][i] = setting.OrMasks[i];
            } //End For (i = 0...
            return result;
        }

    }

    /// <summary>
    /// Represents an SmbusByte device item, which is entirely described by a single smbus offset, a 
    /// and mask of a single byte indicating its writable bits, and an or mask of a single byte indicating the 
    /// value of those writable bits. This smbus device type has a single mask and single offset to resolve all 
    /// of the Ga's for a setting.
    /// </summary>
    /// <typeparam name="T">Either Int32 or String concrete type </typeparam>
    public class SmbusByteItemData<T> : SmbusSettingItemData<SmbusSettingsInitData<Byte>, T>, IItemData, IParameterReader<T>
            where T : struct, IComparable
    {
        public SmbusByteItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired, SettingModes mode)
            : base(idOfItem, valueWritable, rebootRequired, mode)
        { }

        /// <summary>
        /// Returns the initialization messages, of which this device type needs none.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();
            return value;
        }

        public override List<IHardwareCommandMessage> GetApplyMessage(T appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // The command bytes loaded by LoadSmbusCommand are not used here: each message takes
            // its command from the setting itself.
            Contract.Ensures(m_SmbusCommand.Length >= 1);
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();
            GenericValueDataPair dataPair = GetInstance(appliedSetting);
            foreach (SmbusSetting<Byte> setting in dataPair.GenericSettingHardwareData.settings)
            {
                value.Add(new SmbusByteReadModifyWriteCommandMessage(m_SmbusAddress.Value, setting.smbusCommand, setting.andMask, setting.orMask, hwResponse, exceptionContext));
            }
            return value;
        }

        /// <summary>
        /// One read per distinct command across all settings, in first-seen order. GetValueFromData
        /// depends on this same order.
        /// </summary>
        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            Contract.Ensures(m_SmbusCommand.Length >= 1);
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();
            List<Byte> offset = new List<byte>();
            offset = _GetUniqueSmbusCommandIndex();

            foreach (Byte cmd in offset)
            {
                value.Add(new SmbusByteReadCommandMessage(m_SmbusAddress.Value, cmd, hwResponse, exceptionContext));
            }
            return value;
        }


        IComparable IItemData.GetValueFromData(object HardwareData)
        {
            return GetValueFromData(HardwareData);
        }

        /// <summary>
        /// The data is either a single boxed byte or an object[] in the order of
        /// _GetUniqueSmbusCommandIndex. A single value therefore lines up only with the first
        /// distinct command.
        /// </summary>
        public override T GetValueFromData(object HardwareData)
        {
            Contract.Ensures(m_Settings.Count > 0);
            bool match = true;
            List<Byte> uniqueOffsets = new List<byte>();
            uniqueOffsets = _GetUniqueSmbusCommandIndex();
            Byte[] hwValue;
            object[] HardwareObjectArray = HardwareData as object[];

            // if HardwareData is not an array, create an array of length[1] and assign it that value
            if (HardwareObjectArray == null)
            {
                hwValue = new Byte[1];
                hwValue[0] = (byte)HardwareData;
            }
            else  // It is an Array, easy copy!
            {
                hwValue = new Byte[HardwareObjectArray.Length];
                HardwareObjectArray.CopyTo(hwValue, 0);
            }

            switch (m_Mode)
            {
                case (SettingModes.Auto):
                    for (int i = 0; i < m_Settings.Count; i++)
                    {
                        match = true;

                        List<SmbusSetting<byte>> currentSettings = m_Settings[i].GenericSettingHardwareData.settings;

                        // Get settings is index-based, whereas value is offset-based, 
                        // So let the index get translated into offset index's 
                        for (int j = 0; j < currentSettings.Count; j++)
                        {
                            if (currentSettings[j].ignoreOnRead == false)
                            {
                                // Maps the command to its position in the read data. For example,
                                // with distinct commands {0x10, 0x20}, command 0x20 reads
                                // hwValue[1].
                                int uniqueMaskIndex = uniqueOffsets.IndexOf(currentSettings[j].smbusCommand);
                                if ((currentSettings[j].andMask & hwValue[uniqueMaskIndex]) != (currentSettings[j].andMask & currentSettings[j].orMask))
                                {
                                    match = false;
                                }
                            }
                        }

                        if (match)
                        { return m_Settings[i].Value; }

                    }
                    // Nothing matched, so the code falls to Manual and always throws.
                    goto case SettingModes.Manual;
                default: throw new InvalidOperationException("Unhandled SettingsMode");
                case (SettingModes.Manual):
                    {
                        throw new Exception("Data does not match any items in the SMBus Byte Device settings table.");
                    }
            }
        }

        public override object Clone()
        {
            SmbusByteItemData<T> value = new SmbusByteItemData<T>(this.IdOfItem, this.IsValueWritable, this.IsRebootRequired, this.Mode);
            return value;
        }
        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnValueChanged
        {
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }

        /// <summary>
        /// Gathers the distinct commands in first-seen order across every table entry. Reads and
        /// decoding both depend on this order.
        /// </summary>
        private List<Byte> _GetUniqueSmbusCommandIndex()
        {
            List<byte> value = new List<byte>();
            foreach (GenericValueDataPair dataPair in m_Settings)
            {
                foreach (SmbusSetting<Byte> hardwareIndex in dataPair.GenericSettingHardwareData.settings)
                {
                    if (!value.Contains(hardwareIndex.smbusCommand)) value.Add(hardwareIndex.smbusCommand);
                }
            }
            return value;
        }

    }

    /// <summary>
    /// Represents an SmbusWord device item, which is entirely described by a single smbus offset, a 2-byte 
    /// and mask indicating its writable bits, and a 2-byte or mask indicating the 
    /// value of those writable bits. This smbus device type has a single mask and single offset to resolve all 
    /// of the Ga's for a setting.
    /// </summary>
    /// <typeparam name="T">Either Int32 or String concrete type </typeparam>
    public class SmbusWordItemData<T> : SmbusSettingItemData<SmbusSettingsInitData<UInt16>, T>, IItemData, IParameterReader<T>
            where T : struct, IComparable
    {
        public SmbusWordItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired, SettingModes mode)
            : base(idOfItem, valueWritable, rebootRequired, mode)
        { }

        /// <summary>
        /// Returns the initialization messages, of which this device type needs none.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();
            return value;
        }

        public override List<IHardwareCommandMessage> GetApplyMessage(T appliedSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            Contract.Ensures(m_SmbusCommand.Length >= 1);
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();
            GenericValueDataPair dataPair = GetInstance(appliedSetting);
            foreach (SmbusSetting<UInt16> setting in dataPair.GenericSettingHardwareData.settings)
            {
                value.Add(new SmbusWordReadModifyWriteCommandMessage(m_SmbusAddress.Value, setting.smbusCommand, setting.andMask, setting.orMask, hwResponse, exceptionContext));
            }

            return value;
        }

        /// <summary>
        /// Each command is read with a word read message, as the settings here use 16-bit masks.
        /// </summary>
        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            Contract.Ensures(m_SmbusCommand.Length >= 1);
            List<IHardwareCommandMessage> value = new List<IHardwareCommandMessage>();

            List<Byte> offset = new List<byte>();
            offset = _GetUniqueSmbusCommandIndex();

            foreach (Byte cmd in offset)
            {
                value.Add(new SmbusWordReadCommandMessage(m_SmbusAddress.Value, cmd, hwResponse, exceptionContext));
            }
            return value;
        }


        IComparable IItemData.GetValueFromData(object HardwareData)
        {
                return GetValueFromData(HardwareData);
        }

        /// <summary>
        /// This method ignores the mode: every mode tries the table in order and throws if nothing
        /// matches. A single value has to be a boxed UInt16, or the unbox throws.
        /// </summary>
        public override T GetValueFromData(object HardwareData)
        {
            Contract.Ensures(m_Settings.Count > 0);
            bool match = true;
            List<Byte> uniqueOffsets = new List<byte>();
            uniqueOffsets = _GetUniqueSmbusCommandIndex();
            UInt16[] hwValue;
            object[] HardwareObjectArray = HardwareData as object[];

            // if HardwareData is not an array, create an array of length[1] and assign it that value
            if (HardwareObjectArray == null)
            {
                hwValue = new UInt16[1];
                hwValue[0] = (UInt16)HardwareData;
            }
            else  // It is an Array, easy copy!
            {
                hwValue = new UInt16[HardwareObjectArray.Length];
                HardwareObjectArray.CopyTo(hwValue, 0);
            }

            {
                for (int i = 0; i < m_Settings.Count; i++)
                {
                    match = true;

                    List<SmbusSetting<UInt16>> currentSettings = m_Settings[i].GenericSettingHardwareData.settings;

                    // Get settings is index-based, whereas value is offset-based, 
                    // So let the index get translated into offset index's 
                    for (int j = 0; j < currentSettings.Count; j++)
                    {
                        if (currentSettings[j].ignoreOnRead == false)
                        {
                            int uniqueMaskIndex = uniqueOffsets.IndexOf(currentSettings[j].smbusCommand);
                            if ((currentSettings[j].andMask & hwValue[uniqueMaskIndex]) != (currentSettings[j].andMask & currentSettings[j].orMask))
                            {
                                match = false;
                            }
                        }
                    }

                    if (match)
                    { return m_Settings[i].Value; }
                }
            }
            throw new Exception("Data does not match any items in the SMBus Word Device settings table.");
        }

        public override object Clone()
        {
            SmbusWordItemData<T> value = new SmbusWordItemData<T>(this.IdOfItem, this.IsValueWritable, this.IsRebootRequired, this.Mode);
            return value;
        }
        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnValueChanged
        {
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }

        private List<Byte> _GetUniqueSmbusCommandIndex()
        {
            List<byte> value = new List<byte>();
            foreach (GenericValueDataPair dataPair in m_Settings)
            {
                foreach (SmbusSetting<UInt16> hardwareIndex in dataPair.GenericSettingHardwareData.settings)
                {
                    if (!value.Contains(hardwareIndex.smbusCommand)) value.Add(hardwareIndex.smbusCommand);
                }
            }
            return value;
        }

    }

}
