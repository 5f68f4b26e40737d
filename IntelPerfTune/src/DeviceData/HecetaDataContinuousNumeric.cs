/*
 * Turns an item id into one SMBus byte read from the Heceta fan controller, then turns the
 * returned byte into a float setting. GetReadMessage picks the register from the id range: fan
 * duty, maximum duty, minimum duty, or trip point 1 or 2 of a thermal zone. GetValueFromData takes
 * the byte that read returns, boxed, and applies the matching conversion for the same id ranges.
 * No setup messages are needed. The Value setter checks the caller's value against Minimum and
 * Maximum before storing it.
 */
using System;
using System.Collections.Generic;

using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;

using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.HardwareAbstraction.Properties;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// Reads the fan duty cycle and temperature trip point settings from the Heceta fan controller.
    /// </summary>
    internal class HecetaDataContinuousNumeric : NumericRangeData<float>, IInitializedSettingDeferred
    {
        //constructors
        /// <summary>
        ///  Instantiates a new setting with numeric coercion.
        /// </summary>
        /// <param name="min">The minimum value</param>
        /// <param name="max">The maximum value</param>
        /// <param name="item_id">The identifier of the item as listed in the architecture doc</param>
        /// <param name="value_writable">true if the value should be able to be set (written) in the underlying device - rarely used for monitoring</param>
        /// <param name="reboot_required">true if a device reboot is required to cause the changes to take effect - also rarely used in monitoring</param>
        public HecetaDataContinuousNumeric(float min, float max, ItemId item_id, Boolean value_writable, Boolean reboot_required)
            : base(item_id, value_writable, reboot_required, SettingModes.AllValues)
        {
            // The bounds are set here rather than passed to the base constructor; Clone passes
            // Minimum and Maximum back into this constructor.
            m_Minimum = min;
            m_Maximum = max;
        }

        ///<inherit-doc/>
        public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, Object exceptionContext)
        {
            // The list is empty, so nothing has to be sent before the first read.
            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();
            return messages;
        }

		///<inherit-doc/>
        public override float Value
		{
			get
			{
				return base.Value;
			}
			// The bounds are inclusive: a value equal to Minimum or Maximum is stored, and
			// anything outside them throws before base.Value changes.
			set
			{				
				//make sure the input is in the correct range
				if (value < this.Minimum || value > this.Maximum)
				{
					throw new System.InvalidOperationException("Value set is outside of the range of acceptable values");
				}				
				base.Value = value;
			}
		}

		///<inherit-doc/>
        public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, Object exceptionContext)
        {            
            // Every branch below either assigns both variables or throws, so both are set by the
            // time the message is built.
            byte cmd, fanIndex;

            List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();

			// Each fan branch uses the id's offset from its Fan1 id as a 0-based index and adds it
			// to a base register. For example, FanMaximumDuty_Fan3 gives fanIndex 2 and cmd =
			// FanMaxDutyCycleRegister + 2.
			if ((IdOfItem >= ItemId.FanDuty_Fan1)
                && (IdOfItem <= ItemId.FanDuty_Fan8))
            {
                // The fan index is the offset from Fan1, so FanDuty_Fan1 gives 0.
                fanIndex = (byte)(IdOfItem - ItemId.FanDuty_Fan1); //0-based offset from Fan1
                //checked for fan controller fan
                if (fanIndex >= (byte)Thermals.HecetaCommon.FanControllerFanCount)
                {
                    // An id inside the Fan1..Fan8 range can still name a fan the controller lacks;
                    // any index of FanControllerFanCount or more ends up here.
                    throw new System.Exception("Invalid Fan Controller");
                }
                cmd = (byte)((byte)Thermals.HecetaCommon.FanDutyCycleLevel1Register + fanIndex);
            }
            else if ((IdOfItem >= ItemId.FanMaximumDuty_Fan1)
              && (IdOfItem <= ItemId.FanMaximumDuty_Fan8))
            {
                fanIndex = (byte)(IdOfItem - ItemId.FanMaximumDuty_Fan1); //0-based offset from Fan1
                //checked for fan controller fan
                if (fanIndex >= (byte)Thermals.HecetaCommon.FanControllerFanCount)
                {
                    throw new System.Exception("Invalid Fan Controller");
                }
                cmd = (byte)((byte)Thermals.HecetaCommon.FanMaxDutyCycleRegister + fanIndex);
            }
            else if ((IdOfItem >= ItemId.FanMinimumDuty_Fan1)
              && (IdOfItem <= ItemId.FanMinimumDuty_Fan8))
            {
                fanIndex = (byte)(IdOfItem - ItemId.FanMinimumDuty_Fan1); //0-based offset from Fan1
                //checked for fan controller fan
                if (fanIndex >= (byte)Thermals.HecetaCommon.FanControllerFanCount)
                {
                    throw new System.Exception("Invalid Fan Controller");
                }
                cmd = (byte)((byte)Thermals.HecetaCommon.FanMinDutyCycleRegister + fanIndex);
            }
            else if ((IdOfItem >= ItemId.TzTempTripPoint1_ThermalZone1) && (IdOfItem <= ItemId.TzTempTripPoint1_ThermalZone17))
            {
                // mapIndex is the zone's offset from ThermalZone1. The table entry at that offset,
                // minus one, becomes the zone index. An entry of 0 gives 255 after the byte cast,
                // which fails the check below and throws.
                Byte mapIndex = (Byte)(IdOfItem - ItemId.TzTempTripPoint1_ThermalZone1);
                fanIndex = (byte)(Thermals.HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[mapIndex] - 1);
                //checked for zone index
                if (fanIndex >= (byte)Thermals.HecetaCommon.ThermalZoneCountNum)
                {
                    throw new System.Exception("Invalid Zone Index");
                }
                // The same table entry, read as a HecetaTzUsage, decides the register. The Memory
                // value selects the single memory trip register, and any other value uses the CPU
                // trip register plus the zone index.
                if ((Thermals.HecetaTzUsage)Thermals.HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[mapIndex] == Thermals.HecetaTzUsage.Memory)
                    cmd = (byte)Thermals.HecetaCommon.MemoryTemperatureTripPoint1Register;
                else
                    cmd = (byte)((byte)Thermals.HecetaCommon.CpuTemperatureTripPoint1Register + fanIndex);
            }
            else if ((IdOfItem >= ItemId.TzTempTripPoint2_ThermalZone1) && (IdOfItem <= ItemId.TzTempTripPoint2_ThermalZone17))
            {
                // This mirrors the trip point 1 branch, using the trip point 2 registers.
                Byte mapIndex = (Byte)(IdOfItem - ItemId.TzTempTripPoint2_ThermalZone1);
                fanIndex = (byte)(Thermals.HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[mapIndex] - 1);
                if (fanIndex >= (byte)Thermals.HecetaCommon.ThermalZoneCountNum)
                {
                    throw new System.Exception("Invalid Zone Index");
                }
                if ((Thermals.HecetaTzUsage)Thermals.HecetaInfo.TheHeceta.MappingTempUsageToZoneIndex[mapIndex] == Thermals.HecetaTzUsage.Memory)
                    cmd = (byte)Thermals.HecetaCommon.MemoryTemperatureTripPoint2Register;
                else
                    cmd = (byte)((byte)Thermals.HecetaCommon.CpuTemperatureTripPoint2Register + fanIndex);
            }
            else
            {
                throw new System.Exception("Unhandled ItemId: " + IdOfItem.ToString());
            }
            // Exactly one message is returned. It reads a single byte at the controller's SMBus
            // address, and SmbusByteReadCommandMessage delivers that byte boxed, which is the form
            // GetValueFromData unboxes.
            messages.Add(new SmbusByteReadCommandMessage(Thermals.HecetaInfo.TheHecetaSmbusAddress, cmd, hwResponse, exceptionContext));
            return messages;
        }

		///<inherit-doc/>
        public override float GetValueFromData(System.Object hardwareData)
        {
            float returnValue;
            // hardwareData must be a boxed Byte; unboxing any other type throws
            // InvalidCastException.
            if ((IdOfItem >= ItemId.FanDuty_Fan1)
                && (IdOfItem <= ItemId.FanDuty_Fan8))
            {
                // The three duty ranges share one conversion and differ only in the register they
                // were read from.
                returnValue = Thermals.HecetaInfo.ConvertByteToFloat((Byte)hardwareData);
            }
            else if ((IdOfItem >= ItemId.FanMaximumDuty_Fan1)
                && (IdOfItem <= ItemId.FanMaximumDuty_Fan8))
            {
                returnValue = Thermals.HecetaInfo.ConvertByteToFloat((Byte)hardwareData);
            }
            else if ((IdOfItem >= ItemId.FanMinimumDuty_Fan1)
                && (IdOfItem <= ItemId.FanMinimumDuty_Fan8))
            {
                returnValue = Thermals.HecetaInfo.ConvertByteToFloat((Byte)hardwareData);
            }
            else if ((IdOfItem >= ItemId.TzTempTripPoint1_ThermalZone1) 
                && (IdOfItem <= ItemId.TzTempTripPoint1_ThermalZone17)
                || (IdOfItem >= ItemId.TzTempTripPoint2_ThermalZone1)
                && (IdOfItem <= ItemId.TzTempTripPoint2_ThermalZone17))
            {
                // The condition joins the two trip point ranges with ||, because && binds tighter.
                // The second argument is true only for zones 2 and 3, in either trip point range.
                returnValue = Thermals.HecetaInfo.ConvertTemperatureByteToFloat((Byte)hardwareData, (IdOfItem == ItemId.TzTempTripPoint1_ThermalZone2 ||
                                                                                                  IdOfItem == ItemId.TzTempTripPoint1_ThermalZone3 ||
                                                                                                  IdOfItem == ItemId.TzTempTripPoint2_ThermalZone2 ||
                                                                                                  IdOfItem == ItemId.TzTempTripPoint2_ThermalZone3));
            }
			else
            {
                // Ids outside all handled ranges throw here, as they do in GetReadMessage.
                throw new System.Exception("Unhandled ItemId: " + IdOfItem.ToString());
            }
            return returnValue;
        }

		///<inherit-doc/>
        public override System.Object Clone()
        {
            // The copy gets the bounds, id and writable and reboot flags from the constructor, but
            // not the current Value.
            HecetaDataContinuousNumeric returnValue = new HecetaDataContinuousNumeric(this.Minimum, this.Maximum, this.IdOfItem, this.IsValueWritable, this.IsRebootRequired);
            return returnValue;
        }
    }
}
