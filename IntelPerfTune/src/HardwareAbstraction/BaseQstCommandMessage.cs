/*
 * Runs QST accesses as hardware command messages. The base constructor records the target index
 * and whether QST was opened. ProcessHardwareCommand calls the subclass's _AccessQst, turns
 * failures into error codes and hands the message back to its response method. Each of the three
 * subclasses holds either a read request or the values to write, and each write first reads the
 * current settings so that fields left null keep their values. Results sit in m_Value and are read
 * through ReturnValue after processing.
 */
using System;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.DeviceData.Thermals;

namespace Intel.PerfTune.HardwareAbstraction
{
    /// <summary>
    /// Shared setup for the QST messages. A message is ready when the QST library was opened
    /// (QstInfo.TheQst.Methods); the reply value is the message itself, read through ReturnValue.
    /// </summary>
    public abstract class BaseQstCommandMessage : BaseHardwareCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// The monitor's usage, or the fan controller's index, that the QST calls take.
        /// </summary>
        public readonly byte UsageEnumerationOrFanControllerIndex;

        public BaseQstCommandMessage(HardwareCommandResponse cmdResponse, object exceptionContext, byte usageOrIndex)
            : base(exceptionContext)
        {
            UsageEnumerationOrFanControllerIndex = usageOrIndex;
            // Each message gets its own event id, which is passed back with the response.
            m_MessageId = EventIdGenerator.GenerateEventId();
            m_ResponseMethod = cmdResponse;
            // Readiness is fixed here, so a message built before QST was opened stays not ready
            // even if QST opens later.
            m_DeviceReady = (QstInfo.TheQst != null) && (QstInfo.TheQst.Methods != null);
        }

        public abstract object ReturnValue { get; }

        /// <summary>
        /// Reads or writes the QST setting of the message. A message that processes itself
        /// (QstMonitorCommandMessage) does not use it.
        /// </summary>
        protected virtual void _AccessQst(QstAccessLib.IQuietSystemTechnology qst)
        {
            // ProcessHardwareCommand catches this exception and reports it as ErrorUnknown.
            throw new Exception("_AccessQst must be implemented for this CommandMessage");
        }

