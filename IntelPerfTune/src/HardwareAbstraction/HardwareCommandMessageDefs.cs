using System;

using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
    /// <summary>
    /// A delegate specifying the signature of the receiver method for the HardwareCommand
    /// messages.
    /// </summary>
    /// <param name="sender">The IHardwareCommandMessage instance that sends the response.</param>
    /// <param name="status">The status of the response operation indicating the response data is valid,
    /// in which case the execution of the command may have been successful or not.  It also indicates
    /// the that the response data is not valid and the reason why.</param>
    /// <param name="ReturnValue">The response data if there is any.  This can be of various types.</param>
    /// <param name="ErrorInfo">The exception object containing the exception that occured.</param>
    public delegate void HardwareCommandResponse(IHardwareCommandMessage sender, 
                                                 ErrorTypes status, 
                                                 Object ReturnValue, 
                                                 Exception ErrorInfo);

    /// <summary>
    /// Interface that must be implemented by all hardware device command request messages.
    /// This interface only provides sufficient capability to implement the hand-shaking protocol
    /// between the sender (the owner of the device) and the receiver (the hardware command
    /// message class).
    /// </summary>
    public interface IHardwareCommandMessage
    {
        /// <summary>
        /// The EventId of the message.
        /// </summary>
        EventId Id { get; set; }

        /// <summary>
        /// The response handler that the sender sets in order to receive responses.  This syntax is supported
        /// by the delegate so that multiple responder methods can be added if required.
        /// inc += or dec -= operators.
        /// </summary>
        HardwareCommandResponse ResponseHandler { set; }

        /// <summary>
        /// A place that the caller can locate his/her exception context in the message.  
        /// Otherwise the message has no idea what the context is during execution.  In
        /// the catch block of the exception that occurs during execution, the context
        /// is passed to the exception so that it can be propogated out to a handler.
        /// </summary>
        Object ExceptionContext { get; }
    }

    /// <summary>
    /// Implementied by HardwareCommand messages only, the hardware command processor uses this to
    /// invoke the hardware action.
    /// </summary>
    internal interface IHardwareCommandProcessor
    {
        /// <summary>
        /// When implemented, this method should perform the action called for by the
        /// hardware command message being processed.  For example, for a hardware
        /// device data message, an Apply operation or a Commit operation.
        /// </summary>
        void ProcessHardwareCommand();

        /// <summary>
        /// The hardware command processor can look at a hardware command message
        /// to determine if the command processor device is in a state to receive
        /// a command operation.
        /// </summary>
        bool DeviceReady { get; }

    }
}
