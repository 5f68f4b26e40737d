using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using ChipsetAccessLib;
using Intel.Utilities;

namespace Intel.PerfTune.ServerUtilities.ProcessorDetails
{
    public static class ProcessorDetails
    {
        #region Member Variables for Processor Details
        private static String m_ProcessorBrandString = null;
        private static Boolean m_ProcessorDetailsInitialized = false;
        private static Boolean m_IsTurboModeRatioReadable = false;
        private static Boolean m_IsTurboModeRatioProgrammable = false;
        private static Boolean m_IsNehalemProcessor = false;
        private static UInt32 m_CpuInfoValue = 0;
        private static Boolean m_IsTurboModeSupported = false;
        private static Boolean m_IsTdcTdpProgrammable = false;

        // Processor masks

        //  Mask to determine processor family type and model. Core i7/i5/i3 in they bloomfield and clarksfield variants.
        private static readonly UInt32 m_ProcessorFamilyTypeMask = 0x0FFF3FF0;

        //  Bloomfield Processor family type and model.
        private static readonly UInt32 m_NehalemProcessorBloomfieldModel = 0x000106A0;

        //  Clarksfield Processor family type and model.
        private static readonly UInt32 m_NehalemProcessorClarksfieldModel = 0x000106E0;

        //  Mask to determine the processor stepping level.
        private static readonly UInt32 m_ProcessorSteppingMask = 0xF;

        //  RevC0 processor stepping.
        private static readonly UInt32 m_NehalemProcessorC0Stepping = 4;

        //  Uncore speed to Memory speed in Bloomfield
        private static readonly float m_BloomfieldUncoreMemoryRatio = 2.0f;

        //  Uncore speed to Memory speed in Clarksfield
        private static readonly float m_ClarksfieldUncoreMemoryRatio = (1.5f);

        // Uncore speed to Memory speed in Lynnfield devices.
        private static readonly float m_LynnfieldUncoreMemoryRatio = (1.5f);


        //  Nehalem Turbo Availability mask.
        private static readonly UInt64 m_NehalemTurboAvailabilityMsrMask = 0x0000004000000000;

        // Digital Thermal Sensor Status
        private static Boolean m_IsDigitalThermalSensorSupported = false;
        #endregion

        //  master lock to synchronize access between threads
        private static Object TheLock = new Object();

