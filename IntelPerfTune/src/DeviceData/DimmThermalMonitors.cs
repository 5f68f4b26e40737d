using System;
using System.Collections.Generic;
using System.Linq;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.HardwareAbstraction;
using Intel.PerfTune.HardwareAbstraction.Properties;

namespace Intel.PerfTune.DeviceData
{
    /// <summary>
    /// Reads the DIMM Module temperature and sets the results in an object.
    /// This method is generic - it works fine on float, double and decimal just
    /// by calling GetValueFromData() which is specific to the type being acted upon
    /// for the conversion.
    /// </summary>
    /// <typeparam name="T">type of the data value to track</typeparam>
    internal abstract class DimmThermalDataMonitor<T> : MonitorItemData<T>  where T : struct, System.IComparable
	{
		//constructors
        /// <summary>
        /// Instantiates a new monitor item data for a DIMM Module temperature sensor.
        /// </summary>
        /// <param name="item_id">the identifier of the item as listed in the architecture doc</param>
        /// <param name="range_min">the mminimum value the item type should report - typically from the architecture doc</param>
        /// <param name="range_max">The maximum value the item should report - typicalyl from the architecture doc</param>
        public DimmThermalDataMonitor(ItemId item_id, T range_min, T range_max)
			: base(item_id, range_min, range_max)
		{
            //validate item_id
            if ((item_id < ItemId.DimmTemperature_Bank1_Slot1) ||
                (item_id > ItemId.DimmTemperature_Bank4_Slot2))
            {
                // Item ids must fall within the DIMM temperature block of the enum. The range
                // check depends on Bank1_Slot1 through Bank4_Slot2 being declared contiguously.
                throw new System.ArgumentException("item_id is not valid for this class: " + item_id.ToString(), "item_id");
            }
		}

        /// <summary>
        /// Instantiates a new monitor item data for a DIMM Module temperature sensor and establish low and high danger- or warning-level threshholds for the reading.
        /// </summary>
        /// <param name="item_id">identifier of the item as listed in the architecture doc</param>
        /// <param name="range_min">minimum value the item type should report - typically from the architecture doc</param>
        /// <param name="range_max">maximum value the item should report - typicalyl from the architecture doc</param>
        /// <param name="normal_min">The lowest temperature considered normal.</param>
        /// <param name="normal_max">The highest temperature considered normal.</param>
        /// <param name="warning_danger_low">At temperatures lower than this, the system should consider the health of the system to be a warning.</param>
        /// <param name="warning_danger_high">At temperatures higher than this, the system should consider the health of the system to be a warning.</param>
        public DimmThermalDataMonitor(ItemId item_id, T range_min, T range_max, T normal_min, T normal_max, T warning_danger_low, T warning_danger_high)
            : base(item_id, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high)
		{
            //validate item_id
            if ((item_id < ItemId.DimmTemperature_Bank1_Slot1) ||
                (item_id > ItemId.DimmTemperature_Bank4_Slot2))
            {
                // This is the same range check as the shorter constructor, so both construction
                // paths reject non-DIMM ids.
                throw new System.ArgumentException("item_id is not valid for this class: " + item_id.ToString(), "item_id");
            }
		}

		///<inherit-doc/>
		public override List<IHardwareCommandMessage> GetInitializationMessage(HardwareCommandResponse hwResponse, Object exceptionContext)
		{
			// The list is returned empty rather than null, so callers can iterate it without a
			// null check.
			List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();

			
			//note: no initialization is required for these sensors

			return messages;
		}

		///<inherit-doc/>
		public override List<IHardwareCommandMessage> GetReadMessage(HardwareCommandResponse hwResponse, Object exceptionContext)
		{
			List<IHardwareCommandMessage> messages = new List<IHardwareCommandMessage>();

            //get the register number (SMBus command) to read
            const byte reg = 5;  //all of these use register 05h, use constant instead of throwing into the switch below
            // A zero address is the sentinel for "no mapping". When it is zero, no read message is
            // produced and the returned list is empty.
            byte address = 0;	//address of the device to read on the SmBus (0 is invalid, indicates a problem)
            // The constructors already enforce this range, so this check only guards against
            // IdOfItem changing after construction.
            if ((IdOfItem >= ItemId.DimmTemperature_Bank1_Slot1)
            && (IdOfItem <= ItemId.DimmTemperature_Bank4_Slot2))
			{
                try
				{
                    // The eight sensors sit at consecutive even 8-bit addresses from 0x30 to 0x3E,
                    // two slots per bank.
                    switch (IdOfItem)
                    {
                        case ItemId.DimmTemperature_Bank1_Slot1:
                            address = 0x30;
                            break;
                        case ItemId.DimmTemperature_Bank1_Slot2:
                            address = 0x32;
                            break;
                        case ItemId.DimmTemperature_Bank2_Slot1:
                            address = 0x34;
                            break;
                        case ItemId.DimmTemperature_Bank2_Slot2:
                            address = 0x36;
                            break;
                        case ItemId.DimmTemperature_Bank3_Slot1:
                            address = 0x38;
                            break;
                        case ItemId.DimmTemperature_Bank3_Slot2:
                            address = 0x3A;
                            break;
                        case ItemId.DimmTemperature_Bank4_Slot1:
                            address = 0x3C;
                            break;
                        case ItemId.DimmTemperature_Bank4_Slot2:
                            address = 0x3E;
                            break;
                        default:
                            // This branch is not reachable inside the range check above. It keeps
                            // the zero sentinel if new ids are added to the range without an
                            // address.
                            address = 0;
                            break;
                    }
                    //actually create the message object
                    {
                        if (address != 0)
                        {
                            // The table holds 8-bit addresses with the read/write bit clear. The
                            // shift gives the 7-bit address the bus library takes, for example
                            // 0x30 >> 1 = 0x18 and 0x3E >> 1 = 0x1F.
                            messages.Add(new SmbusWordReadCommandMessage((byte)(address >> 1), reg, hwResponse, exceptionContext));
                        }
                    }
				}
				catch
				{
					// Any failure while building the message is replaced by this exception, and
					// the original exception is not attached as the inner exception.
					throw new System.Exception("Unable to DIMM temperature for ItemId: " + IdOfItem.ToString() + " at address: " + address.ToString());
				}
			}
			else
			{
				throw new System.Exception("Unhandled ItemId: " + IdOfItem.ToString());
			}

			return messages;
		}

