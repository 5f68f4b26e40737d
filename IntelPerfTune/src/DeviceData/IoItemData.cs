using System;
using System.Collections.Generic;
using System.Linq;
using Intel.GenericParameters.ReadOnly;
using Intel.GenericParameters.Input;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.Utilities;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// The class for any read or write of memory-mapped IO locations by the
    /// HAL in the PerfTune software.
    /// </summary>
    /// <typeparam name="S">The data type of a single hardware register.</typeparam>
    /// <typeparam name="T">The value type of the setting.</typeparam>
    public class IoItemData<S,T> : GenericSettingItemData<IoSettingsInitData<S>, T>, IItemData, IParameterReader<T>, IIoItemData
        where S : struct, IComparable
        where T : struct, IComparable
    {
        /// <summary>
        /// Variable to determine what type of idefinition data this class
        /// will contain. Determined in Load*IoData(…) functions.
        /// </summary>
        protected IoType m_IoType;

        /// <summary>
        /// List of the data needed to initialize HW. Contains hw data that
        /// is not managed by the GenericHW class.
        /// </summary>
        protected List<IoSettingsInitData<S>> m_InitializationList = new List<IoSettingsInitData<S>>();

        /// <summary>
        /// Port address that data is read from.
        /// </summary>
        protected uint? m_DataPort = null;

        /// <summary>
        /// Port address where data is read from. Only in IoType ==
        /// LegacyPortIndexIo
        /// </summary>
        protected uint? m_IndexPort = null;

        /// <summary>
        /// Base address of the memory mapped IO where the data is read
        /// from.
        /// </summary>
        protected uint? m_BaseAddress = null;

        /// <summary>
        /// Constructor for IoItemData, takes in the same data as
        /// GenericSettingItemData, since this is a derived class.
        /// </summary>
        public IoItemData(ItemId idOfItem, bool valueWritable, bool rebootRequired, SettingModes mode)
            : base(idOfItem, valueWritable, rebootRequired, mode)
        {
        }

        /// <summary>
        /// Load Memory Mapped IO data into member variables so that the
        /// functions of this class can use it.
        /// </summary>
        /// <param name="baseAddress">Int value of the base address of the memory mapped IO</param>
        public void LoadMemoryMappedIoData(uint baseAddress)
        {
            // Each Load method overwrites m_IoType, so the last call decides which addressing mode
            // is used. Fields set by an earlier call are left in place.
            m_IoType = IoType.MemoryMappedIo;
            m_BaseAddress = baseAddress;
        }

        /// <summary>
        /// Load an IO definition for a simple legacy port I/O.
        /// </summary>
        /// <param name="dataPort">The port to read data from.</param>
        public void LoadLegacyPortIoData(uint dataPort)
        {
            m_IoType = IoType.LegacyPortIo;
            m_DataPort = dataPort;
        }

        /// <summary>
        /// Load an IO definition for an index/data type legacy port I/O
        /// sequence.
        /// </summary>
        /// <param name="dataPort">The port to read data from.</param>
        /// <param name="indexPort">The port to write to in order to select the register to read/write from</param>
        public void LoadLegacyPortIndexIoData(uint dataPort, uint indexPort)
        {
            // Both ports are needed for index/data access. The index port is read only in this
            // mode.
            m_IoType = IoType.LegacyPortIndexIo;
            m_DataPort = dataPort;
            m_IndexPort = indexPort;
        }

        /// <summary>
        /// Returns an empty list; IO items need no initialization
        /// messages.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            // A new, empty list is returned on each call, so callers may add to it without
            // affecting other callers.
            List<IHardwareCommandMessage> initList = new List<IHardwareCommandMessage>();
            return initList;
        }

        /// <summary>
        /// Given a value V, which has been selected somewhere (E.g. from a
        /// BIOS tunings table, or from a selectable value for a knob), all
        /// lines in the HW details that refer to a port that is being
        /// written to, are replaced with the requested value.
        /// </summary>
        /// <param name="appliedValue">The value requested to be set by the user.</param>
        public override List<IHardwareCommandMessage> GetApplyMessage(T appliedValue, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> commandMessages = new List<IHardwareCommandMessage>();
            T v = appliedValue;
            // GetInstance selects the settings entry for the requested value. Its Locations,
            // AndMasks and OrMasks are walked in parallel by index, so all three must have the
            // same length.
            GenericValueDataPair val = GetInstance(v);
            uint stride;
            // The register width of S sets the access size in bytes: Byte gives 1, UInt16 gives 2
            // and UInt32 gives 4. Any other S is rejected before any message is built.
            if (typeof(S) == typeof(Byte))
            {
                stride = 1;
            }
            else if (typeof(S) == typeof(UInt16))
            {
                stride = 2;
            }
            else if (typeof(S) == typeof(UInt32))
            {
                stride = 4;
            }
            else
            {
                throw new HardwareException("Hardware Command Message of an unexpected data size is attempting to be created via IoItemData GetApplyMessage method.");
            }
            // An IoType that was never loaded falls to default, which returns an empty list. A
            // Load method must run first. Otherwise the .Value calls on the unset address fields
            // would throw InvalidOperationException.
            switch (m_IoType)
            {
                case IoType.MemoryMappedIo:
                    for (int i = 0; i < val.GenericSettingHardwareData.Locations.Length; i++)
                    {
                        // The final address is the base plus the location offset. The AND and OR
                        // masks are narrowed to S and then widened to uint, so a mask wider than S
                        // cannot reach the command. The service applies the masks as a
                        // read-modify-write, leaving bits outside the masks unchanged.
                        commandMessages.Add(new MemoryMappedIoReadModifyWriteCommandMessage(
                            m_BaseAddress.Value + val.GenericSettingHardwareData.Locations[i],
                            Convert.ToUInt32(TypeHelperFunctions.ConvertNumericIComparable(typeof(S), val.GenericSettingHardwareData.AndMasks[i])),
                            Convert.ToUInt32(TypeHelperFunctions.ConvertNumericIComparable(typeof(S), val.GenericSettingHardwareData.OrMasks[i])),
                            stride,
                            hwResponse,
                            exceptionContext));
                    }
                    break;
                case IoType.LegacyPortIo:
                    for (int i = 0; i < val.GenericSettingHardwareData.Locations.Length; i++)
                    {
                        // For plain port I/O, the location is added to the data port as an offset.
                        // For example, port 0x70 with location 1 addresses port 0x71.
                        commandMessages.Add(new PortIoReadModifyWriteCommandMessage(
                            m_DataPort.Value + val.GenericSettingHardwareData.Locations[i],
                            Convert.ToUInt32(TypeHelperFunctions.ConvertNumericIComparable(typeof(S), val.GenericSettingHardwareData.AndMasks[i])),
                            Convert.ToUInt32(TypeHelperFunctions.ConvertNumericIComparable(typeof(S), val.GenericSettingHardwareData.OrMasks[i])),
                            stride,
                            hwResponse,
                            exceptionContext));
                    }
                    break;
                case IoType.LegacyPortIndexIo:
                    for (int i = 0; i < val.GenericSettingHardwareData.Locations.Length; i++)
                    {
                        // For index/data I/O, the ports stay fixed and the location is passed as
                        // the index value to write to the index port. It is not added to any
                        // address.
                        commandMessages.Add(new PortIndexIoReadModifyWriteCommandMessage(
                            m_DataPort.Value,
                            m_IndexPort.Value,
                            val.GenericSettingHardwareData.Locations[i],
                            Convert.ToUInt32(TypeHelperFunctions.ConvertNumericIComparable(typeof(S), val.GenericSettingHardwareData.AndMasks[i])),
                            Convert.ToUInt32(TypeHelperFunctions.ConvertNumericIComparable(typeof(S), val.GenericSettingHardwareData.OrMasks[i])),
                            stride,
                            hwResponse,
                            exceptionContext));
                    }
                    break;
                default:
                    break;
            }
            return commandMessages;
        }

        /// <summary>
        /// In all cases for our IO data, reads all lines in the read
        /// definition list from the configured IO location.
        /// This function ignores the "mode" in which the value is to be
        /// applied. This is a tune-only function.
        /// </summary>
        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> commandMessages = new List<IHardwareCommandMessage>();
            List<uint> locations = _GetReadLocations();
            uint dataSize;
            // The width rule here is the same as in GetApplyMessage. Reads and writes must use the
            // same access size for a given S.
            if (typeof(S) == typeof(Byte))
            {
                dataSize = 1;
            }
            else if (typeof(S) == typeof(UInt16))
            {
                dataSize = 2;
            }
            else if (typeof(S) == typeof(UInt32))
            {
                dataSize = 4;
            }
            else
            {
                throw new HardwareException("Hardware Command Message of an unexpected data size is attempting to be created via IoItemData GetReadMessage method.");
            }
            switch (m_IoType)
            {
                case IoType.MemoryMappedIo:
                    for (int i = 0; i < locations.Count; i++)
                    {
                        // The offset is added to the base address, which assumes the base was
                        // loaded through LoadMemoryMappedIoData.
                        commandMessages.Add(new MemoryMappedIoReadCommandMessage(
                            m_BaseAddress.Value + locations[i],
                            dataSize,
                            hwResponse,
                            exceptionContext));
                    }
                    break;
                case IoType.LegacyPortIo:
                    for (int i = 0; i < locations.Count; i++)
                    {
                        commandMessages.Add(new PortIoReadCommandMessage(
                            m_DataPort.Value + locations[i],
                            dataSize,
                            hwResponse,
                            exceptionContext));
                    }
                    break;
                case IoType.LegacyPortIndexIo:
                    for (int i = 0; i < locations.Count; i++)
                    {
                        // Each index is written to the index port and then read back through the
                        // data port, one message per location.
                        commandMessages.Add(new PortIndexIoReadCommandMessage(
                            m_DataPort.Value,
                            m_IndexPort.Value,
                            locations[i],
                            dataSize,
                            hwResponse,
                            exceptionContext));
                    }
                    break;
                default:
                    break;
            }
            return commandMessages;
        }

        /// <summary>
        /// Always throws an exception indicating that Commit is an
        /// unsupported operation for this class.
        /// </summary>
        public override List<IHardwareCommandMessage> GetCommitMessage(T commitSetting, HardwareCommandResponse hwResponse, object exceptionContext)
        {
            throw new Exception("IO Devices do not support Commit messages");
        }

        /// <summary>
        /// The locations GetReadMessage reads, in the order of the values it reads.
        /// </summary>
        private List<uint> _GetReadLocations()
        {
            List<uint> locations = new List<uint>();
            // Locations are collected from every setting in the table, not only the current one.
            // This lets one read cover the data that any setting might be matched against.
            foreach (GenericValueDataPair val in m_Settings)
            {
                foreach (uint location in val.GenericSettingHardwareData.Locations)
                {
                    // Duplicates are skipped so that each register is read once, even when several
                    // settings share it.
                    if (!locations.Contains(location))
                    {
                        locations.Add(location);
                    }
                }
            }
            // Reads are issued in ascending location order with each location read once.
            // GetValueFromData relies on the returned array following this same order. For
            // example, settings with locations {4, 0} and {0, 8} give reads at 0, 4 and 8.
            locations.Sort();
            return locations;
        }

        /// <summary>
        /// Implementation of interface function
        /// </summary>
        IComparable IItemData.GetValueFromData(object HardwareData)
        {
            return GetValueFromData(HardwareData);
        }

        /// <summary>
        /// Given a list of hardware data that was read from an IO
        /// definition, compare this data to our various settings,
        /// starting with the auto mode setting, then the tunings table
        /// in order. Once given data matches, return the enum/numerical
        /// value associated with it.
        /// </summary>
        public override T GetValueFromData(object HardwareData)
        {
            S[] dataArray;
            // HardwareData is either an object[] of register values or a single boxed S. CopyTo
            // into S[] throws if any element is not exactly of type S.
            object[] singleValue = HardwareData as object[];
            if (singleValue != null)
            {
                dataArray = new S[singleValue.Length];
                singleValue.CopyTo(dataArray, 0);
            }
            else
            {
                // A single value becomes a one-element array, so only entries that refer to index
                // 0 can be checked without going out of range.
                dataArray = new S[] { (S)HardwareData };
            }

            bool foundMatch = false;
            switch (m_Mode)
            {
                // Only Auto mode can return a value. Default mode always throws, and any other
                // mode throws InvalidOperationException.
                case SettingModes.Auto: // In the auto case, we search for the appropriate
                    // value by iterating through the auto mode hw definition
                    // list, then through the settings table.
                    List<uint> readLocations = _GetReadLocations();
                    if (m_AutoModeSetting != null)
                    {
                        foundMatch = true;
                        foreach (IoDataEntry<S> entry in m_AutoModeSetting.GenericSettingHardwareData.hwValueEntries)
                        {
                            // Auto-mode entries, like table settings below, look up their location
                            // in the sorted, de-duplicated locations that GetReadMessage produced.
                            bool match = entry.CheckMatch(dataArray[readLocations.IndexOf(entry.location)]);
                            if (!match)
                            {
                                // No break is taken here, so every entry is still evaluated. The
                                // setting matches only if all of its entries match.
                                foundMatch = false;
                            }
                        }
                        // The auto-mode setting is tried before the tunings table, so it wins when
                        // both match the same data.
                        if (foundMatch) return m_AutoModeSetting.Value;
                    }
                    for (int i = 0; i < m_Settings.Count; i++)
                    {
                        foundMatch = true;
                        foreach (IoDataEntry<S> entry in m_Settings[i].GenericSettingHardwareData.hwValueEntries)
                        {
                            // Table settings look up each entry's location in the sorted,
                            // de-duplicated locations that GetReadMessage produced, and check the
                            // value read at that position.
                            bool match = entry.CheckMatch(dataArray[readLocations.IndexOf(entry.location)]);
                            if (!match)
                            {
                                foundMatch = false;
                            }
                        }
                        if (foundMatch) return m_Settings[i].Value;
                    }
                    // If neither the auto setting nor any table setting matches, control falls
                    // through to the Default case and throws. In Auto mode this method therefore
                    // never returns a default value.
                    goto case SettingModes.Default;
                default:
                    throw new InvalidOperationException("Unhandled SettingsMode.");
                case SettingModes.Default:
                    throw new Exception("Data does not match any items in the SMBus Block Device settings table.");
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Clones the io item data object.
        /// 
        /// Does not currently support parameter input/output. This
        /// should be fine in general since this object is serving as
        /// data,
        /// And not a conduit of user input.
        /// </summary>
        public override object Clone()
        {
            // Only the constructor arguments are copied. The IO type, addresses, ports and
            // initialization list are not, so the clone needs a Load call before it can build
            // apply or read messages.
            IoItemData<S, T> retVal = new IoItemData<S, T>(this.IdOfItem, this.IsValueWritable, this.IsRebootRequired, this.Mode);
            return retVal;
        }

        #endregion


        #region IParameterReadOnly
        event DelegatePropertyChanged<IParameterReader<T>, T> IParameterReader<T>.OnValueChanged
        {
            // Subscribing to or unsubscribing from this event through the interface always throws.
            add { throw new Exception("This method is intentionally not implemented."); }
            remove { throw new Exception("This method is intentionally not implemented."); }
        }
        #endregion

        /// <summary>
        /// Internal naming convention for the protocol being used to access
        /// this particular item.
        /// </summary>
        protected enum IoType
        {
            /// <summary>
            /// All data is stored in memory-mapped IO that is fixed at a
            /// particular offset from a base address. Base address is
            /// machine-dependent and must be found, e.g. through PCI
            /// configuration space.
            /// </summary>
            MemoryMappedIo = 0,

            /// <summary>
            /// A simple port I/O. There is a single actual register at the given
            /// port that may be read or written to.
            /// </summary>
            LegacyPortIo = 1,

            /// <summary>
            /// A two port accessed port I/O. First, an index is written to the
            /// Index port, and then data is read from the data port to get the
            /// specified port I/O register.
            /// </summary>
            LegacyPortIndexIo = 2,
        }
    }
}