        /// <summary>
        /// Internal helper method that intializes the processor configurability information.
        /// This method is called internally, when processor configurability is requested.
        /// </summary>
        private static void _InitializeProcessorDetails()
        {
            // Acquire a lock on theLock variable 
            // this will ensure that no other thread can acquire a lock on this object.
            // please make sure that you dont return under this code path.
            lock (TheLock)
            {
                // Detection runs once per process, under TheLock. If any step before the flag is
                // set throws, the flag stays false and the whole detection runs again on the next
                // call.
                if (m_ProcessorDetailsInitialized == false)
                {
                    MsrControl theMsrControlObject = new MsrControlClass();
                    UInt32 index = 0;
                    bool IsTurboModeAvailableFromInfo  = false;
                    bool IsTurboModeAvailableFromValue = false;
                    UInt32 MsrValueCpuIdInfo        = 0;
                    UInt64 MsrValue                 = 0;
                    UInt64 Msr1A4Value              = 0;
                    Array ReturnedArray = null;

                    // Cpu Info leaf 1. Check for processor stepping level.
                    theMsrControlObject.ReadCpuInfo( 1, ref ReturnedArray) ;
                    // Element 0 of CPUID leaf 1 is the signature word. The family/model mask and
                    // the stepping mask are both applied to it.
                    m_CpuInfoValue = (UInt32)ReturnedArray.GetValue(index);

                    // Only these two family/model values get the turbo, ratio and TDC/TDP checks.
                    // On other processors those flags stay false.
                    if ( ( ( m_CpuInfoValue & m_ProcessorFamilyTypeMask ) == m_NehalemProcessorBloomfieldModel ) ||
                         ( ( m_CpuInfoValue & m_ProcessorFamilyTypeMask ) == m_NehalemProcessorClarksfieldModel ) )
                    {
                        m_IsNehalemProcessor = true;

                        // Read the Platform Information MSR
                        theMsrControlObject.MsrRead(10, ref MsrValue);
                        m_IsTurboModeRatioProgrammable = ProcessorDataCompare.Compare(ProcessorDataType.PROCESSOR_RATIO_LIMIT_PROGRAMMABLE, MsrValue);

                        // if we can program the ratio, this implies we can read as well
                        if (m_IsTurboModeRatioProgrammable == true)
                            m_IsTurboModeRatioReadable = true;


                        //  Determine if the processor supports Turbo Mode.
                        /* Available / existing Turbo Mode tests...
                            1) Read CPUID for Turbo Mode availability bit.
                            2) Read MSR 1A4 for Turbo Mode HW availability bit
                            3) if HW is available but CPUID says it is not, rely on HW.  
                               If HW not available, but CPUID says it is, rely on CPUID result
                            */

                        if (m_IsTurboModeRatioProgrammable == false &&
                            (m_CpuInfoValue & m_ProcessorSteppingMask) >= m_NehalemProcessorC0Stepping)
                        {
                            m_IsTurboModeRatioReadable = true;
                        }

                        // Get the Feature Flags and Power Management Enumeration
                        theMsrControlObject.ReadCpuInfo(6, ref ReturnedArray);
                        MsrValueCpuIdInfo = (UInt32)ReturnedArray.GetValue(index);

                        IsTurboModeAvailableFromInfo = ProcessorDataCompare.Compare(ProcessorDataType.PROCESSOR_TURBO_MODE_AVAILABLE, MsrValueCpuIdInfo);

                        theMsrControlObject.MsrRead(2, ref Msr1A4Value);
                        // The test is bit 38 of the value returned by MsrRead(2).
                        if ((Msr1A4Value & m_NehalemTurboAvailabilityMsrMask) != 0)
                            IsTurboModeAvailableFromValue = true;

                        // Turbo is reported as supported when either source reports it. Only when
                        // both say no is the result false.
                        if (!IsTurboModeAvailableFromInfo && !IsTurboModeAvailableFromValue)
                            m_IsTurboModeSupported = false;
                        else if (!IsTurboModeAvailableFromInfo)
                            m_IsTurboModeSupported = true; // rely on HW
                        else // Look at the CPU ID 
                            m_IsTurboModeSupported = true;


                        theMsrControlObject.MsrRead(7, ref MsrValue);
                        m_IsTdcTdpProgrammable = ProcessorDataCompare.Compare(ProcessorDataType.PROCESSOR_TURBO_MODE_CURRENT_POWER_MAX_ENABLE, MsrValue);
                    }

                    // Create the processor string.
                    {
                        // The buffer is 49 bytes: 3 leaves × 4 registers × 4 bytes = 48, plus a
                        // terminating zero at index 48.
                        byte[] byteProcessorBrandString = new byte[49];
                        byte[] byteProcessorString = new byte[4];
                        UInt32 finalIndex = 0;
                        UInt32 CpuIndex;
                        String processorString = null ;

                        List<ProcessorInfoType> brandStringType = new List<ProcessorInfoType>();
                        brandStringType.Add(ProcessorInfoType.PROCESSOR_BRAND_STRING_ONE);
                        brandStringType.Add(ProcessorInfoType.PROCESSOR_BRAND_STRING_TWO);
                        brandStringType.Add(ProcessorInfoType.PROCESSOR_BRAND_STRING_THREE);

                        try
                        {
                            theMsrControlObject.ReadCpuInfo(0x80000000, ref ReturnedArray);
                            // CPUID 0x80000000 returns the highest extended leaf. The brand leaves
                            // need at least 0x80000004.
                            CpuIndex = (UInt32)ReturnedArray.GetValue(0) ;

                            // make sure the processor has support for this feature
                            if (CpuIndex >= 0x80000004)
                            {
                                //  Retrieve the processor brand from the cpuInfo (Brand String 1, 2, and 3 are requested)
                                foreach (ProcessorInfoType tempProcInfo in brandStringType)
                                {
                                    theMsrControlObject.ReadCpuInfo((UInt32)tempProcInfo, ref ReturnedArray);

                                    for (Int32 i = 0; i < 4; i++)
                                    {
                                        CpuIndex = (UInt32)ReturnedArray.GetValue(i);
                                        // BitConverter uses the machine byte order, which on x86
                                        // is little-endian and so matches the character order of
                                        // the brand string.
                                        byteProcessorString = BitConverter.GetBytes(CpuIndex);
                                        byteProcessorString.CopyTo(byteProcessorBrandString, (Int32)finalIndex);
                                        finalIndex = finalIndex + 4;
                                    }
                                }

                                byteProcessorBrandString[finalIndex] = 0; // null terminate the string

                                // convert byte array to string
                                processorString = ASCIIEncoding.ASCII.GetString(byteProcessorBrandString);
                            }
                            else
                            {
                                ExceptionHandling.Log(EventLogEntryType.Warning,
                                    String.Format("The current processor does not support retrieval of the Processor Brand string.")
                                    , null);
                            }
                        }
                        catch (Exception x)
                        {
                            ExceptionHandling.Log(EventLogEntryType.Warning,
                                String.Format("Error retrieving the processor brand string."), x);
                        }
                        // The brand string is null when the leaf is unsupported or the read fails.
                        // Failure is only logged, so initialization still completes.
                        m_ProcessorBrandString = processorString;
                    }

                    // The leaf 6 read is done again here because the thermal sensor check applies
                    // to every processor, not just the Nehalem branch.
                    theMsrControlObject.ReadCpuInfo(6, ref ReturnedArray);
                    MsrValueCpuIdInfo = (UInt32)ReturnedArray.GetValue(0);

                    m_IsDigitalThermalSensorSupported = ProcessorDataCompare.Compare(ProcessorDataType.PROCESSOR_DIGITAL_THERMAL_SENSOR_AVAILABLE_BIT, MsrValueCpuIdInfo);

                    m_ProcessorDetailsInitialized = true;
                }
            }
        }

