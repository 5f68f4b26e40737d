using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.ServerUtilities;

namespace Intel.PerfTune.VirtualDevices
{
    /// <summary>
    /// Shared state for every virtual device; m_Lock is the one object derived classes have to
    /// guard these dictionaries with.
    /// </summary>
    internal abstract class BaseVirtualDevice
    {
        protected HardwareCommandProcessor m_HwCommandProcessor;
        protected VirtualDeviceCommandProcessor m_VdCommandProcessor;
        /// <summary>
        /// One queued request per EventId; adding a second request with the same EventId throws.
        /// </summary>
        protected Dictionary<EventId, IVirtualDeviceCommandProcessing> m_CommandMessageList;
        protected Intel.PerfTune.DeviceData.DeviceDetection m_DeviceDetection;
        protected Dictionary<ItemId, Intel.PerfTune.DeviceData.IItemData> m_ItemData;
        /// <summary>
        /// Hardware commands still awaiting a reply, keyed by tracking key; each reply arrives
        /// through _HardwareCommandResponse.
        /// </summary>
        protected Dictionary<CommandTrackingKey, HwCommandCompletionSet> m_HwCommandCompletionDictionary;
        protected object m_Lock = new Object();

        protected List<CommandKey> m_KeyList = new List<CommandKey>();

        public BaseVirtualDevice(HardwareCommandProcessor hwCommandProcessor, VirtualDeviceCommandProcessor vdCommandProcessor)
        {
            m_HwCommandProcessor = hwCommandProcessor;
            m_VdCommandProcessor = vdCommandProcessor;
            m_CommandMessageList = new Dictionary<EventId, IVirtualDeviceCommandProcessing>();
            // The constructor reads DeviceDetectionAccess immediately, so a null
            // vdCommandProcessor throws here rather than being stored.
            m_DeviceDetection = vdCommandProcessor.DeviceDetectionAccess;
            m_ItemData = new Dictionary<ItemId, Intel.PerfTune.DeviceData.IItemData>();
            m_HwCommandCompletionDictionary = new Dictionary<CommandTrackingKey, HwCommandCompletionSet>();
        }

        /// <summary>
        /// This method is to be implemented in the derived class.  It will be called
        /// once all the devices have been created so that they can discover each other.
        /// </summary>
        public abstract void InitializeDerivedItems();

        #region Common message handling code for all devices

        /// <summary>
        /// This is the method to override in the derived class to process messages as
        /// they arrive.
        /// </summary>
        /// <param name="cmdMsg"></param>
        protected abstract void _ProcessCommandRequest(IVirtualDeviceCommandProcessing cmdMsg);

        /// <summary>
        /// Called with the original message, the outcome status, any returned value and the
        /// exception on failure.
        /// </summary>
        protected abstract void _HardwareCommandResponse(IHardwareCommandMessage sender, ErrorTypes status, Object ReturnValue, Exception ErrorInfo);

        #endregion
    }
}
