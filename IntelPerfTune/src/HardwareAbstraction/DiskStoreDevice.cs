/*
 * Keeps a per-item table of values in a binary file in the application directory, with three slots
 * for each item: Default, ValueAtBoot and Current. The file also records CPU, platform and
 * motherboard strings, and InitializeDataFile recreates it empty when it is missing, unreadable or
 * made on different hardware. InitializeDataFile must run first, because later reads and writes
 * open the file with FileMode.Open and turn a missing file into HardwareException. Every access
 * reloads the whole table from disk. Writes do a load, change and save under a writer lock, and
 * reads take a reader lock. Every deserialization goes through a binder that accepts only listed
 * kinds of type.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;

using Intel.PerfTune.HardwareAbstraction.Properties;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.Utilities;

namespace Intel.PerfTune.HardwareAbstraction
{
    public static class DiskStoreDevice
    {
        /// <summary>
        /// Shared by every method here; it coordinates threads in this process, while the FileShare
        /// settings govern other handles to the file while a stream is open.
        /// </summary>
        private static ReaderWriterLock m_Lock = new ReaderWriterLock();
        /// <summary>
        /// Used for every open and quoted in every error message; since it is a public,
        /// non-readonly field, assigning it redirects all later reads and writes.
        /// </summary>
        public static string DiskStoreFileName = DirectoryLookup.ApplicationDirectory() + @"DiskStore.bin";

        /// <summary>
        /// The whole serialized object: the hardware identity strings plus the table of slot
        /// values.
        /// </summary>
        [Serializable]
        private class DiskStorage
        {
            private string m_CpuString;
            private string m_ChipsetString;
            private string m_MotherboardString;
            /// <summary>
            /// Keyed by the StorageData struct, whose default value equality compares its item id
            /// and slot fields.
            /// </summary>
            SerializableDictionary<StorageData, IComparable> m_Table;

            public DiskStorage(string cpu, string chipset, string motherboard)
            {
                m_CpuString = cpu;
                m_ChipsetString = chipset;
                m_MotherboardString = motherboard;
                m_Table = new SerializableDictionary<StorageData, IComparable>();
            }

            public string CpuInfo
            {
                get { return m_CpuString; }
            }
            public string MotherboardInfo
            {
                get { return m_MotherboardString; }
            }
            public string ChipsetInfo
            {
                get { return m_ChipsetString; }
            }

            /// <summary>
            /// A missing key gives null, which callers treat as "not stored".
            /// </summary>
            public IComparable GetValue(StorageData data)
            {
                if(m_Table.ContainsKey(data))
                    return m_Table[data];
                return null;
            }

            public void StoreValue(StorageData data, IComparable value)
            {
                // A null value is ignored, so an existing slot cannot be cleared through this
                // method.
                if (value != null)
                {
                    if (m_Table.ContainsKey(data))
                        m_Table[data] = value;
                    else
                        m_Table.Add(data, value);
                }
            }
        }

        private sealed class DiskStoreBinder : SerializationBinder
        {
            /// <summary>
            /// Called for each type named in the stream; throwing here aborts the whole Deserialize
            /// call, which InitializeDataFile handles by recreating the file and the read and write
            /// paths turn into HardwareException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Unexpected type in disk store: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so nested arrays recurse until a
                // non-array type is reached.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                    type == typeof(DateTime) || type == typeof(IComparable))
                    return true;
                // Mono writes the dictionary's default comparer through the runtime's holder.
                if (type.FullName == "System.UnitySerializationHolder" && type.Assembly == typeof(object).Assembly)
                    return true;
                // Generic collections from System.Collections.Generic pass only if every type
                // argument passes; for example, List<string> is accepted.
                if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                            return false;
                    }
                    return true;
                }
                // Any other type must come from this assembly, the assembly that defines ItemId,
                // or the one that defines SerializableDictionary.
                Assembly assembly = type.Assembly;
                return assembly == typeof(DiskStoreDevice).Assembly ||
                    assembly == typeof(ItemId).Assembly ||
                    assembly == typeof(SerializableDictionary<,>).Assembly;
            }
        }

        /// <summary>
        /// Used for every load; the save paths use a plain BinaryFormatter.
        /// </summary>
        private static BinaryFormatter CreateReadSerializer()
        {
            BinaryFormatter serializer = new BinaryFormatter();
            serializer.Binder = new DiskStoreBinder();
            return serializer;
        }

        public static void InitializeDataFile()
        {
            FileStream stream = null;
            BinaryFormatter serializer;
            DiskStorage newdata = null;
            DiskStorage data = null;

            // The identity strings are gathered before the lock is taken; the platform string is
            // stored in the chipset field.
            string cpuInfo = Utilities.PlatformDetection.GetCpuString();
            string platformInfo = Utilities.PlatformDetection.GetPlatformString();
            string boardInfo = Utilities.PlatformDetection.GetMotherboardString();

            newdata = new DiskStorage(cpuInfo, platformInfo, boardInfo);

            m_Lock.AcquireWriterLock(Int32.MaxValue); // blocks until lock is acquired
            try
            {
                // A missing file is created with CreateNew and filled with an empty table;
                // CreateNew throws if the file appears in the meantime, and the outer catch wraps
                // that error.
                if (!File.Exists(DiskStoreFileName))
                {
                    stream = new FileStream(DiskStoreFileName,
                        FileMode.CreateNew,
                        FileAccess.ReadWrite,
                        FileShare.None,
                        4096,
                        FileOptions.WriteThrough);
                    serializer = new BinaryFormatter();
                    serializer.Serialize(stream, newdata);
                    stream.Close();
                }
                else
                {
                    // Try reading in the file - make sure it is properly formatted or we are going to by default
                    // destroy its contents.
                    try
                    {
                        stream = new FileStream(DiskStoreFileName,
                            FileMode.Open,
                            FileAccess.Read,
                            FileShare.None,
                            4096,
                            FileOptions.None);
                        serializer = CreateReadSerializer();
                        data = (DiskStorage)serializer.Deserialize(stream);

                        // A file made on different hardware is overwritten with an empty table, so
                        // all three slots for every item are lost.
                        if (data.ChipsetInfo != newdata.ChipsetInfo ||
                            data.CpuInfo != newdata.CpuInfo ||
                            data.MotherboardInfo != newdata.MotherboardInfo)
                        {
                            // Current file Data was not properly formatted...
                            stream.Close();
                            // FileMode.Create truncates the existing file before the empty table
                            // is written.
                            stream = new FileStream(DiskStoreFileName,
                                FileMode.Create,
                                FileAccess.ReadWrite,
                                FileShare.None,
                                4096,
                                FileOptions.WriteThrough);
                            serializer = new BinaryFormatter();
                            serializer.Serialize(stream, newdata);
                        }

                        // Closes whichever stream is current: the read stream, or the rewrite
                        // stream if a mismatch was found.
                        stream.Close();
                    }
                    catch
                    {
                        // Reached for a corrupt file, a type rejected by the binder, or a root
                        // that is not DiskStorage; the file is rebuilt empty, and a failure while
                        // rebuilding reaches the outer catch.
                        if(stream!=null)
                            stream.Close();
                        // Current file Data was not properly formatted...
                        stream = new FileStream(DiskStoreFileName,
                            FileMode.Create,
                            FileAccess.ReadWrite,
                            FileShare.None,
                            4096,
                            FileOptions.WriteThrough);
                        serializer = new BinaryFormatter();
                        serializer.Serialize(stream, newdata);
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.FAIL_LoadTableFromDisk, DiskStoreFileName);
                throw new HardwareException(sb.ToString(), ex);
            }
            finally
            {
                m_Lock.ReleaseWriterLock(); // release lock
            }
        }



        #region Private Enum

        /// <summary>
        /// The three slots kept for each item.
        /// </summary>
        enum ValueProperty
        {
            Current,
            Default,
            ValueAtBoot
        }
        /// <summary>
        /// Dictionary key pairing an item id with a slot; it must be serializable because it is
        /// written inside the table.
        /// </summary>
        [Serializable]
        struct StorageData
        {
            public ItemId itemId;
            public ValueProperty dataType;
        }

        #endregion

        #region Store Routines

        /// <summary>
        /// First call for an item: a value of 100 fills Default, ValueAtBoot and Current with 100.
        /// If Current is later set to 120, a second call with 100 sets ValueAtBoot to 120 and
        /// leaves Default and Current unchanged.
        /// </summary>
        public static void StoreDefaultValues(ItemId itemId, IComparable value)
        {
            StorageData data;

            // A null value on the first call stores nothing, so the next call takes this branch
            // again.
            if (ReadDefaultValue(itemId) == null)
            {
                // Store everything as the default
                data.dataType = ValueProperty.Default;
                data.itemId = itemId;
                // Each slot is written by its own full load and save of the file.
                StoreValue(data, value);

                data.dataType = ValueProperty.ValueAtBoot;
                StoreValue(data, value);

                data.dataType = ValueProperty.Current;
                StoreValue(data, value);
            }
            else
            {
                IComparable currentValue = ReadCurrentValue(itemId);

                data.dataType = ValueProperty.ValueAtBoot;
                data.itemId = itemId;

                // If Current is missing, the value passed in becomes ValueAtBoot.
                if (currentValue == null)
                    StoreValue(data, value);
                else
                    StoreValue(data, currentValue);
            }
        }
        /// <summary>
        /// Changes only the Current slot; a null value is ignored.
        /// </summary>
        public static void StoreCurrentValue(ItemId itemId, IComparable value)
        {
            StorageData data;

            data.dataType = ValueProperty.Current;
            data.itemId = itemId;

            StoreValue(data, value);
        }

        #endregion

        #region Read Routines

        /// <summary>
        /// Returns null when no Default is stored; it throws HardwareException if the file cannot
        /// be read.
        /// </summary>
        public static IComparable ReadDefaultValue(ItemId itemId)
        {
            StorageData data;

            data.dataType = ValueProperty.Default;
            data.itemId = itemId;

            return ReadValue(data);
        }
        /// <summary>
        /// Returns the value recorded by the most recent StoreDefaultValues call, or null.
        /// </summary>
        public static IComparable ReadValueAtBoot(ItemId itemId)
        {
            StorageData data;

            data.dataType = ValueProperty.ValueAtBoot;
            data.itemId = itemId;

            return ReadValue(data);
        }
        /// <summary>
        /// Returns the last stored Current value, or null.
        /// </summary>
        public static IComparable ReadCurrentValue(ItemId itemId)
        {
            StorageData data;

            data.dataType = ValueProperty.Current;
            data.itemId = itemId;

            return ReadValue(data);
        }

        #endregion

        #region Helper Routines

        /// <summary>
        /// Reads the table and writes it back while holding the lock throughout. A null
        /// value skips the write entirely.
        /// </summary>
        private static void StoreValue(StorageData data, IComparable value)
        {
            DiskStorage storeData=null;
            FileStream stream = null;
            // The writer lock is taken before the load so no other thread in this process can save
            // between this load and the save below.
            m_Lock.AcquireWriterLock(Int32.MaxValue); // blocks until lock is acquired
            BinaryFormatter serializer;
            try
            {
                stream = new FileStream(DiskStoreFileName,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.None,
                    4096,
                    FileOptions.None);
                serializer = CreateReadSerializer();
                storeData = (DiskStorage)serializer.Deserialize(stream);
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.FAIL_LoadTableFromDisk, DiskStoreFileName);
                throw new HardwareException(sb.ToString(), ex);
            }
            finally
            {
                if (stream != null) stream.Close();
                // The lock is released here only when the load failed or nothing will be written;
                // otherwise it stays held for the write phase and is released below.
                if (storeData == null || value == null)
                    m_Lock.ReleaseWriterLock(); // release lock
            }
            
            if (value != null)
            {
                try
                {
                    // The in-memory table is changed first, then serialized over the file in one
                    // pass.
                    storeData.StoreValue(data, value);
                    stream = new FileStream(DiskStoreFileName,
                        FileMode.Open,
                        FileAccess.Write,
                        FileShare.None,
                        4096,
                        FileOptions.WriteThrough);
                    serializer = new BinaryFormatter();
                    serializer.Serialize(stream, storeData);
                }
                catch (Exception ex)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.FAIL_SaveTableToDisk, DiskStoreFileName);
                    // Save failures use the save message, unlike the load failures above.
                    throw new HardwareException(sb.ToString(), ex);
                }
                finally
                {
                    if (stream != null) stream.Close();
                    m_Lock.ReleaseWriterLock(); // release lock
                }
            }
        }
        /// <summary>
        /// Several readers can hold the reader lock together, and FileShare.Read lets their streams
        /// open side by side; a failed load throws before storeData is used.
        /// </summary>
        private static IComparable ReadValue(StorageData data)
        {
            DiskStorage storeData = null;
            FileStream stream = null;
            m_Lock.AcquireReaderLock(Int32.MaxValue); // blocks until lock is acquired
            try
            {
                stream = new FileStream(DiskStoreFileName,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read,
                    4096,
                    FileOptions.None);
                BinaryFormatter serializer = CreateReadSerializer();
                storeData = (DiskStorage)serializer.Deserialize(stream);
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.FAIL_LoadTableFromDisk, DiskStoreFileName);
                throw new HardwareException(sb.ToString(), ex);
            }
            finally
            {
                if (stream != null) stream.Close();
                m_Lock.ReleaseReaderLock(); // release lock
            }
            return storeData.GetValue(data);
        }

        #endregion
    }
}