        /// <summary>
        /// Returns the processor brand string.
        /// </summary>
        /// <returns>ProcessorBrandString</returns>
        public static String GetProcessorBrandString()
        {
            _InitializeProcessorDetails();

            return m_ProcessorBrandString;
        }

        /// <summary>
        /// This method returns the Minimum Uncore Multiplier supported by the processor.
        /// Some processors do not allow independent memory and uncore frequency control and as a result
        /// certain memory speeds requires a minimum uncore multipier that is fused in the hardware.
        /// If attempted to manually set the multiplier less than the minimum then we expect it to clip
        /// to the fused ratio.
        /// </summary>
        /// <param name="MemoryMultiplier">
        /// The supported memory multiplier</param>
        /// <returns>The Minimum Uncore Multipier supported by the memory multiplier</returns>
        public static float GetMinimumUncoreMultiplier(float MemoryMultiplier)
        {
            _InitializeProcessorDetails();

            // The minimum uncore multiplier is the memory multiplier times a fixed ratio. For
            // example, a memory multiplier of 8 gives 16 on Bloomfield and 12 on Clarksfield.
            if ((m_CpuInfoValue & m_ProcessorFamilyTypeMask) == m_NehalemProcessorBloomfieldModel)
            {
                return (m_BloomfieldUncoreMemoryRatio * MemoryMultiplier);
            }
            else if ((m_CpuInfoValue & m_ProcessorFamilyTypeMask) == m_NehalemProcessorClarksfieldModel)
            {
                return (m_ClarksfieldUncoreMemoryRatio * MemoryMultiplier);
            }
            else
            {
                throw new Exception("GetMinimumUncoreMultiplier method is not supported on non-Nehalem processors");
            }
        }

