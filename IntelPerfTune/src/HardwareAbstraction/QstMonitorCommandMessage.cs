/*
 * A single command message reads one fan speed, temperature or voltage from
 * QstInfo.TheQst.Methods, chosen by its Monitor kind. The reading is stored in UShortValue for
 * fans or FloatValue for the other kinds, and ReturnValue picks the matching field.
 * ProcessHardwareCommand always responds through RespondWithContextSwitch and passes the message
 * itself as the data, so the receiver reads ReturnValue. A failed device call is reported as
 * ErrorUnknown, a device that is not ready as ErrorDeviceUnavailable, and anything else unexpected
 * as ErrorComponent.
 */
using System;
using Intel.PerfTune.CommonDefs;

namespace Intel.PerfTune.HardwareAbstraction
{
    #region Monitors

    /// <summary>
    /// To discern between fan controllers, use the enumeration equal to the QST's fan controller address.
    /// E.G.  FanController1 = 0x01.
    /// </summary>
    class QstMonitorCommandMessage : BaseQstCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        #region Data Members

        /// <summary>
        /// Temperature and voltage both use this field; after a failed read it keeps its previous
        /// value, which is 0 if no read has succeeded.
        /// </summary>
        public float FloatValue;
        public ushort UShortValue;

        #endregion

        #region Constructors

        /// <summary>
        /// The byte goes to the base constructor, and each read passes
        /// UsageEnumerationOrFanControllerIndex to the device call.
        /// </summary>
        public QstMonitorCommandMessage(HardwareCommandResponse cmd_response, object exceptionContext, MonitorType monitor, byte usage_or_index)
            : base(cmd_response, exceptionContext, usage_or_index)
        {
            this.Monitor = monitor;
        }

        #endregion

        #region Return Value Helper

        /// <summary>
        /// Boxes the field that matches the monitor kind; the default branch is reached only by an
        /// enum value outside the three declared ones.
        /// </summary>
        public override object ReturnValue
        {
            get
            {
                switch (Monitor)
                {
                    case MonitorType.FanSpeed:
                        return this.UShortValue;
                    case MonitorType.Temperature:
                        return this.FloatValue;
                    case MonitorType.Voltage:
                        return this.FloatValue;
                    default:
                        throw new Exception("Unhandled monitor type");
                }
            }
        }

        #endregion

        #region Data Members

        public enum MonitorType
        {
            Temperature,
            FanSpeed,
            Voltage,
        }

        /// <summary>
        /// Set once in the constructor, so a message always reads the same kind of value.
        /// </summary>
        public readonly MonitorType Monitor;

        #endregion

        void IHardwareCommandProcessor.ProcessHardwareCommand()
	    {
            ErrorTypes error = ErrorTypes.ErrorNone;
		    // The response data is the message itself, not the raw reading.
		    QstMonitorCommandMessage cmdMessage = this;
            Exception exception = null;

            try
            {
                if (m_DeviceReady)
                {
                    switch (this.Monitor)
                    {
                        case MonitorType.FanSpeed:
                            try
                            {
                                ushort fan_speed;
                                Intel.PerfTune.DeviceData.Thermals.QstInfo.TheQst.Methods.ReadFanMonitor(this.UsageEnumerationOrFanControllerIndex, out fan_speed);
                                this.UShortValue = fan_speed;
                            }
                            catch (Exception innerEx)
                            {
                                error = ErrorTypes.ErrorUnknown;
                                exception = new HardwareException("Unable to perform the requested operation - QstMonitorCommandMessage/ReadFanMonitor", innerEx);
                            }
                            break;
                        case MonitorType.Temperature:
                            try
                            {
                                float temperature;
                                Intel.PerfTune.DeviceData.Thermals.QstInfo.TheQst.Methods.ReadTemperatureMonitor(this.UsageEnumerationOrFanControllerIndex, out temperature);
                                this.FloatValue = temperature;
                            }
                            catch (Exception innerEx)
                            {
                                error = ErrorTypes.ErrorUnknown;
                                exception = new HardwareException("Unable to perform the requested operation - QstMonitorCommandMessage/ReadTemperatureMonitor", innerEx);
                            }
                            break;
                        case MonitorType.Voltage:
                            try
                            {
                                float voltage;
                                Intel.PerfTune.DeviceData.Thermals.QstInfo.TheQst.Methods.ReadVoltageMonitor(this.UsageEnumerationOrFanControllerIndex, out voltage);
                                this.FloatValue = voltage;
                            }
                            catch (Exception innerEx)
                            {
                                error = ErrorTypes.ErrorUnknown;
                                exception = new HardwareException("Unable to perform the requested operation - QstMonitorCommandMessage/ReadVoltageMonitor", innerEx);
                            }
                            break;
                        default:
                            // This exception is caught by the outer catch and reported as
                            // ErrorComponent.
                            throw new Exception("Unhandled monitor type");
                    }
                }
                else
                {
                    error = ErrorTypes.ErrorDeviceUnavailable;
                    exception = new HardwareException("QST is not ready for IO read. (QstMonitorCommandMessage)");
                }
            }
            catch (Exception ex)
            {
                error = ErrorTypes.ErrorComponent;
                exception = new HardwareException("Unexpected error in QstMonitorCommandMessage", ex);
            }
            // Sent on every path, including failures, so each processing run yields one response.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, error, cmdMessage, exception);
	    }
    }

    #endregion
}