        void IHardwareCommandProcessor.ProcessHardwareCommand()
        {
            ErrorTypes error = ErrorTypes.ErrorNone;
            Exception exception = null;
            // A message that is not ready skips the access and answers ErrorDeviceUnavailable.
            if (m_DeviceReady)
            {
                try
                {
                    _AccessQst(QstInfo.TheQst.Methods);
                }
                catch (Exception ex)
                {
                    // Any exception from the access becomes ErrorUnknown, and the original is kept
                    // as the inner exception of a HardwareException that names the message type.
                    error = ErrorTypes.ErrorUnknown;
                    exception = new HardwareException("Unable to perform the requested operation - " + GetType().Name, ex);
                }
            }
            else
            {
                error = ErrorTypes.ErrorDeviceUnavailable;
                exception = new HardwareException("QST is not ready. (" + GetType().Name + ")");
            }
            // Each branch leads to exactly one response. The message itself is passed both as
            // sender and as data, which is why decoders read ReturnValue from it.
            HardwareCommandProcessor.RespondWithContextSwitch(m_ResponseMethod, this, m_MessageId.Value, error, this, exception);
        }
    }

    /// <summary>
    /// Reads one property of a fan controller, or writes the properties given (null: unchanged).
    /// </summary>
    class QstFanControllerSettingMessage : BaseQstCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        public enum PropertyTypes
        {
            MinDutyCycle,
            MaxDutyCycle,
            OffMode,
            OnDutyCycle,
        }

        /// <summary>
        /// Set only by the read constructor; when it has a value, _AccessQst reads instead of
        /// writing.
        /// </summary>
        private readonly PropertyTypes? m_ReadProperty;
        private readonly float? m_MinDuty, m_MaxDuty, m_OnDuty;
        private readonly bool? m_OffMode;
        private object m_Value;

        public QstFanControllerSettingMessage(HardwareCommandResponse cmd_response, object exceptionContext, byte fan_controller, PropertyTypes read_property)
            : base(cmd_response, exceptionContext, fan_controller)
        {
            m_ReadProperty = read_property;
        }

        public QstFanControllerSettingMessage(HardwareCommandResponse cmd_response, object exceptionContext, byte fan_controller, float? min_duty, float? max_duty, bool? off_mode, float? on_duty)
            : base(cmd_response, exceptionContext, fan_controller)
        {
            m_MinDuty = min_duty;
            m_MaxDuty = max_duty;
            m_OffMode = off_mode;
            m_OnDuty = on_duty;
        }

        /// <summary>
        /// The property read (a boxed float, or bool for the off mode), or true once written.
        /// </summary>
        public override object ReturnValue { get { return m_Value; } }

        protected override void _AccessQst(QstAccessLib.IQuietSystemTechnology qst)
        {
            float min, max, on;
            bool off;
            // All four settings are read first, for reads and for writes, so that the write below
            // can keep the fields not given.
            qst.GetFanControllerSettings(UsageEnumerationOrFanControllerIndex, out min, out max, out off, out on);
            if (m_ReadProperty.HasValue)
            {
                switch (m_ReadProperty.Value)
                {
                    case PropertyTypes.MinDutyCycle: m_Value = min; break;
                    case PropertyTypes.MaxDutyCycle: m_Value = max; break;
                    case PropertyTypes.OffMode: m_Value = off; break;
                    // OnDutyCycle is handled by the default branch.
                    default: m_Value = on; break;
                }
            }
            else
            {
                // Example: min_duty 20 with the rest null writes 20 together with the max duty,
                // off mode and on duty just read.
                qst.SetFanControllerSettings(UsageEnumerationOrFanControllerIndex, m_MinDuty ?? min, m_MaxDuty ?? max, m_OffMode ?? off, m_OnDuty ?? on);
                m_Value = true;
            }
        }
    }

    /// <summary>
    /// Reads or writes the duty cycle of a fan controller in manual mode.
    /// </summary>
    class QstManualFanControllerDutyCycleMessage : BaseQstCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Null after the read constructor, which makes _AccessQst read the duty cycle instead of
        /// writing it.
        /// </summary>
        private readonly float? m_DutyCycle;
        private object m_Value;

        public QstManualFanControllerDutyCycleMessage(HardwareCommandResponse cmd_response, object exceptionContext, byte fan_controller)
            : base(cmd_response, exceptionContext, fan_controller)
        { }

        public QstManualFanControllerDutyCycleMessage(HardwareCommandResponse cmd_response, object exceptionContext, byte fan_controller, float duty_cycle)
            : base(cmd_response, exceptionContext, fan_controller)
        {
            m_DutyCycle = duty_cycle;
        }

        public override object ReturnValue { get { return m_Value; } }

        protected override void _AccessQst(QstAccessLib.IQuietSystemTechnology qst)
        {
            if (m_DutyCycle.HasValue)
            {
                qst.SetManualDutyCycle(UsageEnumerationOrFanControllerIndex, m_DutyCycle.Value);
                // A write reports true; the read below reports the duty as a boxed float.
                m_Value = true;
            }
            else
            {
                float duty;
                qst.GetManualDutyCycle(UsageEnumerationOrFanControllerIndex, out duty);
                m_Value = duty;
            }
        }
    }

    /// <summary>
    /// Reads one limit of a temperature response unit (true: the auto fan minimum temperature,
    /// false: the high range minimum), or writes the limits given (null: unchanged).
    /// </summary>
    class QstTempResponseUnitCommandMessage : BaseQstCommandMessage, IHardwareCommandMessage, IHardwareCommandProcessor
    {
        /// <summary>
        /// Null after the write constructor; otherwise its value picks which of the two limits a
        /// read returns.
        /// </summary>
        private readonly bool? m_ReadAutoFanMinTemp;
        private readonly float? m_AutoFanMinTemp, m_HighRangeMin;
        private object m_Value;

        public QstTempResponseUnitCommandMessage(HardwareCommandResponse cmd_response, object exceptionContext, byte temp_usage, bool auto_fan_min_temp)
            : base(cmd_response, exceptionContext, temp_usage)
        {
            m_ReadAutoFanMinTemp = auto_fan_min_temp;
        }

        public QstTempResponseUnitCommandMessage(HardwareCommandResponse cmd_response, object exceptionContext, byte temp_usage, float? auto_fan_min_temp, float? high_range_min)
            : base(cmd_response, exceptionContext, temp_usage)
        {
            m_AutoFanMinTemp = auto_fan_min_temp;
            m_HighRangeMin = high_range_min;
        }

        public override object ReturnValue { get { return m_Value; } }

        protected override void _AccessQst(QstAccessLib.IQuietSystemTechnology qst)
        {
            float autoFanMinTemp, highRangeMin;
            // Both limits are read first, so a write keeps whichever one was given as null.
            qst.GetTempResponseUnitLimits(UsageEnumerationOrFanControllerIndex, out autoFanMinTemp, out highRangeMin);
            if (m_ReadAutoFanMinTemp.HasValue)
            {
                m_Value = m_ReadAutoFanMinTemp.Value ? autoFanMinTemp : highRangeMin;
            }
            else
            {
                // Example: auto_fan_min_temp 40 with high_range_min null writes 40 and the high
                // range minimum just read.
                qst.SetTempResponseUnitLimits(UsageEnumerationOrFanControllerIndex, m_AutoFanMinTemp ?? autoFanMinTemp, m_HighRangeMin ?? highRangeMin);
                m_Value = true;
            }
        }
    }
}