        /// <summary>
        /// This is the inverse of GetMinimumUncoreMultiplier. For example, an uncore multiplier of
        /// 18 gives 9 on Bloomfield and 12 on Clarksfield. Non-matching processors throw.
        /// </summary>
        public static float GetMaximumMemoryMultiplier(float UncoreMultiplier)
        {
            _InitializeProcessorDetails();
	

            if ((m_CpuInfoValue & m_ProcessorFamilyTypeMask) == m_NehalemProcessorBloomfieldModel)
            {
                return UncoreMultiplier / m_BloomfieldUncoreMemoryRatio;
            }
            else if ((m_CpuInfoValue & m_ProcessorFamilyTypeMask) == m_NehalemProcessorClarksfieldModel)
            {
                return UncoreMultiplier / m_ClarksfieldUncoreMemoryRatio;
            }
            else
            {
                throw new Exception("GetMaximumMemoryMultiplier method is not supported on non-Nehalem processors");
            }
        }

        public static Boolean IsTurboModeSupported()
        {
            _InitializeProcessorDetails();
            return m_IsTurboModeSupported;
        }

        public static Boolean IsTurboModeRatioReadable()
        {
            _InitializeProcessorDetails();
            return m_IsTurboModeRatioReadable;
        }

        public static Boolean IsTurboModeRatioProgrammable()
        {
            _InitializeProcessorDetails();
            return m_IsTurboModeRatioProgrammable;
        }

        public static Boolean IsTdcTdpLimitProgrammable()
        {
            _InitializeProcessorDetails();
            return m_IsTdcTdpProgrammable;
        }

        
        public static Boolean IsDigitalThermalSensorSupported()
        {
            _InitializeProcessorDetails();

            return m_IsDigitalThermalSensorSupported;
        }
        
        /// <summary>
        /// The AND mask covers the two log bits, 1 and 3, and the OR value is zero. The intent is
        /// to clear only those bits and leave the rest of the register as read, depending on how
        /// MsrReadModifyWrite applies the masks.
        /// </summary>
        public static void ClearThrottledBits()
        {
            _InitializeProcessorDetails();

            if (IsDigitalThermalSensorSupported())
            {
                MsrControl theMsrControlObject = new MsrControlClass();

                ulong ANDMask = ProcessorDataCompare.GetAndMaskForDataType(ProcessorDataType.PROCESSOR_THERMAL_STATUS_LOG_BIT);
                ANDMask |= ProcessorDataCompare.GetAndMaskForDataType(ProcessorDataType.PROCESSOR_EXTERNAL_PROCHOT_LOG_BIT);

                theMsrControlObject.MsrReadModifyWrite(16,
                                                        ANDMask, 0x0000000000000000);
            }
        }

        /// <summary>
        /// Returns true when either current-status bit, 0 or 2, is set. Returns false when the
        /// digital thermal sensor is not supported.
        /// </summary>
        public static Boolean ReadThrottledBits()
        {
            _InitializeProcessorDetails();

            ulong readData = 0;
            Boolean value = false;

            if (IsDigitalThermalSensorSupported())
            {
                MsrControl theMsrControlObject = new MsrControlClass();
                theMsrControlObject.MsrRead(16, ref readData);

                value |= ProcessorDataCompare.Compare(ProcessorDataType.PROCESSOR_THERMAL_STATUS_BIT, readData);
                value |= ProcessorDataCompare.Compare(ProcessorDataType.PROCESSOR_EXTERNAL_STATUS_BIT, readData);
            }

            return value;
        }
    }
}
