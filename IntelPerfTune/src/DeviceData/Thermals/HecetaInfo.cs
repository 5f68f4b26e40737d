/*
 * Builds one monitoring description of a chip reached over SMBus, deriving fan-controller-to-zone
 * mappings and fan-speed, temperature and voltage ranges from its registers, the thermal device
 * and the BIOS tables, and storing them in the base class collections. GetHecetaInfo creates a
 * single static instance. The constructor gets the SMBus and BIOS access objects, then
 * _RefreshInfo probes the chip and runs the setup steps in a fixed order, because later steps read
 * state that earlier ones set: the PECI flags, the vendor and the zone mappings. Static helpers
 * convert raw register bytes to voltages, temperatures, RPM and duty-cycle percentages and back.
 * Any failure during setup makes GetHecetaInfo return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using Intel.PerfTune.CommonDefs;
using Intel.Utilities;
using Intel.PerfTune.Public;
using Intel.PerfTune.Config;
using Intel.PerfTune.HardwareAbstraction.Properties;
using BiosAccessLib;
using SmbusAccessLib;

namespace Intel.PerfTune.DeviceData.Thermals
{
    /// <summary>
    /// Extends BaseThermalInfo and fills its inherited collections (Ranges, IsWritable,
    /// RebootRequired, MappingFanControllerToFans) as well as its own lookup tables. The
    /// constructor is private and throws if an instance already exists, so instances come only from
    /// GetHecetaInfo.
    /// </summary>
    internal class HecetaInfo : BaseThermalInfo
    {
        #region HecetaInfo - Heceta Data Section 

        #region HecetaInfo - Constants 

        /// <summary>
        /// Byte-valued register addresses, bit masks, field values and counts. Several members
        /// share a value; for example, RegisterAddressConfiguration and RegisterConfiguration are
        /// both 0x40. Casting a byte to Constants and switching on it therefore matches by value,
        /// not by member name.
        /// </summary>
        public enum Constants : byte
        {
            /// <summary>
            /// Maximum number of Heceta PWM outputs    
            /// </summary>
            MaxHecetaPwmCount = 0x03,

            /// <summary>
            /// Maxmum number of Heceta zones
            /// </summary>
            MaxHecetaZones = 0x04,

            /// <summary>
            /// Maximum number of Heceta PWM/Zone association
            /// </summary>
            MaxPwmZoneAssociations = 0x03,

            /// <summary>
            /// Maximum number of Heceta fan tachometers
            /// </summary>
            MaxFanTachometerCount = 0x04,

            /// <summary>
            /// Maximum number of voltage monitors
            /// </summary>
            MaxVoltageMonitors = 0x06,

            /// <summary>
            /// 2.5V monitor address
            /// </summary>
            VoltageMonitorOffset_2_5V = 0x00,

            /// <summary>
            /// CPU pins monitor address
            /// </summary>
            VoltageMonitorOffset_Vccp = 0x01,

            /// <summary>
            /// 3.3V monitor address
            /// </summary>
            VoltageMonitorOffset_3_3V = 0x02,

            /// <summary>
            /// 5V monitor address
            /// </summary>
            VoltageMonitorOffset_5_0V = 0x03,

            /// <summary>
            /// 12V monitor address
            /// </summary>
            VoltageMonitorOffset_12_V = 0x04,

            /// <summary>
            /// Voltage slot 5. _GetVoltageMonitorUsage publishes it, as ItemId.VoltageFixed, only
            /// for a single vendor value.
            /// </summary>
            VoltageMonitorOffset_Uncore = 0x05,

            /// <summary>
            /// Host configurable PWM speed register address
            /// </summary>
            RegisterAddressPwmConfiguration = 0x5C,

            /// <summary>
            /// Low and High Voltage Limit register address for a specific voltage index.
            /// </summary>
            RegisterAddressLowHighVoltage = 0x44,

            /// <summary>
            /// CPU zone low and high temperature register address
            /// </summary>
            RegisterAddressZone1LowHighTemp = 0x4E,

            /// <summary>
            /// System Side zone low and high temperature register address
            /// </summary>
            RegisterAddressZone4LowHighTemp = 0x34,

            /// <summary>
            /// System Side zone temperature limit register
            /// </summary>
            RegisterAddressZone4TempLimit = 0x3B,

            /// <summary>
            /// System Side zone absolute temperature limit register
            /// </summary>
            RegisterAddressZone4AbsTempLimit = 0x3D,
            
            /// <summary>
            /// Configuration register of the Heceta.
            /// </summary>
            RegisterAddressConfiguration = 0x40,

            /// <summary>
            /// Current PWM duty cycle register address
            /// </summary>
            RegisterAddressPwm1CurrentDutyCycle = 0x30,

            /// <summary>
            /// Min PWM duty cycle register address
            /// </summary>
            RegisterAddressPwm1MinDutyCycle = 0x64,

            /// <summary>
            /// Max PWM duty cycle register address
            /// </summary>
            RegisterAddressPwm1MaxDutyCycle = 0x38,

            /// <summary>
            /// CPU zone minimum temperature threshold register address
            /// </summary>
            RegisterAddressZone1MinTemp = 0x67,

            /// <summary>
            /// Peci specific minimum temperature threshold register address
            /// </summary>
            RegisterAddressPeciMinTemp = 0x3B,

            /// <summary>
            /// CPU zone absolute temperature threshold register address
            /// </summary>
            RegisterAddressZone1AbsTemp = 0x6A,

            /// <summary>
            /// Peci specific absolute temperature threshold register address
            /// </summary>
            RegisterAddressPeciAbsTemp = 0x3D,

            /// <summary>
            /// CPU zone temperature range register address
            /// </summary>
            RegisterAddressZone1TempRange = 0x5F,

            /// <summary>
            /// System side zone temperature range register address
            /// </summary>
            RegisterAddressZone4TempRange = 0x3C,

            /// <summary>
            /// Peci specific temperature range register address
            /// </summary>
            RegisterAddressPeciTempRange = 0x3C,
 
            /// <summary>
            /// Fan Tachometer 1 LSB register address.  An 
            /// 8-bit monitor address where each monitor is being
            /// monitored for a 16-bit value.  These counters 
            /// will accumulate until being read if the wait for
            /// interrupt handshake bit is reset.
            /// Subtract one from the monitor # and wait to alias
            /// this address to the X Register offset.  Multiply
            /// the resulting value by 2 to get the correct address
            /// to read the count.  This counter is always 2 bytes
            /// in size.
            /// Please see the Heceta Datasheet Chapter 3 Register
            /// map. 
            /// </summary>
            RegisterAddressFanTach1Lsb = 0x28,

            /// <summary>
            /// Zone 1 Current Temperature register address.
            /// Heceta.
            /// </summary>    
            RegisterAddressZone1CurrentTemp = 0x25,

            /// <summary>
            /// The number of Heceta temperature monitors 
            /// starting from zone 1.  This includes updated
            /// boards with void ZONE2/3.
            /// </summary>
            NumTempMonitorsFromRegisterAddressZone1CurrentTemp = 3,

            /// <summary>
            /// Zone 4 Current Temperature register address. 
            /// </summary>
            RegisterAddressZone4CurrentTemp = 0x33,

            /// <summary>
            /// 2.5V Monitor register address
            /// </summary>
            RegisterAddressVoltage_2_5 = 0x20,

            /// <summary>
            /// Vccp Monitor register address
            /// </summary>
            RegisterAddressVoltage_Vccp = 0x21,

            /// <summary>
            /// 3.3V Monitor register address
            /// </summary>
            RegisterAddressVoltage_3_3 = 0x22,

            /// <summary>
            /// 5.0V Monitor register address
            /// </summary>
            RegisterAddressVoltage_5_0 = 0x23,

            /// <summary>
            /// 12V Monitor register address
            /// </summary>
            RegisterAddressVoltage_12 = 0x24,

            /// <summary>
            /// Vcc Monitor register address
            /// </summary>
            RegisterAddressVoltage_Uncore = 0x1E,
           
            /// <summary>
            /// Vendor ID register address
            /// </summary>
            RegisterAddressVendorId = 0x3E,

            /// <summary>
            /// _SetHecetaStateInfo reads this register and tests bit
            /// PeciConfigurationReplaceBitMask to set PeciReplaceMode.
            /// </summary>
            RegisterPeciConfiguration = 0x36,

            /// <summary>
            /// Version Stepping register address
            /// </summary>
            RegisterVersionStepping = 0x3F,
            
            /// <summary>
            /// Heceta configuration register address
            /// </summary>
            RegisterConfiguration = 0x40,

            /// <summary>
            /// Peci Configuration bit mask from address RegisterPeciConfiguration
            /// </summary>
            PeciConfigurationReplaceBitMask = 0x10,

            /// <summary>
            /// Equal to PeciConfigurationReplaceBitMask, so a read masked with that bit equals this
            /// value exactly when the bit is set.
            /// </summary>
            PeciConfigurationReplaceMode = 0x10,

            /// <summary>
            /// Min/Off Mode Configuration Register address
            /// </summary>
            RegisterMinOffMode = 0x62,

            /// <summary>
            /// Mask for the PWMxx Dynamic duty cycle config controlled by zones
            /// </summary>
            MaskPwmConfiguration = 0x0E8,

            /// <summary>
            /// Mask for Zone 0 Dynamic duty cycle control used to mask set a PWM controller
            /// </summary>
            PwmConfigurationZone0 = 0x20,

            /// <summary>
            /// Mask for Zone 1 Dynamic duty cycle control used to mask set a PWM controller
            /// </summary>
            PwmConfigurationZone1 = 0x40,

            /// <summary>
            /// Mask for Zone 2 Dynamic duty cycle control used to mask set a PWM controller
            /// </summary>
            PwmConfigurationZone2 = 0x80,

            /// <summary>
            /// Mask for the PWMxx RANxx fields
            /// NOTE: RANxx - one of the following
            /// "0000=0.0~,0001=2.0~,0010=2.5~,0011=3.33~,0100=4.0~,0101=5.0~,
            ///  0110=6.67~,0111=8.0~,1000=10.0~,1001=13.33~,1010=16.0~,1011=20.0~,
            ///  1100=26.67~,1101=32.0~,1110=40.0~,1111=53.33~" degrees Celsius per count.
            /// </summary>
            MaskZoneRANx = 0x0F0,

            /// <summary>
            /// Register Mask for full eight-bit
            /// </summary>
            MaskReplaceEntireByte = 0x0FF,

            /// <summary>
            /// Register Mask for updating the MSB portion of an eight-bit field
            /// i.e. the RANx field
            /// </summary>
            MaskReplaceUpperNibble = 0x0F0,

            /// <summary>
            /// Register Mask for updating the LSB portion of an eight-bit field
            /// </summary>
            MaskReplaceLowerNibble = 0x0F,

            /// <summary>
            /// Maximum VoltageByte value.
            /// </summary>
            VoltageByteMaximum = 0x0FF,

            /// <summary>
            /// VoltageByte value of the nominal voltage.
            /// </summary>
            VoltageByteNominal = 0x0C0,

            /// <summary>
            /// Mask for PWMxx configuration related bits.  Note:  This mask only applies to the Alternate controllers 
            /// and not those 4 bits belonging to the standard controllers.
            /// </summary>
            MaskPwmConfigZoneAlt = 0x0E8,

            /// <summary>
            /// Controller will be associated with Zone 1
            /// </summary>
            PwmAutoControlledByZone1 = 0x00,

            /// <summary>
            /// Controller will be associated with Zone 2
            /// </summary>
            PwmAutoControlledByZone2 = 0x20,

            /// <summary>
            /// Controller will be associated with Zone 3
            /// </summary>
            PwmAutoControlledByZone3 = 0x40,

            /// <summary>
            /// Controller will be System Side
            /// </summary>
            PwmAutoControlledByZone4 = 0x08,

            /// <summary>
            /// Controller will run at full 
            /// </summary>
            PwmOutputOnFull = 0x60,

            /// <summary>
            /// Controller will be turned off
            /// </summary>
            PwmOff = 0x80,

            /// <summary>
            /// Drives the controller from zones 2 and 3 together. All its bits survive
            /// MaskPwmConfigZoneAlt, so the switch in _SetFanControllerInfo can match it.
            /// </summary>
            PwmAutoControlledByZones23 = 0xA0,

            /// <summary>
            /// Drives the controller from zones 1, 2 and 3 together. The value survives the 0xE8
            /// mask unchanged.
            /// </summary>
            PwmAutoControlledByZones123 = 0xC0,

            /// <summary>
            /// Controller will be manual
            /// </summary>
            PwmManualControl = 0xE0,
            /// <summary>
            /// 0x28 is PwmAutoControlledByZone2 (0x20) combined with the zone 4 bit (0x08).
            /// _SetFanControllerInfo maps it to all four zones.
            /// </summary>
            PwmAutoControlledByZones1234 = 0x28,
            /// <summary>
            /// These are 0x40 and 0x60 with the 0x08 bit added. The switch in _SetFanControllerInfo
            /// has no case for either, so a controller reporting one falls back to the zone with
            /// its own number.
            /// </summary>
            PwmAltFull1 = 0x48,
            PwmAltFull2 = 0x68,
            
            /// <summary>
            /// Controller 1's bit in RegisterMinOffMode. The Min value sets the bit, the Off value
            /// clears it, and the mask limits the write to that bit. Controllers 2 and 3 use bits
            /// 0x40 and 0x80 in the same way.
            /// </summary>
            Pwm1MinMode = 0x20,
            Pwm1OffMode = 0x00,
            Pwm1MinOffModeMask = 0x20,

            Pwm2MinMode = 0x40,
            Pwm2OffMode = 0x00,
            Pwm2MinOffModeMask = 0x40,

            Pwm3MinMode = 0x80,
            Pwm3OffMode = 0x00,
            Pwm3MinOffModeMask = 0x80,

            CpuZone = 0x04,
            LegacyCpuZone = 0x01,

            /// <summary>
            /// Heceta configuration locked bit
            /// </summary>
            LockedBit = 0x02,

            /// <summary>
            /// Vendor ID specifying a Heceta manufactured by SMSC
            /// </summary>
            VendorIdentifierSmsc = 0x5C,

            /// <summary>
            /// Vendor register values that _SetHecetaStateInfo matches, together with
            /// VendorIdentifierSmsc. Any other value gives HecetaVendor.UNKNOWN.
            /// </summary>
            VendorIdentifierNational = 0x01,
            VendorIdentifierOnSemi = 0x41,
            VendorIdentifierAndigilog = 0x61,

            /// <summary>
            /// Usage codes returned by GetTempUsage. _SetTempInfo treats a zone reporting either
            /// code as a candidate for PECI-relative readings.
            /// </summary>
            TempUsageCpuCore = 0x01,
            TempUsageCpuDie = 0x02,
        }

        /// <summary>
        /// Stored in the static TheHecetaVendor. Whether the uncore voltage slot is published
        /// depends on it.
        /// </summary>
        public enum HecetaVendor
        {
            /// <summary>
            /// The first member, so it is also the value TheHecetaVendor holds before
            /// _SetHecetaStateInfo runs.
            /// </summary>
            UNKNOWN,
            SMSC,
            NATIONAL,
            ONSEMI,
            ANDIGILOG,
        }

        #endregion HecetaInfo - Constants 

        /// <summary>
        /// Controller numbers 1 to 3, used by the PWM loops and switches. Controller n reads its
        /// configuration from RegisterAddressPwmConfiguration + n - 1.
        /// </summary>
        public const byte Pwm1 = 0x01;
        public const byte Pwm2 = 0x02;
        public const byte Pwm3 = 0x03;
        /// <summary>
        /// ConvertFanTachDataToRPM writes the same three values (60000000, 11.111 and 2) as
        /// literals rather than using these constants, so changing these constants alone does not
        /// change its result.
        /// </summary>
        public const int NumMicrosecondsPerSecond = 60000000;
        public const double FanTachPeriod = 11.111; // this is the time interval between the rising or falling edge 90hz clock
        public const int FanTachPulses = 2;
        private const byte AllOnDisabled = 0x80;

        /// <summary>
        /// The single instance. The constructor sets it before _RefreshInfo runs, and GetHecetaInfo
        /// resets it to null when setup throws. ConvertTemperatureByteToFloat reads it, so that
        /// method needs a successful GetHecetaInfo call first.
        /// </summary>
        public static HecetaInfo TheHeceta = null;

        /// <summary>
        /// Device handles kept in static fields, so they are shared across the process and each
        /// construction overwrites them. All register access in this class goes through
        /// TheSmbusDevice at TheHecetaSmbusAddress.
        /// </summary>
        private static HecetaThermalDevice TheHecetaThermalDevice = null;
        private static BiosAccessLib.BiosTableAccess TheBiosTables = null;
        private static SmbusAccessLib.SmbusControlClass TheSmbusDevice = null;

        #region HecetaInfo - Data Section

        /// <summary>
        /// Maps a controller number (1 to 3) to the temperature usage codes of the zones driving
        /// it. The zones come from decoding the controller's PWM configuration register.
        /// </summary>
        public readonly IDictionary<byte, byte[]> MappingFanControllerToTempUsages = new Dictionary<byte, byte[]>();
        /// <summary>
        /// Maps a controller number to its masked PWM configuration byte. When that byte matches no
        /// known zone setting, the entry holds the controller's own single-zone setting instead.
        /// </summary>
        public readonly IDictionary<byte, byte>   MappingFanControllerToAutoModeSetting = new Dictionary<byte, byte>();
        /// <summary>
        /// Keyed by the index that GetFanTachUsage returns; the value is the tachometer number (1
        /// to 4).
        /// </summary>
        public readonly IDictionary<byte, byte>   MappingFanUsageToFanIndex = new Dictionary<byte, byte>();
        /// <summary>
        /// RanxToRange and RangeToRanx are inverse maps between the 4-bit range field and a range
        /// in degrees, and _AddRanxMapping fills them together. RangeToRanx keys are floats, so a
        /// lookup needs the exact float stored, such as 3.33f.
        /// </summary>
        public readonly IDictionary<byte, float>  RanxToRange = new Dictionary<byte, float>();
        public readonly IDictionary<float, byte>  RangeToRanx = new Dictionary<float, byte>();
        /// <summary>
        /// Range values sorted ascending; each key and its value are the same number.
        /// </summary>
        public readonly SortedList<float, float>  AllowedTempRanges = new SortedList<float, float>();
        /// <summary>
        /// _SetFanControllerInfo fills this with key 0 for duty-cycle control and key 1 for
        /// automatic control.
        /// </summary>
        public readonly SortedList<float, ThermalControlMode>  AllowedOperatingModes = new SortedList<float, ThermalControlMode>();
        /// <summary>
        /// Off-mode choices per controller control-mode item: [false] when off mode is replaced by
        /// min mode, and [true, false] otherwise.
        /// </summary>
        public readonly SortedList<ItemId, List<bool>> AllowedOffModes = new SortedList<ItemId, List<bool>>();
        /// <summary>
        /// Two-way maps between zone number (1 to 4) and temperature usage code, filled only for
        /// zones with associated fans. They are filled with Add, so two zones reporting the same
        /// usage code make setup throw.
        /// </summary>
        public readonly IDictionary<byte, byte> MappingTempUsageToZoneIndex = new Dictionary<byte, byte>();
        public readonly IDictionary<byte, byte> MappingZoneIndexToTempUsage = new Dictionary<byte, byte>();

        /// <summary>
        /// _SetHecetaStateInfo sets these flags, and the fan-controller and temperature steps read
        /// them, so those steps must run after it. Both flags stay false on a chip without the PECI
        /// capability bit.
        /// </summary>
        public bool PeciSupportedAndEnabled = false;
        public bool PeciReplaceMode = false;
        /// <summary>
        /// Static, so they reflect the most recently constructed instance. _RefreshInfo reads the
        /// address from the thermal device at its start.
        /// </summary>
        public static HecetaVendor TheHecetaVendor;
        public static byte TheHecetaSmbusAddress;

        #endregion HecetaInfo - Data Section

        #endregion HecetaInfo - Heceta Data Section 

        #region Public Methods of HecetaInfo

        /// <summary>
        /// Returns the existing instance or creates one. A construction failure is logged and
        /// swallowed, TheHeceta goes back to null and null is returned, so every later call tries
        /// construction again. The reset is needed because the constructor stores the instance
        /// before the setup that can throw.
        /// </summary>
        public static HecetaInfo GetHecetaInfo(ManualTuneConfig config, HecetaThermalDevice heceta_device)
        {
            if (TheHeceta == null)
            {
                try
                {
                    TheHeceta = new HecetaInfo(config, heceta_device);
                }
                catch (Exception e)
                {
                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error,
                                          "Issues detected during Heceta Initialization",
                        e,
                        ExceptionHandling.DefaultAppName,
                        ExceptionHandling.DefaultFileName);               
                    TheHeceta = null;
                }
            }

            return TheHeceta;
        }

        #endregion Public Methods of HecetaInfo

        #region Private Methods of HecetaInfo

        /// <summary>
        /// A missing thermal device or SMBus controller ends construction with
        /// DeviceNotPresentException. A failure creating the BIOS table object only leaves
        /// TheBiosTables null and does not stop construction here.
        /// </summary>
        private HecetaInfo(ManualTuneConfig config, HecetaThermalDevice heceta_device)
        {
            if (TheHeceta != null)
            {
                throw new InvalidOperationException( "Cannot instantiate multiple instance of QstInfo.");
            }
            TheHecetaThermalDevice = heceta_device;

            // Creation exceptions are discarded here; a null SMBus handle is reported by the
            // checks below.
            try
            {
                TheSmbusDevice = new SmbusAccessLib.SmbusControlClass();
            }
            catch
            {
                TheSmbusDevice = null;
            }

            try
            {
                TheBiosTables = new BiosAccessLib.BiosTableAccessClass();
            }
            catch
            {
                TheBiosTables = null;
            }

            if (TheHecetaThermalDevice == null)
            {
                throw new DeviceNotPresentException("Heceta is not available");
            }

            if (TheSmbusDevice == null)
            {
                throw new DeviceNotPresentException("SMBus(Heceta) is not available");
            }

            if (config == null)
            {
                m_Config = new ManualTuneConfig(false); // don't do manual init because this will call this constructor again
            }
            else
            {
                m_Config = config;
            }

            // Assigned before setup so the instance can be reached while setup runs; if
            // _RefreshInfo throws, GetHecetaInfo clears it again.
            TheHeceta = this;
            _RefreshInfo();
        } //HecetaInfo()

        /// <summary>
        /// Runs under m_Lock. A single read of the configuration register first proves that a
        /// device answers at the reported address. The five setup steps then run in this order
        /// because the fan-controller and temperature steps use the PECI flags, and the voltage
        /// step uses the vendor, that _SetHecetaStateInfo records. Errors from the steps are
        /// rethrown as DeviceNotPresentException with the address in two-digit hex, for example 2E.
        /// Several tables filled by the steps are not cleared here, so this runs once per instance.
        /// </summary>
        private void _RefreshInfo()
        {
            lock (m_Lock)
            {
                Ranges.Clear();

                MappingFanControllerToFans.Clear();
                MappingFanControllerToTempUsages.Clear();
                MappingFanUsageToFanIndex.Clear();

                IsWritable.Clear();
                RebootRequired.Clear();

                // Fetches the address on each refresh and stores it in the static field that every
                // later read uses.
                TheHecetaThermalDevice.GetSmbusAddress(out TheHecetaSmbusAddress);

                //try to read a register on the device, if this fails, the device is not present
                byte data;
                try
                {
                    // The value read is not used; only whether the read throws matters.
                    TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, (byte)Constants.RegisterConfiguration, out data);
                }
                catch (Exception e)
                {
                    throw new DeviceNotPresentException("The Heceta device cannot be found at the reported address: " +
                                                                TheHecetaSmbusAddress.ToString("X2"), e);
                }

                try
                {
                    _SetHecetaStateInfo();
                    _SetFanControllerInfo();
                    _SetFanSpeedInfo();
                    _SetTempInfo();
                    _SetVoltageInfo();
                }
                catch (Exception e)
                {
                    throw new DeviceNotPresentException("Failed to initialize Heceta information: " +
                                                                TheHecetaSmbusAddress.ToString("X2"), e);
                }
            } // lock (m_Lock)
        } //_RefreshInfo()

        /// <summary>
        /// Enables controller i (1 to 3) through the overload that takes the list of
        /// associated-temperature items, then marks its control-mode item writable with no reboot
        /// needed. The item is Fan1ControlMode offset by i, the same key AllowedOffModes uses, and
        /// adding it a second time throws.
        /// </summary>
        private void _EnableFanController(byte i)
        {
            List<ItemId> temp_item_ids = new List<ItemId>(4);
            temp_item_ids.Add(ItemId.Fan1AssociatedTemp);
            temp_item_ids.Add(ItemId.Fan2AssociatedTemp);
            temp_item_ids.Add(ItemId.Fan3AssociatedTemp);
           
            _EnableFanController(i, temp_item_ids);
            IsWritable.Add((ItemId)((byte)ItemId.Fan1ControlMode + i), true);
            RebootRequired.Add((ItemId)((byte)ItemId.Fan1ControlMode + i), false);
        }

        /// <summary>
        /// Reports every tachometer as present, so _SetFanSpeedInfo treats a tachometer as absent
        /// only when GetFanTachUsage throws.
        /// </summary>
        private bool _IsFanPresent(byte fan_index)
        {
            return true;
        }

        /// <summary>
        /// Rejects a locked chip, then maps zones to temperature usages. For each controller with
        /// fans, it decodes from the configuration register which zones drive the controller,
        /// records those zones' usage codes, and decides whether off mode may be offered; when it
        /// may not, it writes min mode into the Min/Off register. It relies on
        /// PeciSupportedAndEnabled and PeciReplaceMode already being set.
        /// </summary>
        private void _SetFanControllerInfo()
        {
            byte data;
            TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, (byte)Constants.RegisterAddressConfiguration, out data);
            // Bit 0x02 of the configuration register. When it is set, setup stops with
            // DeviceNotPresentException, which _RefreshInfo wraps again.
            if ((data & (byte)Constants.LockedBit) != 0)
            {
                throw new DeviceNotPresentException("The Heceta device is locked via the configuration register!  This precludes the application from using the Heceta");
            }

            // Zones 1 to 4. A zone with no associated fans stays out of both maps, so a controller
            // driven only by that zone gets an empty temperature list.
            for (byte i = 1; i <= (byte)Constants.MaxHecetaZones; i++)
            {
                byte tempUsage;
                int countAssociatedFans;
                TheHecetaThermalDevice.GetTempUsage(i, out countAssociatedFans, out tempUsage);
                if (countAssociatedFans != 0)
                {
                    MappingTempUsageToZoneIndex.Add(tempUsage, i);
                    MappingZoneIndexToTempUsage.Add(i, tempUsage);
                } //endif                    
            } //endfor

            // Controllers 1 to 3. A GetPwmInfo failure or a zero fan count skips the controller
            // entirely: no fan mapping, no writable items and no off-mode entry.
            for (byte i = 0; i < 3; i++)
            {
                byte fanController = (byte)(i + 1);
                int countAssociatedFans;
                bool fanIsOn = false;
                Array associatedFans = null;
                try
                {
                    TheHecetaThermalDevice.GetPwmInfo(fanController, out countAssociatedFans, out associatedFans);
                    fanIsOn = (countAssociatedFans != 0);
                }
                catch (Exception e)
                {
                    fanIsOn = false;
                    associatedFans = null;
                }

                if (fanIsOn && associatedFans != null)
                {
                    _EnableFanController(fanController);

                    // The fan list arrives as a non-generic Array and is copied into a byte array
                    // for MappingFanControllerToFans.
                    byte[] bytesAssociatedFans = new byte[associatedFans.Length];
                    associatedFans.CopyTo(bytesAssociatedFans, 0);
                    MappingFanControllerToFans.Add(fanController, bytesAssociatedFans);

                    byte dataCfg;

                    // Configuration registers are consecutive per controller: controller 1 at
                    // 0x5C, controller 2 at 0x5D and controller 3 at 0x5E.
                    const byte HecetaZonesOffset = (byte)Constants.RegisterAddressPwmConfiguration;

                    try
                    {
                        TheSmbusDevice.ByteRead(TheHecetaSmbusAddress,
                                                    (byte)(HecetaZonesOffset + i),
                                                    out dataCfg);
                    }
                    catch 
                    {                    
                        dataCfg = 0; // defaults to zone 1
                    }

                    List<byte> zoneIndexArray = new List<byte>(4);
                    List<byte> mappedTempMonitorList = new List<byte>(4);

                    // Keeps bits 7, 6, 5 and 3. Example: a raw 0x3F gives 0x28, meaning zones 1 to
                    // 4. A raw 0x62 gives 0x60, which has no case below, so controller 2 falls
                    // back to zone 2 and its stored setting becomes 0x20.
                    byte autoModeSettingByte = (byte)(dataCfg & (byte)Constants.MaskPwmConfigZoneAlt);
                    MappingFanControllerToAutoModeSetting.Add(fanController, autoModeSettingByte);
                    
                    switch (autoModeSettingByte)
                    {
                        case (byte)Constants.PwmAutoControlledByZone1:
                            zoneIndexArray.Add(1);
                            break;
                        case (byte)Constants.PwmAutoControlledByZone2:
                            zoneIndexArray.Add(2);
                            break;
                        case (byte)Constants.PwmAutoControlledByZone3:
                            zoneIndexArray.Add(3);
                            break;
                        case (byte)Constants.PwmAutoControlledByZone4:
                            zoneIndexArray.Add(4);
                            break;
                        case (byte)Constants.PwmAutoControlledByZones123:
                            zoneIndexArray.Add(1);
                            zoneIndexArray.Add(2);
                            zoneIndexArray.Add(3);
                            break;
                        case (byte)Constants.PwmAutoControlledByZones1234:
                            zoneIndexArray.Add(1);
                            zoneIndexArray.Add(2);
                            zoneIndexArray.Add(3);
                            zoneIndexArray.Add(4);
                            break;
                        case (byte)Constants.PwmAutoControlledByZones23:
                            zoneIndexArray.Add(2);
                            zoneIndexArray.Add(3);
                            break;
                        // Full-speed, off, manual and the two alternate full settings all land
                        // here. The controller is treated as driven by the zone with its own
                        // number, and its stored setting is replaced to match.
                        default:
                            switch (fanController)
                            {
                            case Pwm1:
                                zoneIndexArray.Add(1);
                                MappingFanControllerToAutoModeSetting[fanController] = (byte)Constants.PwmAutoControlledByZone1;
                                break;
                            case Pwm2:
                                zoneIndexArray.Add(2);
                                MappingFanControllerToAutoModeSetting[fanController] = (byte)Constants.PwmAutoControlledByZone2;
                                break;
                            case Pwm3:
                                zoneIndexArray.Add(3);
                                MappingFanControllerToAutoModeSetting[fanController] = (byte)Constants.PwmAutoControlledByZone3;
                                break;
                            default:
                                throw new Exception("Attemption to map an unknown Fan Controller!");
                            } //endswitch
                            break;
                    } //endswitch

                    // Zones without associated fans add nothing, so the resulting array can be
                    // shorter than the zone list, or empty; it is stored even when empty.
                    foreach (byte zonIndex in zoneIndexArray)
                    {
                        if (MappingZoneIndexToTempUsage.ContainsKey(zonIndex))
                        {
                            mappedTempMonitorList.Add(MappingZoneIndexToTempUsage[zonIndex]);
                        }
                    }

                    byte[] mappedTempMonitorArray = new byte[mappedTempMonitorList.Count];
                    mappedTempMonitorList.CopyTo(mappedTempMonitorArray);
                    MappingFanControllerToTempUsages.Add(fanController, mappedTempMonitorArray);

                    // Off mode is not allowed (min mode is forced instead) when:
                    //    PECI is supported and enabled and in replace mode and zone 1 drives the controller
                    // OR zone 4 drives the controller.

                    if (((PeciSupportedAndEnabled == true) && (PeciReplaceMode == true) &&
                         (zoneIndexArray.Contains(1) == true)) ||
                        (zoneIndexArray.Contains(4) == true))
                    {
                        var allowedOffMode = new List<bool>();
                        allowedOffMode.Add(false); // no OffMode supported
                        AllowedOffModes.Add(ItemId.Fan1ControlMode + fanController, allowedOffMode);

                        // Writes this controller's Min value under its own mask bit of
                        // RegisterMinOffMode, so each controller touches a different bit of the
                        // same register.
                        switch (fanController)
                        {
                            case Pwm1:
                                TheSmbusDevice.ByteReadModifyWrite( TheHecetaSmbusAddress,
                                                                    (byte)Constants.RegisterMinOffMode,
                                                                    (byte)Constants.Pwm1MinOffModeMask,// mask
                                                                    (byte)Constants.Pwm1MinMode); // type and value
                                break;

                            case Pwm2:
                                TheSmbusDevice.ByteReadModifyWrite( TheHecetaSmbusAddress,
                                                                    (byte)Constants.RegisterMinOffMode,
                                                                    (byte)Constants.Pwm2MinOffModeMask,// mask
                                                                    (byte)Constants.Pwm2MinMode); // type and value
                                break;

                            case Pwm3:
                                TheSmbusDevice.ByteReadModifyWrite( TheHecetaSmbusAddress,
                                                                    (byte)Constants.RegisterMinOffMode,
                                                                    (byte)Constants.Pwm3MinOffModeMask,// mask
                                                                    (byte)Constants.Pwm3MinMode); // type and value
                                break;

                            default:
                                throw new Exception("Unsupported Fan Controller attempting OffMode initialization.");
                        } //endswitch
                    }
                    else
                    {
                        var allowedOffModes = new List<bool>();
                        allowedOffModes.Add(true);  // OffMode IS supported
                        allowedOffModes.Add(false); // also allow OffMode to be disabled
                        AllowedOffModes.Add(ItemId.Fan1ControlMode + fanController, allowedOffModes);
                    } //endif
                } //endif
            } //endfor

            // Added once after the loop, however many controllers were enabled.
            RebootRequired.Add(ItemId.Fan1AutoControlPointTempCps, false);
            IsWritable.Add(ItemId.Fan1AutoControlPointTempCps, true);

            AllowedOperatingModes.Add(0f, ThermalControlMode.DutyCycle);
            AllowedOperatingModes.Add(1f, ThermalControlMode.Auto);

        } //_SetFanControllerInfo()

        /// <summary>
        /// For each of tachometers 1 to 4, asks the thermal device for the tachometer's index. When
        /// the call succeeds, it publishes a fan-speed range for that index and records the
        /// index-to-tachometer mapping. The range's upper bound comes from the config's per-fan
        /// maximum when an entry exists and has a value, and from DefaultFanSpeedMax otherwise.
        /// When a tachometer is treated as absent, each controller's fan list is rebuilt to keep
        /// fans that are unmapped or present, and controllers left with no fans are collected in
        /// controllersToRemove.
        /// </summary>
        private void _SetFanSpeedInfo()
        {
            byte fanIndex = 0;
            for (byte fanUsage = 1; fanUsage <= (byte)Constants.MaxFanTachometerCount; fanUsage++)
            {
                bool fanIsOn = true;
                try
                {
                    TheHecetaThermalDevice.GetFanTachUsage(fanUsage, out fanIndex);
                    fanIsOn = _IsFanPresent(fanUsage);
                }
                catch
                {
                    fanIsOn = false;
                }
              
                if (fanIsOn)
                {
                    // Construct Item IDs
                    FanUsages fanUse = (FanUsages)fanIndex;
                    ushort fanSpeedDefaultMax;
                    if (m_Config.MaxFanSpeeds.ContainsKey(fanUse) && m_Config.MaxFanSpeeds[fanUse].HasValue)
                    {
                        fanSpeedDefaultMax = m_Config.MaxFanSpeeds[fanUse].Value;
                    }
                    else
                    {
                        fanSpeedDefaultMax = m_Config.DefaultFanSpeedMax;
                    }
                    _AddRange(
                        ItemId.FirstFanSpeed + fanIndex,
                        new MonitorRange<ushort>(0, ushort.MinValue, fanSpeedDefaultMax, ushort.MaxValue),
                        ItemId.FIRST_FAN_SPEED_USAGE, ItemId.LAST_FAN_SPEED_USAGE); // last one is read after this algorithm so doesn't have to be exactly right
                    // Add throws when two tachometers report the same index.
                    MappingFanUsageToFanIndex.Add(fanIndex, fanUsage);
                }
                else
                {
                    // Remove any fans which are not present from the controller mappings
                    List<byte> controllersToRemove = new List<byte>();
                    // ToList takes a snapshot of the keys, so replacing dictionary values inside
                    // the loop does not disturb the enumeration.
                    foreach (byte controller in MappingFanControllerToFans.Keys.ToList())
                    {
                       
                        byte[] fanIndices = MappingFanControllerToFans[controller];
                        List<byte> remainingFanIndices = new List<byte>();
                        foreach (byte fan in fanIndices)
                        {
                            if (!MappingFanUsageToFanIndex.ContainsKey(fan) || _IsFanPresent(MappingFanUsageToFanIndex[fan]))
                            {
                                remainingFanIndices.Add(fan);
                            }
                        }

                        if (remainingFanIndices.Count > 0)
                        {
                            fanIndices = new byte[remainingFanIndices.Count];
                            remainingFanIndices.CopyTo(fanIndices);
                            MappingFanControllerToFans[controller] = fanIndices;
                        }
                        else
                        {
                            controllersToRemove.Add(controller);
                        }
                    } //endforeach
                } //endif
            } //endfor
        } //_SetFanSpeedInfo()

        /// <summary>
        /// Builds the RANx tables, then for each zone with associated fans derives five thresholds
        /// (rmin, nmin, nmax, hwt, rmax). It publishes them for the temperature item and for the
        /// fan auto-control target item of that zone's usage code. The thresholds come from the
        /// config list when the zone's entry has a non-zero value and passes
        /// TemperatureRangeDataIsValid; otherwise they are derived from the zone's limit registers
        /// and logged. A high-warning item is added only when the derivation used the absolute
        /// limit register.
        /// </summary>
        private void _SetTempInfo()
        {
            // set details of the thermal data range access
            _AddRanxMapping(0, 2.0f);
            // The index is the 4-bit range field value. All sixteen values 0 to 15 are mapped, so
            // the RanxToRange lookup below cannot miss. For example, a range register reading 0xA5
            // shifts to 10 and gives 20 degrees.
            _AddRanxMapping(1, 2.5f);
            _AddRanxMapping(2, 3.33f);
            _AddRanxMapping(3, 4.0f);
            _AddRanxMapping(4, 5f);
            _AddRanxMapping(5, 6.67f);
            _AddRanxMapping(6, 8f);
            _AddRanxMapping(7, 10f);
            _AddRanxMapping(8, 13.33f);
            _AddRanxMapping(9, 16f);
            _AddRanxMapping(10, 20f);
            _AddRanxMapping(11, 26.67f);
            _AddRanxMapping(12, 32f);
            _AddRanxMapping(13, 40f);
            _AddRanxMapping(14, 53.33f);
            _AddRanxMapping(15, 80f);

            StringBuilder sb;

            for (byte zoneIndex = 1; zoneIndex <= (byte)Constants.MaxHecetaZones; zoneIndex++)
            {
                byte tempUsage = 0;
                int associatedFansCount;
                bool adjustedTempThresholds = false;

                // Called with the same zone numbers as in _SetFanControllerInfo, so the same zones
                // are skipped for having no fans.
                TheHecetaThermalDevice.GetTempUsage(zoneIndex, out associatedFansCount, out tempUsage);
                if (associatedFansCount != 0)
                {
                    float rmin;
                    float rmax;
                    float nmin;
                    float nmax;
                    float hwt;
                    string messageString = "";
                    bool usePeciForThisZone = false;

                    // Check for special-case usage of RelativeHeceta temperature data from PECI
                    if ((tempUsage == (byte)Constants.TempUsageCpuCore) ||
                        (tempUsage == (byte)Constants.TempUsageCpuDie))
                    {
                        // A CPU core or die zone uses PECI-relative data only in zone 1 when
                        // replace mode is on, or in zone 4 when it is off. Every other zone uses
                        // absolute data.
                        if (PeciSupportedAndEnabled)
                        {
                            if (PeciReplaceMode && (zoneIndex == 1))
                            {
                                usePeciForThisZone = true;
                            }
                            else if (!PeciReplaceMode && (zoneIndex == 4))
                            {
                                usePeciForThisZone = true;
                            }
                        }
                    }

                    // Get temperature range configuration data for this zone
                    ZoneTemperatureRangeData configZoneTempRangeData = new ZoneTemperatureRangeData();
                    bool testZoneTempRangeData = false;

                    // Config entries are indexed from zone 1 at position 0; zones beyond the
                    // list's length always use register values.
                    if (zoneIndex <= m_Config.ConfigZoneTemperatureRangeList.Length)
                    {
                        configZoneTempRangeData = m_Config.ConfigZoneTemperatureRangeList[zoneIndex - 1];
                        if (ZoneRangeDataIsDefined(configZoneTempRangeData) && 
                            TemperatureRangeDataIsValid(configZoneTempRangeData, usePeciForThisZone, ref messageString))
                        {
                            testZoneTempRangeData = true;
                        }
                    }

                    // Config values are used as given and adjustedTempThresholds stays false, so
                    // no high-warning item is published for this zone.
                    if (testZoneTempRangeData)
                    {
                        rmax = configZoneTempRangeData.RangeMax;
                        rmin = configZoneTempRangeData.RangeMin;
                        nmin = configZoneTempRangeData.NominalMin;
                        nmax = configZoneTempRangeData.NominalMax;
                        hwt = configZoneTempRangeData.HighWarningThreshold;
                    }
                    else
                    {
                        byte regnmin;
                        byte regnmax;
                        byte regHWT;

                        // Get addresses for registers to read for thermal info.
                        // Zones 1-3 are addressed relative to the zone 1 registers,
                        // zone 4 has its own registers.
                        if (zoneIndex < (byte)Constants.MaxHecetaZones)
                        {
                            const byte RegnminOffset = (byte)Constants.RegisterAddressZone1LowHighTemp;
                            const byte RegnmaxOffset = RegnminOffset + 1;
                            const byte RegHWTOffset = (byte)Constants.RegisterAddressZone1TempRange;

                            // The low and high limit registers come in pairs two bytes apart: zone
                            // 1 reads 0x4E and 0x4F, zone 2 reads 0x50 and 0x51, and zone 3 reads
                            // 0x52 and 0x53. The range registers are consecutive, 0x5F to 0x61.
                            regnmin = (byte)(RegnminOffset + ((zoneIndex - 1) * 2));
                            regnmax = (byte)(RegnmaxOffset + ((zoneIndex - 1) * 2));
                            regHWT = (byte)(RegHWTOffset + (byte)(zoneIndex - 1));
                        }
                        else
                        {
                            // Zone 4 reads 0x34 and 0x35 for its limits and 0x3C for its range.
                            regnmin = (byte)Constants.RegisterAddressZone4LowHighTemp;
                            regnmax = (byte)Constants.RegisterAddressZone4LowHighTemp + 1;
                            regHWT = (byte)Constants.RegisterAddressZone4TempRange;
                        }

                        byte regnminRead;
                        byte regnmaxRead;
                        TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, regnmin, out regnminRead);
                        TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, regnmax, out regnmaxRead);
                 
                        byte regHWTRead;
                        TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, regHWT, out regHWTRead);

                        // Only the upper nibble holds the range field; the shift discards the
                        // lower nibble.
                        regHWTRead = (byte)(regHWTRead >> 4);
                        float rangex = (float)RanxToRange[regHWTRead];

                        // The limit bytes are reinterpreted as signed, so 0xF6 becomes -10 rather
                        // than 246.
                        sbyte lwt = (sbyte)regnminRead;
                        sbyte hwtlimit = (sbyte)regnmaxRead;

                        const byte regminOffset = (byte)Constants.RegisterAddressZone1MinTemp;
                        const byte regAbsTempLimitOffset = (byte)Constants.RegisterAddressZone1AbsTemp;
                        byte regmin;
                        byte regAbsTempLimit;

                        if (zoneIndex < (byte)Constants.MaxHecetaZones)
                        {
                            // The minimum and absolute-limit registers of zones 1 to 3 are
                            // consecutive. For zone 2: 0x67 + 1 = 0x68 and 0x6A + 1 = 0x6B.
                            regmin = (byte)(regminOffset + (zoneIndex - 1));
                            regAbsTempLimit = (byte)(regAbsTempLimitOffset + (zoneIndex - 1));
                        }
                        else
                        {
                            regmin = (byte)Constants.RegisterAddressZone4TempLimit;
                            regAbsTempLimit = (byte)Constants.RegisterAddressZone4AbsTempLimit;
                        }

                        byte regminByte;
                        TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, regmin, out regminByte);
                        sbyte regminRead = (sbyte)regminByte;

                        byte regAbsTempLimitRead;
                        sbyte absTempLimit;
                        TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, regAbsTempLimit, out regAbsTempLimitRead);
                        
                        absTempLimit = (sbyte)regAbsTempLimitRead;

                        float cpuCount;
                        // The value from GetTControlTemp is used only on the PECI-relative path,
                        // as the nominal maximum and the base for hwt.
                        TheHecetaThermalDevice.GetTControlTemp(out cpuCount);

                        // Logs the raw register values that the derivation below uses for this
                        // zone.
                        sb = new StringBuilder();
                        sb.AppendFormat( "Heceta Raw ( TempUsage={0} Relative={1}, TempLimit={2}, TempRange={3}, LowTemp={4}, HighTemp={5}, AbsTempLimit={6} )",
                                            tempUsage, usePeciForThisZone, regminRead, rangex, lwt, hwtlimit, regAbsTempLimitRead);
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                            sb.ToString(),
                            null,
                            null,
                            ExceptionHandling.DefaultFileName);

                        // rmin is the lower of the low limit and the minimum temperature, and nmin
                        // takes the same value. Example on the absolute path: low 10, minimum 40,
                        // range 32 and high limit 70 give rmin 10, nmax 72 and hwt 100 before the
                        // absolute-limit adjustment.
                        rmin = Math.Min(lwt, regminRead);
                        float nmin_derived = rmin;
                        nmin = nmin_derived;

                        if (usePeciForThisZone)
                        {
                            nmax = cpuCount;
                            // PECI path: hwt is three quarters of the control temperature, rounded
                            // down, so a value of 90 gives nmax 90 and hwt 67.
                            hwt = (float)Math.Floor(Convert.ToDouble(cpuCount * 0.75f));

                        }
                        else
                        {
                            // Absolute path: the nominal maximum is the minimum temperature plus
                            // the zone's range, and the warning is a fixed 100.
                            nmax = regminRead + rangex;
                            hwt = 100;
                        }

                        // A raw absolute limit of 0x80 skips this block, leaving nmax and hwt as
                        // set above and adjustedTempThresholds false. Otherwise nmax is capped at
                        // the absolute limit minus 10% of its distance from the minimum; with 100
                        // and 40 the cap is 94, so nmax 72 stays. hwt is then lowered to the limit
                        // on the PECI path, or raised to it on the absolute path, and is never
                        // left below nmax.
                        if (regAbsTempLimitRead != 0x80)
                        {
                            float nmaxDerived = absTempLimit - ((absTempLimit - regminRead) * 0.10f);
                            nmax = (float)Math.Min(nmaxDerived, nmax);

                            if (usePeciForThisZone)
                            {
                                hwt = (float)Math.Min(absTempLimit, hwt);
                            }
                            else
                            {
                                hwt = (float)Math.Max(absTempLimit, hwt);
                            }

                            hwt = (float)Math.Max(nmax, hwt);
                            adjustedTempThresholds = true;
                        }

                        // rmax covers both the high limit register and hwt; in the example,
                        // max(70, 100) gives 100.
                        rmax = (float)Math.Max(hwtlimit, hwt);

                        // Check for temperature range inactivation

                        if (rmin > nmin_derived)
                        {
                            // The warnings below flag each break in the order rmin ≤ nmin ≤ nmax ≤
                            // hwt ≤ rmax. None of them stops processing, and the lines after them
                            // clamp nmax between nmin and hwt.
                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                                Resources.WARN_ThermalZoneRminNmin,
                                null,
                                ExceptionHandling.DefaultAppName,
                                ExceptionHandling.DefaultFileName);
                        }

                        if (nmin_derived > nmax)
                        {
                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                                Resources.WARN_ThermalZoneNminNmax,
                                null,
                                ExceptionHandling.DefaultAppName,
                                ExceptionHandling.DefaultFileName);
                        }

                        if (nmax > hwt)
                        {
                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                                Resources.WARN_ThermalZoneNmaxHwt,
                                null,
                                ExceptionHandling.DefaultAppName,
                                ExceptionHandling.DefaultFileName);
                        }

                        if (hwt > rmax)
                        {
                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning,
                                Resources.WARN_ThermalZoneHwtRmax,
                                null,
                                ExceptionHandling.DefaultAppName,
                                ExceptionHandling.DefaultFileName);
                        }

                        // nmax is capped at hwt and then raised to at least nmin. The lower bound
                        // is applied last, so if hwt were below nmin, nmax would end at nmin.
                        nmax = (float)Math.Min(hwt, nmax);

                        nmax = Math.Max(nmax, nmin_derived);

                        sb = new StringBuilder();
                        sb.AppendFormat("Heceta Derived Thresholds ( TempUsage={0} rmin={1}, nmin={2}, nmax={3}, hwt={4}, rmax={5} )",
                                            tempUsage, rmin, nmin_derived, nmax, hwt, rmax);
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                            sb.ToString(),
                            null,
                            null,
                            ExceptionHandling.DefaultFileName);

                        // The derived values are checked with the same rules as config values. A
                        // failure is logged as an error, but the values are still published below.
                        ZoneTemperatureRangeData rangeData = new ZoneTemperatureRangeData();
                        rangeData.RangeMin = rmin;
                        rangeData.RangeMax = rmax;
                        rangeData.NominalMin = nmin_derived;
                        rangeData.NominalMax = nmax;
                        rangeData.HighWarningThreshold = hwt;

                         messageString = "";
                         if (!TemperatureRangeDataIsValid(rangeData, usePeciForThisZone, ref messageString))
                         {
                             string exMsg =
                                 string.Format("Error determining valid temperature range values for zone {0} - {1}",
                                 zoneIndex.ToString(), messageString);
                             Exception ex = new Exception(messageString);
                             ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error,
                                    exMsg,
                                    ex,
                                    ExceptionHandling.DefaultAppName,
                                    ExceptionHandling.DefaultFileName);
                         }
                    } //endif

                    // The argument order matches the voltage call (range, nominal, then low and
                    // high warning), so rmin also serves as the low warning and hwt as the high
                    // warning. Each item id is the first id of its block offset by the usage code.
                    _AddRange(
                    ItemId.FirstTemperature + tempUsage,
                    new MonitorRange<float>(rmin, rmax, nmin, nmax, rmin, hwt),
                    ItemId.FIRST_TEMP_USAGE, ItemId.LAST_TEMP_USAGE); // last one is read after this algorithm so doesn't have to be exactly right

                    _AddRange(
                        ItemId.FirstFan1AutoControlPointTempTemp + tempUsage,
                        new MonitorRange<float>(rmin, rmax, nmin, nmax, rmin, hwt),
                        ItemId.FIRST_FAN_AUTO_CONTROLLED_TARGET_TEMP, ItemId.LAST_FAN_AUTO_CONTROLLED_TARGET_TEMP);

                    // Prime defaults
                    RebootRequired.Add(ItemId.FirstTemperature + tempUsage, false);
                    IsWritable.Add(ItemId.FirstTemperature + tempUsage, true);

                    RebootRequired.Add(ItemId.FirstFanAssociatedTemp + tempUsage, false);
                    IsWritable.Add(ItemId.FirstFanAssociatedTemp + tempUsage, true);

                    if (adjustedTempThresholds)
                    {
                        _AddRange(
                            ItemId.FirstHighWarningTemp + tempUsage,
                            new MonitorRange<float>(rmin, rmax, nmin, nmax, rmin, hwt), 
                            ItemId.FIRST_HIGH_WARNING_TEMPERATURE_THRESHOLD, ItemId.LAST_HIGH_WARNING_TEMPERATURE_THRESHOLD); // last one is read after this algorithm so doesn't have to be exactly right

                        RebootRequired.Add(ItemId.FirstHighWarningTemp + tempUsage, false);
                        IsWritable.Add(ItemId.FirstHighWarningTemp + tempUsage, true);
                    }
                }
            }
        }

        /// <summary>
        /// First checks the range ends against the config limits for relative (PECI) or absolute
        /// readings, appending a message for each breach. Then it checks the order rmin ≤ nmin ≤
        /// nmax ≤ hwt ≤ rmax, stopping at the first break. An ordering failure replaces
        /// messageString rather than appending to it, so only that message is left. Example: rmin
        /// 10, nmin 10, nmax 72, hwt 100 and rmax 100 pass the ordering; an nmax of 105 would fail
        /// the third test.
        /// </summary>
        private bool TemperatureRangeDataIsValid(ZoneTemperatureRangeData rangeData, bool relative, ref string messageString)
        {
            bool valid = true;

            if (relative)
            {
                if (rangeData.RangeMin < m_Config.DefaultTempMonitorRelativeHecetaRangeMin)
                {
                    valid = false;
                    messageString += (string.Format("Range min ({0}) is less than range min limit ({1})", rangeData.RangeMin.ToString(), m_Config.DefaultTempMonitorRelativeHecetaRangeMin.ToString()));
                }

                if (rangeData.RangeMax > m_Config.DefaultTempMonitorRelativeHecetaRangeMax)
                {
                    valid = false;
                    messageString += (string.Format("Range max ({0}) is greater than range max limit ({1})", rangeData.RangeMax.ToString(), m_Config.DefaultTempMonitorRelativeHecetaRangeMax.ToString()));
                }
            }
            else
            {
                if (rangeData.RangeMin < m_Config.DefaultTempMonitorAbsoluteHecetaRangeMin)
                {
                    valid = false;
                    messageString += (string.Format("Range min ({0}) is less than range min limit ({1})", rangeData.RangeMin.ToString(), m_Config.DefaultTempMonitorAbsoluteHecetaRangeMin.ToString()));
                }

                if (rangeData.RangeMax > m_Config.DefaultTempMonitorAbsoluteHecetaRangeMax)
                {
                    valid = false;
                    messageString += (string.Format("Range max ({0}) is greater than range max limit ({1})", rangeData.RangeMax.ToString(), m_Config.DefaultTempMonitorAbsoluteHecetaRangeMax.ToString()));
                }
            }

            if (rangeData.RangeMin > rangeData.RangeMax ||
                rangeData.RangeMin > rangeData.NominalMin)
            {
                valid = false;
                messageString = string.Format("Range min ({0}) not less than range max ({1}) and less than nominal min ({2})",
                    rangeData.RangeMin.ToString(), rangeData.RangeMax.ToString(), rangeData.NominalMin.ToString());
            }
            else if (rangeData.NominalMin > rangeData.NominalMax)
            {
                valid = false;
                messageString = string.Format("Range nominal min ({0}) not less than nominal max ({1})",
                    rangeData.NominalMin.ToString(), rangeData.NominalMax.ToString());
            }
            else if (rangeData.NominalMax > rangeData.RangeMax)
            {
                valid = false;
                messageString = string.Format("Range nominal max ({0}) not less than range max ({1})",
                    rangeData.NominalMax.ToString(), rangeData.RangeMax.ToString());
            }
            else if (rangeData.HighWarningThreshold < rangeData.NominalMax ||
                     rangeData.HighWarningThreshold > rangeData.RangeMax)
            {
                valid = false;
                messageString = string.Format("Range high warning ({0}) not greater than nominal max ({1}) and less than range max ({2})",
                    rangeData.HighWarningThreshold.ToString(), rangeData.NominalMax.ToString(), rangeData.RangeMax.ToString());
            }
         
            return valid;
        }

        /// <summary>
        /// Treats an entry as set when any of its five values is non-zero. When all five are zero,
        /// the zone uses register values instead.
        /// </summary>
        private bool ZoneRangeDataIsDefined(ZoneTemperatureRangeData rangeData)
        {
            bool rangeIsDefined = false;

            if (!rangeData.RangeMin.Equals(0.0f))
            {
                rangeIsDefined = true;
            }
            else if (!rangeData.RangeMax.Equals(0.0f))
            {
                rangeIsDefined = true;
            }
            else if (!rangeData.NominalMin.Equals(0.0f))
            {
                rangeIsDefined = true;
            }
            else if (!rangeData.NominalMax.Equals(0.0f))
            {
                rangeIsDefined = true;
            }
            else if (!rangeData.HighWarningThreshold.Equals(0.0f))
            {
                rangeIsDefined = true;
            }

            return rangeIsDefined; 
        }

        /// <summary>
        /// Reads the version register. Only when bit 0x04 is set does it also read the
        /// configuration register, whose bit 0x10 sets PeciSupportedAndEnabled, and the PECI
        /// configuration register, whose bit 0x10 sets PeciReplaceMode. These flags only ever
        /// change from false to true here. It then reads the vendor register and records the
        /// matching vendor.
        /// </summary>
        private void _SetHecetaStateInfo()
        {
            byte i = (byte)Constants.RegisterVersionStepping;
            byte data;
            
            // Check whether the Heceta supports PECI, and if so, check if the PECI
            // is enabled, and for the PECI "Replace"-mode

            TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, i, out data);
            int version = Convert.ToInt16(data);
            int version_check = version & 0x04;
            if (version_check == 0x04)
            {
                i = (byte)Constants.RegisterConfiguration;
                TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, i, out data);
                version_check = data & (int)Constants.PeciConfigurationReplaceBitMask;
                if (version_check == (int)Constants.PeciConfigurationReplaceBitMask)
                {
                    PeciSupportedAndEnabled = true;
                }

                i = (byte)Constants.RegisterPeciConfiguration;
                TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, i, out data);
                version_check = data & (int)Constants.PeciConfigurationReplaceBitMask;
                if (version_check == (int)Constants.PeciConfigurationReplaceMode)
                {
                    PeciReplaceMode = true;
                }
            }
    
            // Check the Heceta device manufacturer
            i = (byte) Constants.RegisterAddressVendorId;
            TheSmbusDevice.ByteRead(TheHecetaSmbusAddress, i, out data);
            byte vendor = data;
            switch (vendor)
            {
                case (byte)Constants.VendorIdentifierAndigilog:
                    TheHecetaVendor = HecetaVendor.ANDIGILOG;
                    break;
                case (byte)Constants.VendorIdentifierNational:
                    TheHecetaVendor = HecetaVendor.NATIONAL;
                    break;
                case (byte)Constants.VendorIdentifierOnSemi:
                    TheHecetaVendor = HecetaVendor.ONSEMI;
                    break;
                case (byte)Constants.VendorIdentifierSmsc:
                    TheHecetaVendor = HecetaVendor.SMSC;
                    break;
                default:
                    TheHecetaVendor = HecetaVendor.UNKNOWN;
                    break;
            }
        }

        /// <summary>
        /// Adds the pair to both direction maps and to the sorted range list. Add throws on a
        /// repeated index or range, so each must be unique.
        /// </summary>
        private void _AddRanxMapping(byte ranx, float range)
        {
            this.RanxToRange.Add(ranx, range);
            this.RangeToRanx.Add(range, ranx);
            this.AllowedTempRanges.Add(range, range);
        }


        /// <summary>
        /// Maps voltage monitor slots 0 to 5 to an ItemId. A null result means the monitor is not
        /// published. This happens for the uncore slot on other vendors, for the processor slot when
        /// its BIOS setting device is missing, and for the 2.5V slot when neither BIOS setting
        /// device exists. Slots outside 0 to 5 throw.
        /// </summary>
        private ItemId? _GetVoltageMonitorUsage(byte i)
        {
            ItemId? voltageMonitorUsage = null;
            // Switching on the Constants cast compares by value, so slots 0 to 5 hit the
            // VoltageMonitorOffset cases. The 5V and 12V slots return at once because they need no
            // BIOS or vendor lookup.
            switch ((Constants)i)
            {
            case Constants.VoltageMonitorOffset_Vccp:
                BiosSettingDevice cpuSetting;
                TheBiosTables.GetBiosSettingDevice((byte)PerfTuneServerUtilities.DEVICE_ID.HarleyCPU, out cpuSetting);
                if (cpuSetting != null)
                {
                    voltageMonitorUsage = ItemId.VoltageProcessor;
                }
                break;
            case Constants.VoltageMonitorOffset_Uncore:
                if (TheHecetaVendor == HecetaVendor.ONSEMI)
                {
                    voltageMonitorUsage = ItemId.VoltageFixed;
                }
                break;
            case Constants.VoltageMonitorOffset_3_3V:
                voltageMonitorUsage = ItemId.Voltage3_3;
                break;
            case Constants.VoltageMonitorOffset_2_5V:
                BiosSettingDevice biosSetting;
                TheBiosTables.GetBiosSettingDevice((byte)PerfTuneServerUtilities.DEVICE_ID.HarleyDDR, out biosSetting);
                if (biosSetting != null)
                {
                    voltageMonitorUsage = ItemId.VoltageMemory;
                }
                else
                {
                    TheBiosTables.GetBiosSettingDevice((byte)PerfTuneServerUtilities.DEVICE_ID.LGYHarley, out biosSetting);
                    if (biosSetting != null)
                    {
                        voltageMonitorUsage = ItemId.VoltageLgy;
                    }
                }
                break;
            case Constants.VoltageMonitorOffset_5_0V:
                return ItemId.Voltage5;
            case Constants.VoltageMonitorOffset_12_V:
                return ItemId.Voltage12;
            default:
                throw new ArgumentException("Unhandled voltage type");
            }

            return voltageMonitorUsage;
        }

        /// <summary>
        /// Full-scale voltage per monitor: ConvertVoltageByteToFloat maps a raw 255 to exactly this
        /// value. Any other ItemId throws.
        /// </summary>
        private static float _GetFloatMaxVoltage(ItemId id)
        {
            switch (id)
            {
            case ItemId.Voltage12:
                return 16.0f;
            case ItemId.Voltage5:
                return 6.66f;
            case ItemId.Voltage3_3:
                return 4.40f;
            case ItemId.VoltageLgy:
            case ItemId.VoltageMemory:
                return 3.33f;
            case ItemId.VoltageProcessor:
                return 3.0f;
            case ItemId.VoltageFixed:
                return 2.25f;
            default:
                throw new Exception("Invalid ItemId");
            }
        }

        /// <summary>
        /// Nominal voltage per monitor for the uncore and generic range paths. The processor
        /// monitor throws here, so _GetVoltageRanges handles it from the BIOS setting before this
        /// method is reached.
        /// </summary>
        private static float _GetFloatTargetVoltage(ItemId id)
        {
            switch (id)
            {
            case ItemId.Voltage12:
                return 12.0f;
            case ItemId.Voltage5:
                return 5.0f;
            case ItemId.Voltage3_3:
                return 3.3f;
            case ItemId.VoltageLgy:
            case ItemId.VoltageMemory:
                return 2.5f;
            case ItemId.VoltageFixed:
                return 1.225f;
            case ItemId.VoltageProcessor:
                throw new Exception("Processor Voltage IDs are not supported by the GetFloatTargetVoltage method");
            default:
                throw new Exception("Invalid ItemId");
            }
        }

        /// <summary>
        /// Scales linearly against the full-scale value and truncates: 12.0 V on Voltage12 gives 12
        /// / 16 × 255 = 191.25, so 191.
        /// </summary>
        public static byte ConvertFloatToVoltageByte(ItemId id, float voltage)
        {
            var max = _GetFloatMaxVoltage(id);
            return (byte)((voltage / max) * 255);
        }

        /// <summary>
        /// The inverse of ConvertFloatToVoltageByte, but without truncation: 191 on Voltage12 gives
        /// 16 × 191 / 255 ≈ 11.98 V, so a round trip can lose up to one step.
        /// </summary>
        public static float ConvertVoltageByteToFloat(ItemId id, byte voltage)
        {
            var max = _GetFloatMaxVoltage(id);
            return (max * voltage) / 255;
        }

        //Heceta returns temp data from ADC which includes the flag indicating sign
        public static float ConvertTemperatureByteToFloat(byte temperature, bool is_cpu)
        {
            // Without PECI, or for a non-CPU reading, the byte is returned unsigned (0 to 255).
            // Otherwise it is reinterpreted as signed, so 0xF6 becomes -10.
            if (TheHeceta.PeciSupportedAndEnabled == false || is_cpu == false )
            {
                return temperature;
            }

            sbyte temp = (sbyte)temperature;            
            return temp;
        }

        /// <summary>
        /// A reading of 1350 gives 60000000 / (1350 × 11.111) / 2 ≈ 2000.02, truncated to 2000 RPM;
        /// larger counts mean slower fans.
        /// </summary>
        public static ushort ConvertFanTachDataToRPM(ushort data)
        {
            double rpm = 60000000 / (data * 11.111) / 2;
            return (ushort)rpm;
        }

        /// <summary>
        /// Converts a raw duty byte to a whole percentage: 128 gives 50.196, rounded to 50.
        /// </summary>
        public static float ConvertByteToFloat(byte dutyCycle)
        {
            return (float)Math.Round(((dutyCycle / 255.0) * 100), 0);
        }

        /// <summary>
        /// Converts a percentage to a raw byte by truncation: 50 gives 127.5, so 127, which
        /// ConvertByteToFloat turns back into 50.
        /// </summary>
        public static byte ConvertFloatToByte(float dutyCycle)
        {
            return (byte)((dutyCycle / 100) * 255);
        }

        /// <summary>
        /// Produces range, nominal and warning bounds for one monitor. The processor, VoltageLgy
        /// and memory monitors take their nominal voltage from the BIOS default setting, with a
        /// 1.25 V fallback for the last two. The uncore and generic paths take it from
        /// _GetFloatTargetVoltage and snap their warning limits to byte steps. Range ends are
        /// rounded to one decimal with round-half-to-even.
        /// </summary>
        private void _GetVoltageRanges(ItemId id, byte i, out float rmin, out float rmax, out float nmin, out float nmax, out float wlow, out float whigh)
        {
            byte rmax8;
            byte rmin8;

            // for Harley 2.0
            if (id == ItemId.VoltageProcessor)
            {
                BiosSettingDevice dev;
                // _GetVoltageMonitorUsage returns VoltageProcessor only when this same lookup
                // found a device, and this branch depends on that.
                TheBiosTables.GetBiosSettingDevice((byte)PerfTuneServerUtilities.DEVICE_ID.HarleyCPU, out dev);
                float value; // GetSettingEntry() returns the voltage as a float
                byte byteValue; // GetSettingEntry() also returns a byte representation of the voltage
                dev.GetSettingEntry(dev.DefaultSetting, out value, out byteValue);
                float processorVoltage = value;

                Exception e = new Exception("Target CPU Voltage = " + processorVoltage.ToString());
                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information,
                    e.Message,
                    null,
                    null,
                    ExceptionHandling.DefaultFileName);

                // Example with a 1.2 V default and warning and critical margins of 0.05 each: wlow
                // 1.08, nmin 1.14, nmax 1.26, rmin rounds 0.84 to 0.8 and rmax rounds 1.92 to 1.9.
                // whigh uses the separate silicon high-side margin.
                wlow = processorVoltage - (processorVoltage * (m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin));                    
                nmin = processorVoltage - (processorVoltage * m_Config.DefaultVoltageWarningMargin);
                nmax = processorVoltage + (processorVoltage * m_Config.DefaultVoltageWarningMargin);
                whigh = processorVoltage + (processorVoltage * m_Config.DefaultSiliconHighSideMargin);

                // make sure to round the rmin and rmax to 1 decimal to avoid internal C# 
                // rounding errors
                rmin = (float)Math.Round(processorVoltage - 
                        (processorVoltage * (0.20f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)), 
                        1, MidpointRounding.ToEven);
                rmax = (float)Math.Round(processorVoltage + 
                        (processorVoltage * (0.50f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)), 
                        1, MidpointRounding.ToEven);
                return;
            } // endif
            else if (id == ItemId.VoltageLgy)
            {
                BiosSettingDevice dev;
                TheBiosTables.GetBiosSettingDevice((byte)PerfTuneServerUtilities.DEVICE_ID.LGYHarley, out dev);
                float gfxVoltage;
                if (dev != null)
                {
                    float value; // GetSettingEntry() returns the voltage as a float
                    byte byteValue; // GetSettingEntry() also returns a byte representation of the voltage
                    dev.GetSettingEntry(dev.DefaultSetting, out value, out byteValue);
                    gfxVoltage = value;
                }
                else
                {
                    // Fallback nominal voltage used when no BIOS setting device is found.
                    gfxVoltage = 1.25f;
                }

                wlow = gfxVoltage - (gfxVoltage * (m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin));
                nmin = gfxVoltage - (gfxVoltage * m_Config.DefaultVoltageWarningMargin);
                nmax = gfxVoltage + (gfxVoltage * m_Config.DefaultVoltageWarningMargin);
                whigh = gfxVoltage + (gfxVoltage * m_Config.DefaultSiliconHighSideMargin);

                // make sure to round the rmin and rmax to 1 decimal to avoid internal C#
                // rounding errors
                rmin = (float)Math.Round(gfxVoltage -
                        (gfxVoltage * (0.20f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)),
                        1, MidpointRounding.ToEven);
                rmax = (float)Math.Round(gfxVoltage +
                        (gfxVoltage * (0.50f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)),
                        1, MidpointRounding.ToEven);
                return;
            } // endif
            else if (id == ItemId.VoltageMemory)
            {
                BiosSettingDevice dev;
                TheBiosTables.GetBiosSettingDevice((byte)PerfTuneServerUtilities.DEVICE_ID.HarleyDDR, out dev);
                float memoryVoltage;
                if (dev != null)
                {
                    float value; // GetSettingEntry() returns the voltage as a float
                    byte byteValue; // GetSettingEntry() also returns a byte representation of the voltage
                    dev.GetSettingEntry(dev.DefaultSetting, out value, out byteValue);
                    memoryVoltage = value;
                }
                else
                {
                    memoryVoltage = 1.25f;
                }

                wlow = memoryVoltage - (memoryVoltage * (m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin));
                nmin = memoryVoltage - (memoryVoltage * m_Config.DefaultVoltageWarningMargin);
                nmax = memoryVoltage + (memoryVoltage * m_Config.DefaultVoltageWarningMargin);
                whigh = memoryVoltage + (memoryVoltage * m_Config.DefaultSiliconHighSideMargin);

                // make sure to round the rmin and rmax to 1 decimal to avoid internal C#
                // rounding errors
                rmin = (float)Math.Round(memoryVoltage -
                        (memoryVoltage * (0.20f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)),
                        1, MidpointRounding.ToEven);
                rmax = (float)Math.Round(memoryVoltage +
                        (memoryVoltage * (0.50f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)),
                        1, MidpointRounding.ToEven);
                return;
            }
            else if (id == ItemId.VoltageFixed)
            {
                // Uses the uncore-specific margins and a 15% extra span for the range ends,
                // instead of the 20% below and 50% above used by the BIOS-based paths.
                float uncoreVoltage = _GetFloatTargetVoltage(id);

                // Example with margins of 0.05 and 0.05: 1.1025 V and 1.3475 V become bytes 124
                // and 152, and the 1.225 V target becomes 138, so both checks pass. wlow is about
                // 1.094 V and whigh about 1.341 V; rmin rounds 0.919 to 0.9 and rmax rounds 1.531
                // to 1.5.
                rmin8 = ConvertFloatToVoltageByte(id, uncoreVoltage - (uncoreVoltage * (m_Config.DefaultUncoreVoltageWarningMargin + m_Config.DefaultUncoreVoltageCriticalMargin)));
                rmax8 = ConvertFloatToVoltageByte(id, uncoreVoltage + (uncoreVoltage * (m_Config.DefaultUncoreVoltageWarningMargin + m_Config.DefaultUncoreVoltageCriticalMargin)));

                if (ConvertFloatToVoltageByte(id, uncoreVoltage) < rmin8)
                {
                    throw new Exception("target voltage lower than lower limit");
                }

                if (ConvertFloatToVoltageByte(id, uncoreVoltage) > rmax8)
                {
                    throw new Exception("target voltage higher than upper limit");
                }

                wlow = ConvertVoltageByteToFloat(id, rmin8);
                whigh = ConvertVoltageByteToFloat(id, rmax8);

                nmin = uncoreVoltage - (uncoreVoltage * m_Config.DefaultUncoreVoltageWarningMargin);
                nmax = uncoreVoltage + (uncoreVoltage * m_Config.DefaultUncoreVoltageWarningMargin);

                // make sure to round the rmin and rmax to 1 decimal to avoid internal C#
                // rounding errors
                rmin = (float)Math.Round(uncoreVoltage -
                        (uncoreVoltage * (0.15f + m_Config.DefaultUncoreVoltageWarningMargin + m_Config.DefaultUncoreVoltageCriticalMargin)),
                        1, MidpointRounding.ToEven);
                rmax = (float)Math.Round(uncoreVoltage +
                        (uncoreVoltage * (0.15f + m_Config.DefaultUncoreVoltageWarningMargin + m_Config.DefaultUncoreVoltageCriticalMargin)),
                        1, MidpointRounding.ToEven);
                return;
            }

            // for all other known bare platform voltages we assume %20 of the appropriate nominal voltage

            float targetVoltage = _GetFloatTargetVoltage(id);
            
            // Example for Voltage12 with margins of 0.05 and 0.05: 10.8 V and 13.2 V become bytes
            // 172 and 210 around a target byte of 191. wlow is about 10.79 V, whigh about 13.18 V,
            // nmin 11.4, nmax 12.6, rmin 8.4 and rmax 15.6.
            rmin8 = ConvertFloatToVoltageByte(id, targetVoltage - (targetVoltage * (m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)));
            rmax8 = ConvertFloatToVoltageByte(id, targetVoltage + (targetVoltage * (m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)));

            if (ConvertFloatToVoltageByte(id, targetVoltage) < rmin8)
            {
                throw new Exception("target voltage lower than lower limit");
            }

            if (ConvertFloatToVoltageByte(id, targetVoltage) > rmax8)
            {
                throw new Exception("target voltage higher than upper limit");
            }

            wlow = ConvertVoltageByteToFloat(id, rmin8);
            whigh = ConvertVoltageByteToFloat(id, rmax8);

            nmin = targetVoltage - (targetVoltage * m_Config.DefaultVoltageWarningMargin);
            nmax = targetVoltage + (targetVoltage * m_Config.DefaultVoltageWarningMargin);

            // make sure to round the rmin and rmax to 1 decimal to avoid internal C#
            // rounding errors
            rmin = (float)Math.Round(targetVoltage -
                    (targetVoltage * (0.20f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)),
                    1, MidpointRounding.ToEven);
            rmax = (float)Math.Round(targetVoltage +
                    (targetVoltage * (0.20f + m_Config.DefaultVoltageWarningMargin + m_Config.DefaultVoltageCriticalMargin)),
                    1, MidpointRounding.ToEven);
            return;
        }

        /// <summary>
        /// Walks voltage slots 0 to 5, skips those _GetVoltageMonitorUsage leaves unpublished, and
        /// adds one range per remaining monitor. An exception from the range calculation ends the
        /// whole setup through _RefreshInfo.
        /// </summary>
        private void _SetVoltageInfo()
        {
            for (byte i = 0; i < (byte)Constants.MaxVoltageMonitors; i++)
            {
                ItemId? id = _GetVoltageMonitorUsage(i);
                if(id != null)
                { 
                        
                    float rmin;
                    float rmax;
                    float nmin;
                    float nmax;
                    float wlow;
                    float whigh;

                    _GetVoltageRanges(id.Value, i, out rmin, out rmax, out nmin, out nmax, out wlow, out whigh);

                    _AddRange(id.Value,
                              new MonitorRange<float>(rmin, rmax, nmin, nmax, wlow, whigh),
                              ItemId.FIRST_VOLTAGE_USAGE, ItemId.LAST_VOLTAGE_USAGE);
                }
            }
        }

        #endregion Private Methods of HecetaInfo
    }
}
