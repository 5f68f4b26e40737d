using System;
using System.Collections.Generic;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// A fan speed, temperature or voltage monitor of the fan-control chip. The usage read is the
    /// item's offset from the first id of its range, as QstInfo keys the ranges.
    /// </summary>
    internal class QstDataMonitor<T> : MonitorItemData<T>
        where T : struct, IComparable
    {
        public QstDataMonitor(ItemId item, T range_min, T range_max, T normal_min, T normal_max, T warning_danger_low, T warning_danger_high)
            : base(item, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high)
        { }

        /// <summary>
        /// The monitors need no initialization, so the list is empty.
        /// </summary>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            return new List<IHardwareCommandMessage>();
        }

        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, object exceptionContext)
        {
            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();
            if (IdOfItem >= ItemId.FanSpeedBackup && IdOfItem <= ItemId.FanSpeedGfx)
            {
                messages.Add(new QstMonitorCommandMessage(hwResponse, exceptionContext, QstMonitorCommandMessage.MonitorType.FanSpeed, (byte)(IdOfItem - ItemId.FanSpeedBackup)));
            }
            else if (IdOfItem >= ItemId.TempAmbient && IdOfItem <= ItemId.FanCurveAmbientMargin)
            {
                messages.Add(new QstMonitorCommandMessage(hwResponse, exceptionContext, QstMonitorCommandMessage.MonitorType.Temperature, (byte)(IdOfItem - ItemId.TempAmbient)));
            }
            else if (IdOfItem >= ItemId.Voltage_Rail_3_3 && IdOfItem <= ItemId.FanCurveMaxFanChange)
            {
                messages.Add(new QstMonitorCommandMessage(hwResponse, exceptionContext, QstMonitorCommandMessage.MonitorType.Voltage, (byte)(IdOfItem - ItemId.Voltage_Rail_3_3)));
            }
            else
            {
                throw new Exception("Unhandled ItemId: " + IdOfItem);
            }
            return messages;
        }

        /// <summary>
        /// The reply is the message itself; its ReturnValue is a boxed ushort for fans and a boxed
        /// float otherwise.
        /// </summary>
        public override T GetValueFromData(object hardwareData)
        {
            return (T)((BaseQstCommandMessage)hardwareData).ReturnValue;
        }

        public override object Clone()
        {
            return new QstDataMonitor<T>(IdOfItem, m_Minimum, m_Maximum, m_NormalMin, m_NormalMax, m_LowWarningThreshold, m_HighWarningThreshold);
        }
    }
}
