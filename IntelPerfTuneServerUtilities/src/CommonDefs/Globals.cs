using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Error type flags
    /// </summary>
    [Flags]
    public enum ErrorTypes : byte
    {
        /// <summary>
        /// NoError has no bits set. The other values are single bits, so one result can carry
        /// several, e.g. 3 = ErrorSending | ErrorResponse.
        /// </summary>
        NoError = 0,
        ErrorSending = 1,
        ErrorResponse = 2,
        ErrorUnexpected = 4,
        /// <summary>
        /// The handlers check the internal state of a transaction and of the virtual devices.
        /// </summary>
        InternalChecksum = 8,
        FunctionalVirtualDevice = 16,
        // The other vocabularies name the same bits.
        ErrorNone = NoError,
        NoErrors = NoError,
        None = NoError,
        noError = NoError,
        Success = NoError,
        SUCCESS = NoError,
        DeviceNotAvailable = ErrorSending,
        ErrorDeviceUnavailable = ErrorSending,
        DeviceNotReady = ErrorSending,
        ERROR_DEVICE_NOT_READY = ErrorSending,
        DeviceCommunication = ErrorSending,
        DeviceRejectedMessage = ErrorResponse,
        ERROR_DEVICE_CONTROL = ErrorResponse,
        ErrorComponent = ErrorResponse,
        HardwareException = ErrorResponse,
        Unknown = ErrorUnexpected,
        ErrorUnknown = ErrorUnexpected,
        ERROR_UNEXPECTED = ErrorUnexpected,
        GeneralErrorException = ErrorUnexpected,
    }

    /// <summary>
    /// Exception handler used to exceute the handler when there was an exception in an async call back
    /// </summary>
    /// <param name="e">Exception being handled</param>
    public delegate void ExceptionHandler(Exception e, object vdCmd);

    /// <summary>
    /// Delegate that overrides the way auto tune handles the stop requests
    /// </summary>
    /// <param name="reboot_requested">Specifies if the stop had to reboot the system, it is taken from the stop response property</param>
    public delegate void DelegateAutoTuneStopped(bool reboot_requested, bool? done_auto_tuning);

    /// <summary>
    /// Delegate that receives the errors of an apply or commit that no caller waits for
    /// </summary>
    /// <param name="sender">The handler that got the errors</param>
    /// <param name="errors">The errors of the response</param>
    public delegate void DelegateUnhandledErrors(object sender, List<Exception> errors);
}
