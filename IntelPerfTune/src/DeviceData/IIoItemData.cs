using System;

using Intel.PerfTune.DeviceData;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// This interface defines the methods used by a device or item on a device to load
    /// IO data settings.
    /// </summary>
    public interface IIoItemData
    {
        /// <summary>
        /// Load location data for an item that defines a Legacy Port and Index Data Setting.
        /// </summary>
        /// <param name="dataPort">Data port to be used in the IO operation.</param>
        /// <param name="indexPort">Index port to be used in the IO operation.</param>
        void LoadLegacyPortIndexIoData(UInt32 dataPort, UInt32 indexPort);

        /// <summary>
        /// Load location data for an item that can be access via a Legacy port access.
        /// Items derived from the SettingItemDataPciBusDeviceFunctionOffsetData class will
        /// not need to use this method.
        /// </summary>
        /// <param name="dataPort">Data port to be used in the IO operation.</param>
        void LoadLegacyPortIoData(UInt32 dataPort);

        /// <summary>
        /// Load location data for an item that can be actessed using memory mapped IO.
        /// Items derived from the SettingItemDataPciBusDeviceFunctionOffsetData class will
        /// not need to use this method.
        /// </summary>
        /// <param name="baseAddress">Base memory address to start the mapping.</param>
        void LoadMemoryMappedIoData(UInt32 baseAddress);
    }
}
