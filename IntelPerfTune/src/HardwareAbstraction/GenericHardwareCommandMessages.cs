using System;

using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.DeviceData;

namespace Intel.PerfTune.HardwareAbstraction
{
    #region --- public interface  elements ---

    #endregion // public interface elements

    #region --- public class elements ---
    // --- MsrRead message ---
    /// <summary>
    /// A message to read an MSR.
    /// </summary>
    public class MsrReadCommandMessage : BaseMsrCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {

        #region --- Private Member Variables ---

        #endregion // --- Private Member Variables ---

        #region --- Protected Member Variables ---
        /// <summary>
        /// The address of the MSR to read.
        /// </summary>
        protected UInt32 m_MsrAddressEnum = 0;

        #endregion // --- Protected Member Variables ---

        #region --- Private Methods ---

        #endregion // Private Methods

        #region --- Protected Methods ---

        #endregion // --- Protected Methods ---

        #region --- IHardwareCommandProcessor Interface implementation ---
        /// <summary>
        /// This operation will cause the MSR specified in the MsrAddress field to be read.
        /// Prior to executing the read, the standard access tool is checked to see if it is
        /// ready to accept an access request.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            // The read result starts at zero, but it is only reported when MsrRead returns without
            // throwing.
            UInt64 result = 0;
            // Status stays at its zero value unless one of the error branches below assigns an
            // error code.
            ErrorTypes responseStatus = 0;
            IComparable responseData = null;
            Exception ex = null;

            // The outer try catches anything thrown outside the register call itself, such as in
            // the readiness check. Because of it, control always reaches the reply below, so the
            // owner gets exactly one response per processed message.
            try
            {
                // The readiness flag is checked before any register access; when it is false no
                // access is attempted and the owner gets ERROR_DEVICE_NOT_READY with a null
                // result.
                if (m_DeviceReady == true)
                {
                    try
                    {
                        // The address is passed through exactly as the constructor received it; no
                        // range check is done here.
                        m_Msr.MsrRead(m_MsrAddressEnum, ref result);
                        // The 64-bit register value is boxed as IComparable so the owner receives
                        // it through the untyped ReturnValue of the response delegate.
                        responseData = result;
                    }
                    catch (Exception genEx)
                    {
                        responseStatus = ErrorTypes.ERROR_DEVICE_CONTROL;
                        ex = new HardwareException("Unable to perform the requested operation - MSR -based Read", genEx);
                        // The read takes the result by reference, so it may have been partly set
                        // before the failure. Clearing the data means a failed read never reports
                        // a value.
                        responseData = null;
                    }
                }
                else
                {
                    responseStatus = ErrorTypes.ERROR_DEVICE_NOT_READY;
                    ex = new HardwareException("Device not ready for MSR Read");
                }
            }
            catch (Exception genEx)
            {
                // This status is reserved for failures outside the register access. It is kept
                // separate from ERROR_DEVICE_CONTROL so the owner can tell a failed access from a
                // fault in the message handling.
                responseStatus = ErrorTypes.ERROR_UNEXPECTED;
                ex = new HardwareException("Unexpected error in MsrReadCommandMessage", genEx);
            }

            // Call the reply method in the owner of this device.  The device owns the response method.
            HardwareCommandProcessor.RespondWithContextSwitch(
                m_ResponseMethod, this, m_MessageId.Value, responseStatus, responseData, ex);
        }
        #endregion --- Apply Interface implementation ---

