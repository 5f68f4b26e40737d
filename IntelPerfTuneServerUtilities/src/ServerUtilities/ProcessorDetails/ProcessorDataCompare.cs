/*
 * Describes bit fields of 64-bit processor register values, each an offset and width plus either a
 * numeric range with a step or an active-high flag, and turns them into masks and scaled values.
 * Every public method first looks the field up in the _GetProcessorSettingData switch; an unknown
 * type makes Compare return false and the other lookups throw KeyNotFoundException. Masks are
 * built by setting the field's bits in a BitArray of m_DataSize entries and folding it into a
 * UInt64 with _BitsToUlong64. GetCurrentValue expects the caller to pass the field's AND mask,
 * such as the one from GetAndMaskForDataType.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Intel.PerfTune.ServerUtilities.ProcessorDetails
{
    public static class ProcessorDataCompare
    {
        /// <summary>
        /// Internal method to check whether a bit is set or not.
        /// </summary>
        /// <param name="offset">Location to be checked.</param>
        /// <param name="value">value that has to be checked.</param>
        /// <returns>Returns true if a bit is set else false.</returns>
        private static Boolean _BitCompare(UInt16 offset, UInt16 width, UInt64 value)
        {
            Boolean retVal = false;
            UInt64 TempValue = 0;

            // Builds the field mask and returns true only when every bit of the field is set in
            // value. For a one-bit field this is a plain bit test; for 8 bits at offset 8, a value
            // of 0x1A00 gives false because 0x1A00 & 0xFF00 is 0x1A00, not 0xFF00.
            BitArray ba = new BitArray(m_DataSize);

            for (UInt16 j = 0; j < m_DataSize; j++)
            {
                if (j >= offset && j < (width + offset))
                {
                    ba.Set(j, true);
                }
            }

            // convert bit mask array to ulong
            UInt64 WideMask = _BitsToUlong64(ba);

            TempValue = value & WideMask;

            //  check that all bits set in the mask are also set in the value
            if (TempValue == WideMask)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }

        private static UInt64 _GetAndMask(UInt16 offset,UInt16 width)
        {
            UInt64 OutputValue = 0;

            // Bits offset through offset + width - 1 are set, so offset 16 and width 15 give
            // 0x7FFF0000; positions at or past m_DataSize are never set because the loop stops
            // there.
            BitArray ANDMaskBitArray = new BitArray(m_DataSize);

            for (UInt16 j = 0; j < m_DataSize; j++)
            {
                if (j >= offset && j < (width + offset))
                {
                    ANDMaskBitArray.Set(j, true);
                }
            }

            // convert bit mask array to ulong
            OutputValue = _BitsToUlong64(ANDMaskBitArray);

            return OutputValue;
        }

        private static UInt64 _GetOrMask(UInt16 offset, UInt16 width,UInt64 index)
        {
            // For offset 8 and width 8, an index of 0x1FF shifts to 0x1FF00 and the mask 0xFF00
            // cuts it to 0xFF00, dropping the ninth bit.
            UInt64 OutputValue = 0;

            // The value is shifted into place and limited to the field width, so a value
            // that is too large does not reach the bits above the field.
            OutputValue = (index << offset) & _GetAndMask(offset, width);

            return OutputValue;
        }

        private static UInt64 _GetOrMask(UInt16 offset, Boolean level)
        {
            UInt64 OutputValue = 0;

            // Gives one bit at offset when level is true and 0 otherwise; offset 38 with true
            // yields 0x4000000000.
            if (level == true)
            {
                OutputValue = 0x0000000000000001;
            }
            else
            {
                OutputValue = 0x0000000000000000;
            }
            OutputValue = OutputValue << offset;

            return OutputValue;
        }

        private static UInt64 _BitsToUlong64(BitArray bitArray)
        {
            UInt64 output = 0;

            int i = 0;
            // Bit i adds 2 to the power i, so a BitArray with bits 8 through 15 set folds to
            // 0xFF00; PowerOf2 doubles on every pass, one pass per array entry.
            UInt64 PowerOf2 = 0x0000000000000001;
            UInt64 bit = 0;

            for (i = 0; i < bitArray.Length; ++i)
            {
                if (bitArray[i])
                {
                    bit = 0x0000000000000001;
                }
                else
                {
                    bit = 0x0000000000000000;
                }

                output += (bit * PowerOf2);
                PowerOf2 *= 2;
            }

            return output;
        }

        private static Single _GetNextValue(UInt64 count, Single minVal, Single steps)
        {
            // Scales a raw count by the step size, e.g. count 3 with step 0.125 gives 0.375.
            return (Single)(count * steps);
        }
  
        private static UInt64 _GetTotalNoOfValues(UInt16 width)
        {
            UInt64 Output = 0;

            // A field of width bits can hold 2 to the power width raw values: 256 for width 8 and
            // 32768 for width 15.
            Output = ((UInt64)(1)<<width);
            return Output;
        }

        //This method Gets the Processor data details
        private static ProcessorSettingData _GetProcessorSettingData(ProcessorDataType input)
        {
            ProcessorSettingData returnValue;

            // Numeric entries use the five-argument constructor (offset, width, minimum, maximum,
            // step) and one-bit entries the three-argument one (offset, width, active high).
            // Offsets are not tied to a register here, so several types share bits:
            // PROCESSOR_MAX_NON_TURBO_RATIO and PROCESSOR_TURBO_MODE_TWO_CORE_MAX_RATIO both cover
            // bits 8 to 15, and callers decide which value each is applied to.
            switch (input)
            {
                //This type is used to determine if the processor supports Turbo Mode.
                case ProcessorDataType.PROCESSOR_TURBO_MODE_AVAILABLE:
                    returnValue = new ProcessorSettingData(1, 1, true);
                    break;

                case ProcessorDataType.PROCESSOR_TURBO_MODE_ENABLE:
                    // This is the only entry with active high false, so GetOrMaskForDataType
                    // returns 0 for enable true and bit 38 set for enable false.
                    returnValue = new ProcessorSettingData(38, 1, false);
                    break;

                case ProcessorDataType.PROCESSOR_TURBO_MODE_ONE_CORE_MAX_RATIO:
                    returnValue = new ProcessorSettingData(0, 8, 1, 256, 1);
                    break;

                case ProcessorDataType.PROCESSOR_TURBO_MODE_TWO_CORE_MAX_RATIO:
                    returnValue = new ProcessorSettingData(8, 8, 1, 256, 1);
                    break;

                case ProcessorDataType.PROCESSOR_TURBO_MODE_THREE_CORE_MAX_RATIO:
                    returnValue = new ProcessorSettingData(16, 8, 1, 256, 1);
                    break;

                case ProcessorDataType.PROCESSOR_TURBO_MODE_FOUR_CORE_MAX_RATIO:
                    returnValue = new ProcessorSettingData(24, 8, 1, 256, 1);
                    break;

                case ProcessorDataType.PROCESSOR_TURBO_MODE_CURRENT_POWER_MAX_ENABLE:
                    returnValue = new ProcessorSettingData(29, 1, true);
                    break;

                case ProcessorDataType.PROCESSOR_TURBO_MODE_POWER_MAX:
                    // A raw value counts in steps of 0.125, so raw 280 reads as 35 through
                    // GetCurrentValue.
                    returnValue = new ProcessorSettingData(0, 15, 0, 4096, 0.125f);
                    break;

                case ProcessorDataType.PROCESSOR_TURBO_MODE_CURRENT_MAX:
                    returnValue = new ProcessorSettingData(16, 15, 0, 4096, 0.125f);
                    break;

                //( PN731854.1/796697 and PN753278/802557)
                case ProcessorDataType.PROCESSOR_RATIO_LIMIT_PROGRAMMABLE:
                    returnValue = new ProcessorSettingData(28, 1, true);
                    break;

                //( PN731854.1/796697 and PN753278/802557)
                case ProcessorDataType.PROCESSOR_MAX_NON_TURBO_RATIO:
                    returnValue = new ProcessorSettingData(8, 8, 1, 256, 1);
                    break;

                // Bit 0 is shared with PROCESSOR_THERMAL_STATUS_BIT; the two are told apart only
                // by the value the caller passes.
                case ProcessorDataType.PROCESSOR_DIGITAL_THERMAL_SENSOR_AVAILABLE_BIT:
                        returnValue = new ProcessorSettingData(0, 1, true);
                        break;

                case ProcessorDataType.PROCESSOR_THERMAL_STATUS_LOG_BIT:
                        returnValue = new ProcessorSettingData(1, 1, true);
                        break;

                case ProcessorDataType.PROCESSOR_EXTERNAL_PROCHOT_LOG_BIT:
                        returnValue = new ProcessorSettingData(3, 1, true);
                        break;

                case ProcessorDataType.PROCESSOR_EXTERNAL_STATUS_BIT:
                        returnValue = new ProcessorSettingData(2, 1, true);
                        break;

                case ProcessorDataType.PROCESSOR_THERMAL_STATUS_BIT:
                        returnValue = new ProcessorSettingData(0, 1, true);
                        break;

                default:
                    //  failed to find input in the processor settings list
                    throw new Exception("Unknown ProcessorDataType requested");
            }

            return returnValue;
        }

        //The value of m_DataSize is preset to 64 
        private static readonly UInt16 m_DataSize = 64;

        public static Boolean Compare(ProcessorDataType dataType, UInt64 value)
        {
            Boolean retVal = false;
            ProcessorSettingData settingData;
            try
            {
                settingData = _GetProcessorSettingData(dataType);
            }
            catch (Exception)
            {
                // An unknown type reads as a clear field rather than an error, so callers cannot
                // tell the two apart.
                return retVal;   
            }
            retVal = _BitCompare(settingData.ProcessorDataOffset, settingData.ProcessorDataWidth, value);
            return retVal;
        }

        /// <summary>
        /// Returns the field's bits as a mask, e.g. 0x8 for PROCESSOR_EXTERNAL_PROCHOT_LOG_BIT at
        /// offset 3 and 0xFF for PROCESSOR_TURBO_MODE_ONE_CORE_MAX_RATIO.
        /// </summary>
        public static UInt64 GetAndMaskForDataType(ProcessorDataType dataType)
        {
            UInt64 outputAndMask = 0;

            ProcessorSettingData retPdr;
            try
            {
                retPdr = _GetProcessorSettingData(dataType);
            }
            catch (Exception)
            {
                throw new KeyNotFoundException("ProcessorDataType not valid");
            }

            outputAndMask = _GetAndMask(retPdr.ProcessorDataOffset, retPdr.ProcessorDataWidth);

            return outputAndMask;
        }

        /// <summary>
        /// For a Value try or mask it with a field defined in the processor data type
        /// This case applies for Word/Byte/nibble
        /// </summary>
        /// <param name="dataType">The data type of value that has to be returned.</param>
        /// <param name="index">Value that has to be masked.</param>
        /// <returns>Masked value.</returns>
        public static UInt64 GetOrMaskForDataType(ProcessorDataType dataType, UInt64 index)
        {
            ProcessorSettingData retPdr;
            try
            {
                retPdr = _GetProcessorSettingData(dataType);
            }
            catch (Exception)
            {
                throw new KeyNotFoundException("ProcessorDataType not found");
            }

            // Here index is a raw value, not a scaled one, so a ratio of 26 goes in as 26 and a
            // power of 35 at step 0.125 goes in as 280.
            UInt64 outputOrMask = _GetOrMask(retPdr.ProcessorDataOffset, retPdr.ProcessorDataWidth,index);
            return outputOrMask;
        }

        /// <summary>
        /// For a Value try or mask it with a field defined in the processor data type
        /// This case applies for a single bit
        /// </summary>
        /// <param name="dataType">The data type of value that has to be returned.</param>
        /// <param name="enable">Whether the bit is to be enabled.</param>
        /// <returns>Masked value.</returns>
        public static UInt64 GetOrMaskForDataType(ProcessorDataType dataType, Boolean enable)
        {
            ProcessorSettingData retPdr;
            try
            {
                retPdr = _GetProcessorSettingData(dataType);
            }
            catch (Exception)
            {
                throw new KeyNotFoundException("ProcessorDataType not found");
            }

            // Only one-bit fields can be set from a Boolean; every numeric entry has width 8 or
            // 15, so it stops here before the missing active-high flag is read.
            if (1 != retPdr.ProcessorDataWidth)
            {
                throw new InvalidOperationException("Processor Detection does not support BOOL values having a width greater than 1!"); 
            }

            UInt64 outputOrMask = 0;
            // For an active-high bit, enable sets the bit and disable yields 0; for the active-low
            // entry the result is reversed.
            if (true == enable)
            {
                outputOrMask = _GetOrMask(retPdr.ProcessorDataOffset, retPdr.ProcessorDataEnableActiveHigh);
            }
            else
            {
                outputOrMask = _GetOrMask(retPdr.ProcessorDataOffset, !(retPdr.ProcessorDataEnableActiveHigh));
            }

            return outputOrMask;
        }

        public static Single GetMaxValueFromOffset(ProcessorDataType dataType)
        {
            Single outputValue = 0;

            ProcessorSettingData retPdr;
            try
            {
                retPdr = _GetProcessorSettingData(dataType);
            }
            catch (Exception)
            {
                throw new KeyNotFoundException("ProcessorDataType not valid");
            }

            // Only numeric entries have a maximum; for a one-bit entry the property throws a plain
            // Exception, which is outside the try and so is not turned into KeyNotFoundException.
            outputValue = retPdr.ProcessorDataMaxValue;

            return outputValue;
        }

        public static UInt64 GetTotalNumberOfValuesFromOffset(ProcessorDataType dataType)
        {
            UInt64 outputValue = 0;

            ProcessorSettingData retPdr;
            try
            {
                retPdr = _GetProcessorSettingData(dataType);
            }
            catch (Exception)
            {
                throw new KeyNotFoundException("ProcessorDataType not valid");
            }

            outputValue = _GetTotalNoOfValues(retPdr.ProcessorDataWidth);

            return outputValue;
        }

        //get next value for each count(multiply count with stepsize)
        public static Single GetNextValueFromOffset(ProcessorDataType dataType, UInt64 count)
        {
            Single outputValue = 0;

            ProcessorSettingData retPdr;
            try
            {
                retPdr = _GetProcessorSettingData(dataType);
            }
            catch (Exception)
            {
                throw new KeyNotFoundException("ProcessorDataType not valid");
            }

            // Both the minimum and step properties are read here, so a one-bit entry throws a
            // plain Exception from them.
            outputValue = _GetNextValue(count, retPdr.ProcessorDataMinValue, retPdr.ProcessorDataStepSize);

            return outputValue;
        }

        //get current value from processor data 
        public static Single GetCurrentValue(UInt64 msrReadValue, ProcessorDataType dataType, UInt64 AndMask)
        {
            Single currentValue = 0;
            UInt64 shiftValue = 0;

            ProcessorSettingData retPdr;
            try
            {
                retPdr = _GetProcessorSettingData(dataType);
            }
            catch (Exception)
            {
                throw new KeyNotFoundException("ProcessorDataType not valid");
            }

            // Mask, shift, then scale: with PROCESSOR_MAX_NON_TURBO_RATIO and the mask 0xFF00, a
            // read of 0x1A26 keeps 0x1A00, shifts right 8 to 26 and multiplies by step 1 to give
            // 26. AndMask has to match dataType, since any bit it leaves above the offset is
            // shifted into the result.
            shiftValue = msrReadValue & AndMask;
            shiftValue = shiftValue >> retPdr.ProcessorDataOffset;
            // One-bit entries have no step, so this throws for them.
            currentValue = shiftValue * retPdr.ProcessorDataStepSize;

            return currentValue;
        }

        /// <summary>
        /// Class for Processor Data Range
        /// </summary>
        public struct ProcessorSettingData
        {
            #region ...Constructors...
            /// <summary>
            /// Constructor for Processor Data Range
            /// </summary>
            public ProcessorSettingData(UInt16 offset, UInt16 width, Single minValue, Single maxValue, Single step)
            {
                m_Offset =  offset;
                m_Width = width;
                m_MinValue = minValue;
                m_MaxValue = maxValue;
                m_Step = step;
                m_ActiveHigh = null;
            }

            public ProcessorSettingData(UInt16 offset, UInt16 width, Boolean activeHigh)
            {
                m_Offset = offset;
                m_Width = width;
                m_MinValue = null;
                m_MaxValue = null;
                m_Step = null;
                m_ActiveHigh = activeHigh;
            }
            #endregion

            #region ...Public Properties...
            public UInt16 ProcessorDataOffset
            {
                get { return m_Offset; }
            }

            public UInt16 ProcessorDataWidth
            {
                get { return m_Width; }
            }

            public Single ProcessorDataMaxValue
            {
                get {
                    // Each getter throws a plain Exception when its value was not set by the
                    // constructor used, and the public methods above do not catch it.
                    if (m_MaxValue != null) return (Single)m_MaxValue;
                    throw new Exception("No Maximum Value exists for this ProcessorSettingData entry");
                }
            }

            public Single ProcessorDataMinValue
            {
                get
                {
                    if (m_MinValue != null) return (Single)m_MinValue;
                    throw new Exception("No Minimum Value exists for this ProcessorSettingData entry");
                }
            }

            public Single ProcessorDataStepSize
            {
                get
                {
                    if (m_Step != null) return (Single)m_Step;
                    throw new Exception("No Step value exists for this ProcessorSettingData entry");
                }
            }

            public Boolean ProcessorDataEnableActiveHigh
            {
                get
                {
                    if (m_ActiveHigh != null) return (Boolean)m_ActiveHigh;
                    throw new Exception("No Active High information exists for this ProcessorSettingData entry");
                }
            }
            #endregion

            #region ...Private Variables...
            /// <summary>
            /// Nullable fields record which constructor built the entry: minimum, maximum and step
            /// are set only for numeric fields, and the active-high flag only for one-bit fields. A
            /// default instance has offset and width 0 and every nullable field null.
            /// </summary>
            private readonly UInt16 m_Offset;
            private readonly UInt16 m_Width;
            private readonly Single? m_MinValue;
            private readonly Single? m_MaxValue;
            private readonly Single? m_Step;
            private readonly Boolean? m_ActiveHigh;
            #endregion
        }
    }
}