		///<inherit-doc/>
		public override T GetValueFromData(object hardwareData)
		{
			// Concrete subclasses must supply the type-specific conversion. Calling this base
			// version always throws.
			throw new System.Exception("GetValueFromData() must be overridden");			
		}

		///<inherit-doc/>
		public override object Clone()
		{
			// Cloning needs the concrete type, so each subclass must override this. The base
			// version always throws.
			throw new System.Exception("Clone() must be overridden");
		}
	}




	/// <summary>
	/// Reads the DIMM temperature sensor value and sets the result in an object (float).
	/// </summary>
    internal class DimmTemperatureFloatMonitor : DimmThermalDataMonitor<float>
	{
		//constructors
        /// <summary>
        /// Instantiates a new monitor item data for a DIMM temperature sensor.
        /// </summary>
        /// <param name="item_id">identifier of the item as listed in the architecture doc</param>
        /// <param name="range_min">minimum value the item type should report - typically from the architecture doc</param>
        /// <param name="range_max">maximum value the item should report - typicalyl from the architecture doc</param>
        public DimmTemperatureFloatMonitor(ItemId item_id, float range_min, float range_max)
			: base(item_id, range_min, range_max)
		{
		}


        /// <summary>
        /// Instantiates a new monitor item data for a DIMM temperature sensor and establish low and high danger- or warning-level threshholds for the reading.
        /// </summary>
        /// <param name="item_id">identifier of the item as listed in the architecture doc</param>
        /// <param name="range_min">minimum value the item type should report - typically from the architecture doc</param>
        /// <param name="range_max">maximum value the item should report - typicalyl from the architecture doc</param>
        /// <param name="normal_min">The lowest temperature considered normal.</param>
        /// <param name="normal_max">The highest temperature considered normal.</param>
        /// <param name="warning_danger_low">At temperatures lower than this, the system should consider the health of the system to be a warning.</param>
        /// <param name="warning_danger_high">At temperatures higher than this, the system should consider the health of the system to be a warning.</param>
        public DimmTemperatureFloatMonitor(ItemId item_id, float range_min, float range_max, float normal_min, float normal_max, float warning_danger_low, float warning_danger_high)
            : base(item_id, range_min, range_max, normal_min, normal_max, warning_danger_low, warning_danger_high)
		{
		}


        ///<summary>
        ///Pull the data of out device data specific to this item and return it as a value.  
        ///</summary>
        ///<param name="hardwareData">An instance of the device data returned from the device.</param>
        ///<returns>The temperature returned from the device.</returns>
        public override float GetValueFromData(object hardwareData)
		{
            if ((IdOfItem >= ItemId.DimmTemperature_Bank1_Slot1)
                && (IdOfItem <= ItemId.DimmTemperature_Bank4_Slot2))
			{
				//extract the value that was passed in
				ushort u16 = (ushort)hardwareData;
				// The word arrives with its bytes swapped. The high half of u16 holds the
				// register's low byte, and the low half holds its high byte with the flag bits.
				byte msb = (byte)(u16>>8);
				byte lsb = (byte)u16;
    
				float fTemp;
				// Each count is 1/16 degree.
				const float fc = 0.0625f;
				// Bit 4 of the register's high byte is the sign bit, so a set bit means a negative
				// temperature.
				if ((lsb & 0x10) != 0) // Rollover range must be applied.
				{
					// This rebuilds the register's 13-bit value (the sign plus 12 bits) in normal
					// byte order, dropping the three high flag bits.
					u16 = (ushort)(((lsb & 0x1F) << 8) | msb);
					// This two's-complement step gives the magnitude. For example, a register
					// value of 0x1FF0 becomes 0x0010 after masking, so the result is 16 × 0.0625 =
					// 1.0.
					u16 = (ushort)(~u16 + 1); // Take 2's complement of the temp. This is done becaused SmBus driver swaps the bytes.
					u16 &= 0x1FFF; // Ignore sign bits
					// Only the magnitude is converted. The value returned for a negative reading
					// is therefore positive.
					fTemp = u16; // Convert to float
					fTemp *= fc;
				}
				else
				{
					// A positive reading is scaled directly. For example, an msb of 0x90 and an
					// lsb of 0x01 give 0x0190 = 400 counts, and 400 × 0.0625 = 25.0 degrees.
					u16 = (ushort)(((lsb & 0x1F) << 8) | msb);
					fTemp = u16; // Convert to float
					fTemp *= fc;
				}
				return fTemp;
			}
			else
			{
				throw new System.Exception("Unhandled ItemId: " + IdOfItem.ToString());
			}			
		}

		///<inherit-doc/>
		public override object Clone()
		{
			// The clone copies the range and thresholds, but not the last value that was read.
			return new DimmTemperatureFloatMonitor(this.IdOfItem, this.Minimum, this.Maximum, this.NormalMin, this.NormalMax, this.LowWarningThreshold, this.HighWarningThreshold);
		}

	}

}