        #region --- Constructors/Destructors ---
        /// <summary>
        /// Create an instance of the MsrReadCommandMessage class.
        /// </summary>
        /// <param name="msrAddrLoc">The location of the MSR</param>
        /// <param name="cmdResponse">The HardwareCommandResponse delegate of the owner that receives a reply.</param>
        /// <param name="exceptionContext">Extra data that can be added to the exception.</param>
        public MsrReadCommandMessage(UInt32 msrAddrLoc, 
                                     HardwareCommandResponse cmdResponse,
                                     Object exceptionContext)
            : base(cmdResponse, exceptionContext)
        {
            // The address is only stored here; a bad address shows up later as
            // ERROR_DEVICE_CONTROL when the message is processed.
            m_MsrAddressEnum = msrAddrLoc;
        }
        #endregion // --- Constructors/Destructors ---
    }

    // --- MsrWrite message ---
    /// <summary>
    /// A message to write an MSR.
    /// </summary>
    public class MsrWriteCommandMessage : BaseMsrCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        #region --- Private Member Variables ---

        #endregion // --- Private Member Variables ---

        #region --- Protected Member Variables ---
        /// <summary>
        /// The location to write.
        /// </summary>
        protected UInt32 m_MsrAddressEnum = 0;

        /// <summary>
        /// The data to write.
        /// </summary>
        protected UInt64 m_MsrData = 0;
        #endregion // --- Protected Member Variables ---

        #region --- Private Methods ---

        #endregion // Private Methods

        #region --- Protected Methods ---

        #endregion // --- Protected Methods ---

        #region --- IHardwareCommandProcessor Interface implementation ---
        /// <summary>
        /// This operation will cause the MSR specified at the MsrAddress location to be written.
        /// Prior to executing the write, the standard access dll is checked to see if it is
        /// ready to accept an access request.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes responseStatus = 0;
            IComparable responseData = null;
            Exception ex = null;

            try
            {
                if (m_DeviceReady == true)
                {
                    try
                    {
                        // The full 64-bit value replaces the register contents. Use the
                        // read-modify-write message when other bits must be kept.
                        m_Msr.MsrWrite(m_MsrAddressEnum, m_MsrData);
                        // A write has no data to return, so true marks success. On any failure the
                        // data stays null.
                        responseData = true;
                    }
                    catch (Exception genEx)
                    {
                        responseStatus = ErrorTypes.ERROR_DEVICE_CONTROL;
                        ex = new HardwareException("Unable to perform the requested operation - MSR Write", genEx);
                    }
                }
                else
                {
                    responseStatus = ErrorTypes.ERROR_DEVICE_NOT_READY;
                    ex = new HardwareException("Device not ready for MSR Write");
                }
            }
            catch (Exception genEx)
            {
                responseStatus = ErrorTypes.ERROR_UNEXPECTED;
                ex = new HardwareException("Unexpected error in MsrWriteCommandMessage", genEx);
            }

            // Call the reply method in the owner of this device.  The device owns the response method.
            HardwareCommandProcessor.RespondWithContextSwitch(
                m_ResponseMethod, this, m_MessageId.Value, responseStatus, responseData, ex);
        }
        #endregion --- Apply Interface implementation ---

        #region --- Constructors/Destructors ---
        /// <summary>
        /// Create an instance of the MsrWriteCommandMessage class.
        /// </summary>
        /// <param name="msrAddrLoc">The location of the MSR</param>
        /// <param name="msrDataValue">The data to write.</param>
        /// <param name="cmdResponse">The HardwareCommandResponse delegate of the owner that receives a reply.</param>
        /// <param name="exceptionContext">Extra data that can be added to the exception.</param>
        public MsrWriteCommandMessage (UInt32 msrAddrLoc, 
                                       UInt64 msrDataValue, 
                                       HardwareCommandResponse cmdResponse,
                                       Object exceptionContext)
            : base(cmdResponse, exceptionContext)
        {
            m_MsrAddressEnum = msrAddrLoc;
            m_MsrData = msrDataValue;
            // The write constructor explicitly clears the readiness flag. Until something else
            // sets it to true, processing this message only replies ERROR_DEVICE_NOT_READY and
            // never writes the register.
            m_DeviceReady = false;
        }

        #endregion // --- Constructors/Destructors ---
    }

    // --- MsrReadModifyWrite message ---
    /// <summary>
    /// A message to read an MSR and write it back.
    /// </summary>
    public class MsrReadModifyWriteCommandMessage : BaseMsrCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        #region --- Private Member Variables ---
        /// <summary>
        /// Data to be and'ed with the read MSR data.
        /// </summary>
        protected UInt64 m_MsrAndMask = 0;

        /// <summary>
        /// Data to be or'ed with the read MSR data.
        /// </summary>
        protected UInt64 m_MsrOrMask = 0;

        #endregion // --- Private Member Variables ---

        #region --- Protected Member Variables ---
        /// <summary>
        /// The location to read.
        /// </summary>
        protected UInt32 m_MsrAddressLoaction = 0;

        #endregion // --- Protected Member Variables ---

        #region --- Private Methods ---

        #endregion // Private Methods

        #region --- Protected Methods ---

        #endregion // --- Protected Methods ---

        #region --- IHardwareCommandProcessor Interface implementation ---
        /// <summary>
        /// This operation will cause the MSR specified at the MsrAddress location to be read, and
        /// the contents are then AND'ed with the MsrAndMask contents.  If an MsrOrMask has been 
        /// specified, the result of the AND'ing operations is then OR'ed with the MsrOrMask data.
        /// The Msr is then written with that result.
        /// Prior to executing the write, the standard access dll is checked to see if it is
        /// ready to accept an access request.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            // The error handling here matches the read and write messages, so an owner can treat
            // all three responses the same way.
            ErrorTypes responseStatus = 0;
            IComparable responseData = null;
            Exception ex = null;

            try
            {
                if (m_DeviceReady == true)
                {
                    try
                    {
                        // The masks are applied as the summary describes: AND first, then OR. For
                        // example, a read of 0b1010 with AND 0b1100 gives 0b1000, and OR 0b0001
                        // then gives 0b1001. An OR mask of 0 leaves the ANDed value unchanged.
                        m_Msr.MsrReadModifyWrite(m_MsrAddressLoaction, m_MsrAndMask, m_MsrOrMask);
                        // As with a plain write, true signals success and no register value is
                        // returned to the owner.
                        responseData = true;
                    }
                    catch (Exception genEx)
                    {
                        responseStatus = ErrorTypes.ERROR_DEVICE_CONTROL;
                        // Any failure in the combined read, mask and write is reported under this
                        // one status, so the owner cannot tell which step failed.
                        ex = new HardwareException("Unable to perform the requested operation - MSR Read Modify Write", genEx);
                    }
                }
                else
                {
                    // This readiness flag is not touched by this constructor. Its value comes from
                    // the base class or from whoever processes the message.
                    responseStatus = ErrorTypes.ERROR_DEVICE_NOT_READY;
                    ex = new HardwareException("Device not ready for MSR Read Modify Write");
                }
            }
            catch (Exception genEx)
            {
                responseStatus = ErrorTypes.ERROR_UNEXPECTED;
                ex = new HardwareException("Unexpected error in MsrReadModifyWriteCommandMessage", genEx);
            }

            // Call the reply method in the owner of this device.  The device owns the response method.
            HardwareCommandProcessor.RespondWithContextSwitch(
                m_ResponseMethod, this, m_MessageId.Value, responseStatus, responseData, ex);
        }
        #endregion --- Apply Interface implementation ---

        #region --- Constructors/Destructors ---
        /// <summary>
        /// Create an instance of the MsrReadModifyWriteCommandMessage class.
        /// </summary>
        /// <param name="msrAddrLoc">The location of the Msr.</param>
        /// <param name="msrAndMask">The AND mask</param>
        /// <param name="msrOrMask">The OR mask</param>
        /// <param name="cmdResponse">The HardwareCommandResponse delegate of the owner that receives a reply.</param>
        /// <param name="exceptionContext">Extra data that can be added to the exception.</param>
        public MsrReadModifyWriteCommandMessage(UInt32 msrAddrLoc, 
                                                UInt64 msrAndMask,
                                                UInt64 msrOrMask,
                                                HardwareCommandResponse cmdResponse,
                                                Object exceptionContext)
            : base(cmdResponse, exceptionContext)
        {
            m_MsrAddressLoaction = msrAddrLoc;
            // An AND mask of 0 clears every bit before the OR step. To keep bits unchanged, their
            // positions must be 1 in the AND mask.
            m_MsrAndMask = msrAndMask;
            // Any bit set in the OR mask ends up set whatever the AND mask did, because the OR is
            // applied after the AND.
            m_MsrOrMask = msrOrMask;
        }

        #endregion // --- Constructors/Destructors ---
    }
    #endregion // public class elements
}
