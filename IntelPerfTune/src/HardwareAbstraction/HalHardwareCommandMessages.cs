/*
 * Defines one-shot command messages that read, write or read-modify-write hardware through
 * memory-mapped addresses, plain I/O ports and index/data port pairs. Others read temperature,
 * voltage and fan speed through the ACPI thermal control class. Each message stores its parameters
 * at construction and does its work in ProcessHardwareCommand, which checks m_DeviceReady, calls
 * one m_Io or m_AcpiThermalControl method, and sorts failures into DeviceNotReady,
 * HardwareException or GeneralErrorException. Every path then hands the message id, error type,
 * data and exception to HardwareCommandProcessor.RespondWithContextSwitch. Reads answer with the
 * value narrowed to the width; writes answer true.
 */
using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
    /// <summary>
    /// Hardware Abstraction layer message handling.  These command messages are *NOT* exposed
    /// to the outside world.  They are processed solely in the Hardware Abstraction Layer
    /// to execute the underlying business rules and functionality. 
    /// </summary>

    #region MemoryMapped IO Command Message

    public class MemoryMappedIoReadCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Address to read, set once by the constructor and unwrapped with .Value only when the
        /// command runs.
        /// </summary>
        protected uint? m_IoAddress = null;

        /// <summary>
        /// The width goes to the base constructor in bytes; it is read back as m_DataWidthInBytes
        /// and doubled up to bits for each hardware call.
        /// </summary>
        public MemoryMappedIoReadCommandMessage(uint ioAddress, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoAddress = ioAddress;
        }
        #region IHardwareCommandProcessor Members

        /// <summary>
        /// Uses two try levels. The inner one turns any failure of the read, or of the width check,
        /// into ErrorTypes.HardwareException with null data. The outer one reports anything that
        /// escapes as GeneralErrorException. Both paths fall through to the single response call at
        /// the end, so the caller hears back on failure as well as on success.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            // Receives the raw 32-bit result; the switch below narrows it to the requested width.
            uint outData = 0;
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                // When the message is not ready, no hardware access happens and the response
                // carries DeviceNotReady with null data.
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for Memory Mapped IO Read");
                }
                else
                {
                    try
                    {
                        // The hardware call takes the width in bits, so a 2-byte request passes 2
                        // * 8 = 16.
                        m_Io.MemoryMappedIoRead(m_IoAddress.Value, m_DataWidthInBytes.Value * 8, ref outData);

                        // The cast also fixes the boxed type the caller receives. For a 2-byte
                        // read, a raw 0x0001ABCD keeps only its low 16 bits, 0xABCD, and arrives
                        // as a UInt16 rather than a uint.
                        switch (m_DataWidthInBytes)
                        {
                            case 1:
                                responseData = (Byte)outData;
                                break;

                            case 2:
                                responseData = (UInt16)outData;
                                break;

                            case 4:
                                responseData = outData;
                                break;

                            default:
                                // Any other width is rejected only after the hardware read has
                                // already run. The inner catch below turns this throw into a
                                // HardwareException response.
                                throw new HardwareException("Unable to perform the requested operation - Memory Mapped IO Read - Invalid Size Request");
                        }
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Memory Mapped IO Read", e);
                        // Clears any value set before the failure, so an error response never
                        // carries data.
                        responseData = null;
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in MemoryMappedIoReadCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    public class MemoryMappedIoWriteCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected uint? m_IoAddress = null;
        /// <summary>
        /// Value to write, already narrowed by the constructor to the data width.
        /// </summary>
        protected uint? m_IoData = null;

        public MemoryMappedIoWriteCommandMessage(uint ioAddress, uint ioData, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoAddress = ioAddress;

            // Truncates the value up front so only the low bytes reach the hardware. With a width
            // of 1, 0x1234 is stored as 0x34; with a width of 2 it stays 0x1234.
            switch (m_DataWidthInBytes)
            {
                case 1:
                    Byte ioDataByte = (Byte)ioData;
                    m_IoData = ioDataByte;
                    break;

                case 2:
                    UInt16 ioDataWord = (UInt16)ioData;
                    m_IoData = ioDataWord;
                    break;

                case 4:
                    m_IoData = ioData;
                    break;

                default:
                    // An unsupported width stores no data and clears m_DeviceReady, which
                    // ProcessHardwareCommand checks before it writes.
                    m_DeviceReady = false;
                    break;
            }
        }

        #region IHardwareCommandProcessor Members

        /// <summary>
        /// Same two-level error handling as the read. Success sets no value read from the hardware,
        /// only a completion flag.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for IO Write");
                }
                else
                {
                    try
                    {
                        // Width in bits, e.g. 4 bytes becomes 32.
                        m_Io.MemoryMappedIoWrite(m_IoAddress.Value, m_IoData.Value, m_DataWidthInBytes.Value * 8);
                        // A successful write answers with the boxed value true.
                        responseData = true;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Memory Mapped IO Write", e);
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in MemoryMappedIoWriteCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    public class MemoryMappedIoReadModifyWriteCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected uint? m_IoAddress = null;
        /// <summary>
        /// Both masks are kept at full 32 bits. Unlike the write messages, this constructor neither
        /// narrows them to the width nor clears readiness for an unsupported width.
        /// </summary>
        protected uint? m_IoAndMask = null;
        protected uint? m_IoOrMask = null;

        public MemoryMappedIoReadModifyWriteCommandMessage(uint ioAddress, uint ioAndMask, uint ioOrMask, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoAddress = ioAddress;
            m_IoAndMask = ioAndMask;
            m_IoOrMask = ioOrMask;
        }

        #region IHardwareCommandProcessor Members

        /// <summary>
        /// Any failure inside the m_Io call is reported as HardwareException with null data; true
        /// is sent only when the call returns normally.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Memory Mapped I/O Device not ready for Read Modify Write");
                }
                else
                {
                    try
                    {
                        // The read, the masking and the write-back happen in this one m_Io call,
                        // so this message never sees the value that was read.
                        m_Io.MemoryMappedIoReadModifyWrite(m_IoAddress.Value, m_IoAndMask.Value, m_IoOrMask.Value, m_DataWidthInBytes.Value * 8);
                        responseData = true;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Memory Mapped IO Read Modify Write", e);
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in MemoryMappedIoReadModifyWriteCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }
    #endregion

    #region Port IO Command Message

    public class PortIoReadCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Port number to read from, used in place of a memory address; the rest of the flow
        /// matches the memory-mapped read.
        /// </summary>
        protected uint? m_IoDataPort = null;

        public PortIoReadCommandMessage(uint ioDataPort, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoDataPort = ioDataPort;
        }
        #region IHardwareCommandProcessor Members

        /// <summary>
        /// Same structure as the memory-mapped read: a readiness check, one hardware call,
        /// narrowing by width, then one response.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            uint outData = 0;
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for Port-based IO Read");
                }
                else
                {
                    try
                    {
                        // Width passed in bits, e.g. 1 byte becomes 8.
                        m_Io.PortIoRead(m_IoDataPort.Value, m_DataWidthInBytes.Value * 8, ref outData);

                        // A 1-byte read arrives boxed as a Byte, a 2-byte read as a UInt16 and a
                        // 4-byte read as a uint.
                        switch (m_DataWidthInBytes)
                        {
                            case 1:
                                responseData = (Byte)outData;
                                break;

                            case 2:
                                responseData = (UInt16)outData;
                                break;

                            case 4:
                                responseData = outData;
                                break;

                            default:
                                // As with the memory-mapped read, the port has already been read
                                // when this width error is raised.
                                throw new HardwareException("Unable to perform the requested operation - Port-based IO Read - Invalid Size Request");
                        }
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Port-based IO Read", e);
                        // Drops any value already set, so the error response carries null data.
                        responseData = null;
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in PortIoReadCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    public class PortIoWriteCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected uint? m_IoDataPort = null;
        protected uint? m_IoData = null;

        /// <summary>
        /// The value is narrowed here rather than at write time, so the stored m_IoData already
        /// fits the width.
        /// </summary>
        public PortIoWriteCommandMessage(uint ioDataPort, uint ioDataValue, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoDataPort = ioDataPort;

            // With a width of 2, 0x12345678 is stored as 0x5678.
            switch (m_DataWidthInBytes)
            {
                case 1:
                    Byte ioDataByte = (Byte)ioDataValue;
                    m_IoData = ioDataByte;
                    break;

                case 2:
                    UInt16 ioDataWord = (UInt16)ioDataValue;
                    m_IoData = ioDataWord;
                    break;

                case 4:
                    m_IoData = ioDataValue;
                    break;

                default:
                    // Clears readiness instead of throwing, so construction with a bad width still
                    // succeeds and the failure shows up in the response.
                    m_DeviceReady = false;
                    break;
            }
        }

        #region IHardwareCommandProcessor Members

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for Port-based IO Write");
                }
                else
                {
                    try
                    {
                        // Width in bits, e.g. 2 bytes becomes 16.
                        m_Io.PortIoWrite(m_IoDataPort.Value, m_IoData.Value, m_DataWidthInBytes.Value * 8);
                        responseData = true;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Port-based IO Write", e);
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in PortIoWriteCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    public class PortIoReadModifyWriteCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Port for the read-modify-write. As in the memory-mapped version, the masks below are
        /// stored unnarrowed and the width is not checked here.
        /// </summary>
        protected uint? m_IoDataPort = null;
        protected uint? m_IoAndMask = null;
        protected uint? m_IoOrMask = null;

        public PortIoReadModifyWriteCommandMessage(uint ioDataPort, uint ioAndMask, uint ioOrMask, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoDataPort = ioDataPort;
            m_IoAndMask = ioAndMask;
            m_IoOrMask = ioOrMask;
        }

        #region IHardwareCommandProcessor Members

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for Port-based IO Read Modify Write");
                }
                else
                {
                    try
                    {
                        // One m_Io call performs the whole read, mask and write, with the width
                        // given in bits.
                        m_Io.PortIoReadModifyWrite(m_IoDataPort.Value, m_IoAndMask.Value, m_IoOrMask.Value, m_DataWidthInBytes.Value * 8);
                        // Success answers true; no value read from the port is returned.
                        responseData = true;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Port-based IO Read Modify Write", e);
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in PortIoReadModifyWriteCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }
    #endregion

    #region Port Index IO Command Message

    public class PortIndexIoReadCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Data port. The index port and the index value below are passed to PortIndexIoRead ahead
        /// of it.
        /// </summary>
        protected uint? m_IoDataPort = null;
        protected uint? m_IoIndexPort = null;
        protected uint? m_IoIndexValue = null;

        /// <summary>
        /// Parameters arrive as data port, index port, index value, but the hardware call takes
        /// them as index port, index value, data port.
        /// </summary>
        public PortIndexIoReadCommandMessage(uint ioDataPort, uint indexPort, uint indexValue, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoDataPort = ioDataPort;
            m_IoIndexPort = indexPort;
            m_IoIndexValue = indexValue;
        }
        #region IHardwareCommandProcessor Members

        /// <summary>
        /// Same error handling and width narrowing as the other reads; only the hardware call
        /// differs.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            uint outData = 0;
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for Port/Index IO Read");
                }
                else
                {
                    try
                    {
                        // The argument order here differs from the constructor's order, so keep
                        // the two aligned when editing either. The width goes in bits, e.g. 4
                        // bytes becomes 32.
                        m_Io.PortIndexIoRead(m_IoIndexPort.Value, m_IoIndexValue.Value, m_IoDataPort.Value, m_DataWidthInBytes.Value * 8, ref outData);

                        // Narrowing decides the boxed type: 1 byte gives a Byte, 2 a UInt16, 4 a
                        // uint.
                        switch (m_DataWidthInBytes)
                        {
                            case 1:
                                responseData = (Byte)outData;
                                break;

                            case 2:
                                responseData = (UInt16)outData;
                                break;

                            case 4:
                                responseData = outData;
                                break;

                            default:
                                // The port pair has already been accessed when this width error is
                                // raised; the inner catch reports it as HardwareException.
                                throw new HardwareException("Unable to perform the requested operation - Port/Index IO Read - Invalid Size Request");
                        }
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Port/Index IO Read", e);
                        responseData = null;
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in PortIndexIoReadCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    public class PortIndexIoWriteCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected uint? m_IoDataPort = null;
        protected uint? m_IoIndexPort = null;
        protected uint? m_IoIndexValue = null;
        protected uint? m_IoData = null;

        /// <summary>
        /// Constructor order is data port, index port, index value, then data. PortIndexIoWrite
        /// below takes index port, index value, data port, data.
        /// </summary>
        public PortIndexIoWriteCommandMessage(uint ioDataPort, uint ioIndexPort, uint ioIndexValue, uint ioDataValue, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoDataPort = ioDataPort;
            m_IoIndexPort = ioIndexPort;
            m_IoIndexValue = ioIndexValue;

            // Narrows the data to the width before storage, e.g. width 1 turns 0x1FF into 0xFF.
            switch (m_DataWidthInBytes)
            {
                case 1:
                    Byte ioDataByte = (Byte)ioDataValue;
                    m_IoData = ioDataByte;
                    break;

                case 2:
                    UInt16 ioDataWord = (UInt16)ioDataValue;
                    m_IoData = ioDataWord;
                    break;

                case 4:
                    m_IoData = ioDataValue;
                    break;

                default:
                    // An unsupported width clears readiness, which ProcessHardwareCommand checks
                    // before it writes.
                    m_DeviceReady = false;
                    break;
            }
        }

        #region IHardwareCommandProcessor Members

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for Port/Index IO Write");
                }
                else
                {
                    try
                    {
                        // Width in bits, e.g. 1 byte becomes 8.
                        m_Io.PortIndexIoWrite(m_IoIndexPort.Value, m_IoIndexValue.Value, m_IoDataPort.Value, m_IoData.Value, m_DataWidthInBytes.Value * 8);
                        // Success answers true, with no read-back value.
                        responseData = true;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Port/Index IO Write", e);
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in PortIndexIoWriteCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    public class PortIndexIoReadModifyWriteCommandMessage : BaseIoCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        protected uint? m_IoDataPort = null;
        protected uint? m_IoIndexPort = null;
        protected uint? m_IoIndexValue = null;
        protected uint? m_IoAndMask = null;
        protected uint? m_IoOrMask = null;

        /// <summary>
        /// Constructor order is data port, index port, index value, AND mask, OR mask. The masks
        /// are stored at full width and the width is not validated here.
        /// </summary>
        public PortIndexIoReadModifyWriteCommandMessage(uint ioDataPort, uint ioIndexPort, uint ioIndexValue, uint ioAndMask, uint ioOrMask, uint dataWidth, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(dataWidth, cmdResponse, exceptionContext)
        {
            m_IoDataPort = ioDataPort;
            m_IoAndMask = ioAndMask;
            m_IoOrMask = ioOrMask;
            m_IoIndexPort = ioIndexPort;
            m_IoIndexValue = ioIndexValue;
        }

        #region IHardwareCommandProcessor Members

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Port/Index IO Device not ready for Read Modify Write");
                }
                else
                {
                    try
                    {
                        // The hardware call takes index port, index value and data port first,
                        // then the masks and the width in bits, so its order differs from the
                        // constructor's.
                        m_Io.PortIndexIoReadModifyWrite(m_IoIndexPort.Value, m_IoIndexValue.Value, m_IoDataPort.Value, m_IoAndMask.Value, m_IoOrMask.Value, m_DataWidthInBytes.Value * 8);
                        responseData = true;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - Port/Index IO Read Modify Write", e);
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in PortIndexIoReadModifyWriteCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }
    #endregion

    #region ACPI Thermal Control Command Message

    public abstract class BaseAcpiThermalCommandMessage : BaseHardwareCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// One thermal control object per message, created in the constructor and used by the
        /// derived read commands.
        /// </summary>
        protected BiosAccessLib.ACPIThermalControlClass m_AcpiThermalControl;

        /// <summary>
        /// The base constructor receives only the exception context. The id, handler and readiness
        /// are set here directly rather than through a base constructor that takes a width.
        /// </summary>
        public BaseAcpiThermalCommandMessage(HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(exceptionContext)
        {

            m_AcpiThermalControl = new BiosAccessLib.ACPIThermalControlClass();
            // Each message gets a newly generated id, which every derived ProcessHardwareCommand
            // passes with its response.
            m_MessageId = EventIdGenerator.GenerateEventId();
            m_ResponseMethod = cmdResponse;
            // Readiness starts true without checking cmdResponse. It is recomputed only when Id or
            // ResponseHandler is assigned.
            m_DeviceReady = true;
        }

        //Same as in the base class but at this point this variable has been instantiated.
        protected virtual bool _CheckAndSetMemberInitialization()
        {
            // Ready only when the handler, the message id and the thermal control object are all
            // present. For example, assigning a null ResponseHandler turns readiness off, and the
            // next ProcessHardwareCommand then answers DeviceNotReady.
            if ((m_ResponseMethod != null)
                    && (m_MessageId != null)
                    && (m_AcpiThermalControl != null))
            {
                m_DeviceReady = true;
            }
            else
            {
                m_DeviceReady = false;
            }
            // Returns the new state as well as storing it.
            return m_DeviceReady;
        }

        public override EventId Id
        {
            set
            {
                // Stores the id first, so the check below sees the new value.
                base.Id = value;
                this._CheckAndSetMemberInitialization();
            }
        }

        public override HardwareCommandResponse ResponseHandler
        {
            set
            {
                // Stores the handler first, so the check below judges the new value.
                base.ResponseHandler = value;
                this._CheckAndSetMemberInitialization();
            }
        }
    }

    public class AcpiTemperatureReadCommandMessage : BaseAcpiThermalCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Device number passed unchanged to GetTemperature; it is not validated here.
        /// </summary>
        protected uint m_DeviceId;

        public AcpiTemperatureReadCommandMessage(uint DeviceId, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(cmdResponse, exceptionContext)
        {
            this.m_DeviceId = DeviceId;
        }

        #region IHardwareCommandProcessor Members

        /// <summary>
        /// Follows the same two-level error handling as the I/O reads, but with no width to narrow.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            // The reading arrives as a float, and the boxed float fills the IComparable response
            // slot directly.
            float outData = 0;
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for MSR Read");
                }
                else
                {
                    try
                    {
                        m_AcpiThermalControl.GetTemperature(m_DeviceId, ref outData);
                        // No narrowing is needed; the float is returned as read.
                        responseData = outData;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - MSR -based Read", e);
                        // Drops any partial value, so an error response carries null data.
                        responseData = null;
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in MsrReadCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    public class AcpiVoltageReadCommandMessage : BaseAcpiThermalCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Device number passed unchanged to GetVoltage.
        /// </summary>
        protected uint m_DeviceId;

        public AcpiVoltageReadCommandMessage(uint DeviceId, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(cmdResponse, exceptionContext)
        {
            this.m_DeviceId = DeviceId;
        }

        #region IHardwareCommandProcessor Members

        /// <summary>
        /// Same flow as the temperature read; only the thermal control method differs.
        /// </summary>
        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            float outData = 0;
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for ACPI voltage Read");
                }
                else
                {
                    try
                    {
                        m_AcpiThermalControl.GetVoltage(m_DeviceId, ref outData);
                        // The voltage is returned as a boxed float.
                        responseData = outData;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - ACPI voltage -based Read", e);
                        // Error responses carry no data.
                        responseData = null;
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in AcpiVoltageReadCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    public class AcpiFanspeedReadCommandMessage : BaseAcpiThermalCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Device number passed unchanged to GetFanSpeed.
        /// </summary>
        protected uint m_DeviceId;

        public AcpiFanspeedReadCommandMessage(uint DeviceId, HardwareCommandResponse cmdResponse, Object exceptionContext)
            : base(cmdResponse, exceptionContext)
        {
            this.m_DeviceId = DeviceId;
        }

        #region IHardwareCommandProcessor Members

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            // Fan speed comes back as a uint, unlike temperature and voltage, so callers receive a
            // boxed uint rather than a float.
            uint outData = 0;
            ErrorTypes errorType = ErrorTypes.NoError;
            IComparable responseData = null;
            Exception responseException = null;

            try
            {
                if (!m_DeviceReady)
                {
                    errorType = ErrorTypes.DeviceNotReady;
                    responseException = new HardwareException("Device not ready for ACPI voltage Read");
                }
                else
                {
                    try
                    {
                        m_AcpiThermalControl.GetFanSpeed(m_DeviceId, ref outData);
                        // The value is returned as read, with no scaling or narrowing.
                        responseData = outData;
                    }
                    catch (Exception e)
                    {
                        errorType = ErrorTypes.HardwareException;
                        responseException = new HardwareException("Unable to perform the requested operation - ACPI voltage -based Read", e);
                        // Error responses carry no data.
                        responseData = null;
                    }
                }
            }
            catch (Exception e)
            {
                errorType = ErrorTypes.GeneralErrorException;
                responseException = new HardwareException("Unexpected error in AcpiVoltageReadCommandMessage", e);
            }

            // Handle switching back to the client thread and responding to the request with whatever results we have.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, errorType, responseData, responseException);
        }
        #endregion
    }

    #endregion
}
