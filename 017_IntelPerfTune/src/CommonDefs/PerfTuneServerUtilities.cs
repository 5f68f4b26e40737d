using System;
using System.Collections.Generic;
using Intel.GenericParameters.Input;
namespace Intel.PerfTune.CommonDefs
{
public enum ItemId : int
{
/// <summary>
/// Zero sits outside every range below, so it can never be confused with a real setting or sensor.
/// </summary>
RESERVED_ITEM_DEPENDENCY_UNKNOWN = 0,
/// <summary>
/// The START and END markers share values with real members, and both bounds are inclusive. A range
/// test must use &gt;= START and &lt;= END. Adding a member inside a block means moving its END
/// marker and renumbering every later block.
/// </summary>
RESERVED_ITEM_START = 1,
RESERVED_ITEM_TUNE_START = 1,
PROCESSOR_MULTIPLIER = 1,
HOST_CLOCK_FREQUENCY = 2,
REFERENCE_FREQUENCY = 3,
PCIE_FREQUENCY = 4,
PCI_FREQUENCY = 5,
MEMORY_FREQUENCY = 6,
TURBO_MODE_ENABLE = 7,
TURBO_MODE_CURRENT_MAX = 8,
TURBO_MODE_POWER_MAX = 9,
TURBO_MODE_CURRENT_LIMITER = 10,
TURBO_MODE_ONE_CORE_MAX_RATIO = 11,
TURBO_MODE_TWO_CORE_MAX_RATIO = 12,
TURBO_MODE_THREE_CORE_MAX_RATIO = 13,
TURBO_MODE_FOUR_CORE_MAX_RATIO = 14,
MAX_NON_TURBO_RATIO = 15,
PLL_SWITCH = 16,
EIST_ENABLE = 17,
MEMORY_MULTIPLIER = 18,
QPI_MULTIPLIER = 19,
UNCORE_MULTIPLIER = 20,
TCL = 21,
TRCD = 22,
TRP = 23,
TRAS = 24,
MEM_COMMANDS_PER_CLOCK = 25,
TWR = 26,
STATIC_TRD = 27,
TRFC = 28,
TRRD = 29,
TWTR = 30,
TRTP = 31,
TFAW = 32,
TRC = 33,
/// <summary>
/// Voltage settings run from 34 to 42 inclusive, all inside the tune block that ends at 43.
/// </summary>
RESERVED_ITEM_VOLTAGE_START = 34,
CPU_VOLTAGE = 34,
FSB_VOLTAGE = 35,
MEMORY_VOLTAGE = 36,
MCH_VOLTAGE = 37,
ICH_VOLTAGE = 38,
IOH_VOLTAGE = 39,
UNCORE_VOLTAGE = 40,
QPI_VOLTAGE = 41,
PCH_VOLTAGE = 42,
RESERVED_ITEM_VOLTAGE_END = 42,
THERMAL_MODE = 43,
RESERVED_ITEM_TUNE_END = 43,
/// <summary>
/// There are four blocks of eight fan controllers each, one block per attribute. A controller's ID
/// is its block START plus its index. For example, controller 03's minimum duty cycle is 52 + 3 =
/// 55.
/// </summary>
RESERVED_ITEM_FANCONTROLLER_START = 44,
RESERVED_ITEM_FANCONTROLLER_MANUAL_START = 44,
FANCONTROLLER_00_DC_MANUAL = 44,
FANCONTROLLER_01_DC_MANUAL = 45,
FANCONTROLLER_02_DC_MANUAL = 46,
FANCONTROLLER_03_DC_MANUAL = 47,
FANCONTROLLER_04_DC_MANUAL = 48,
FANCONTROLLER_05_DC_MANUAL = 49,
FANCONTROLLER_06_DC_MANUAL = 50,
FANCONTROLLER_07_DC_MANUAL = 51,
RESERVED_ITEM_FANCONTROLLER_MANUAL_END = 51,
RESERVED_ITEM_FANCONTROLLER_DC_MIN_START = 52,
FANCONTROLLER_00_DC_MIN = 52,
FANCONTROLLER_01_DC_MIN = 53,
FANCONTROLLER_02_DC_MIN = 54,
FANCONTROLLER_03_DC_MIN = 55,
FANCONTROLLER_04_DC_MIN = 56,
FANCONTROLLER_05_DC_MIN = 57,
FANCONTROLLER_06_DC_MIN = 58,
FANCONTROLLER_07_DC_MIN = 59,
RESERVED_ITEM_FANCONTROLLER_DC_MIN_END = 59,
RESERVED_ITEM_FANCONTROLLER_DC_MAX_START = 60,
FANCONTROLLER_00_DC_MAX = 60,
FANCONTROLLER_01_DC_MAX = 61,
FANCONTROLLER_02_DC_MAX = 62,
FANCONTROLLER_03_DC_MAX = 63,
FANCONTROLLER_04_DC_MAX = 64,
FANCONTROLLER_05_DC_MAX = 65,
FANCONTROLLER_06_DC_MAX = 66,
FANCONTROLLER_07_DC_MAX = 67,
RESERVED_ITEM_FANCONTROLLER_DC_MAX_END = 67,
RESERVED_ITEM_FANCONTROLLER_OFFMODE_START = 68,
FANCONTROLLER_00_OFFMODE = 68,
FANCONTROLLER_01_OFFMODE = 69,
FANCONTROLLER_02_OFFMODE = 70,
FANCONTROLLER_03_OFFMODE = 71,
FANCONTROLLER_04_OFFMODE = 72,
FANCONTROLLER_05_OFFMODE = 73,
FANCONTROLLER_06_OFFMODE = 74,
FANCONTROLLER_07_OFFMODE = 75,
RESERVED_ITEM_FANCONTROLLER_OFFMODE_END = 75,
RESERVED_ITEM_FANCONTROLLER_ON_DC_START = 76,
FANCONTROLLER_00_ON_DC = 76,
FANCONTROLLER_01_ON_DC = 77,
FANCONTROLLER_02_ON_DC = 78,
FANCONTROLLER_03_ON_DC = 79,
FANCONTROLLER_04_ON_DC = 80,
FANCONTROLLER_05_ON_DC = 81,
FANCONTROLLER_06_ON_DC = 82,
FANCONTROLLER_07_ON_DC = 83,
RESERVED_ITEM_FANCONTROLLER_ON_DC_END = 83,
RESERVED_ITEM_FANCONTROLLER_END = 83,
/// <summary>
/// The temperature blocks list the same seventeen sources in the same order. An ID can therefore
/// move from one block to another by the difference between the block starts. For example,
/// TEMP_GPU_ALLON 100 - 84 + 101 gives TEMP_GPU_QST_TARGET 117.
/// </summary>
RESERVED_ITEM_TEMP_START = 84,
RESERVED_ITEM_TEMP_ALLON_START = 84,
TEMP_UNKNOWN_OTHER_ALLON = 84,
TEMP_CPU_CORE_ALLON = 85,
TEMP_CPU_DIE_ALLON = 86,
TEMP_ICH_ALLON = 87,
TEMP_MCH_ALLON = 88,
TEMP_VR_ALLON = 89,
TEMP_MEM_ALLON = 90,
TEMP_MOBO_AMBIENT_ALLON = 91,
TEMP_SYS_AMBIENT_ALLON = 92,
TEMP_CPU_INLET_ALLON = 93,
TEMP_SYS_INLET_ALLON = 94,
TEMP_SYS_OUTLET_ALLON = 95,
TEMP_PSU_ALLON = 96,
TEMP_PSU_INLET_ALLON = 97,
TEMP_PSU_OUTLET_ALLON = 98,
TEMP_HDD_ALLON = 99,
TEMP_GPU_ALLON = 100,
RESERVED_ITEM_TEMP_ALLON_END = 100,
RESERVED_ITEM_TEMP_QST_START = 101,
RESERVED_ITEM_TEMP_QST_TARGET_START = 101,
TEMP_UNKNOWN_OTHER_QST_TARGET = 101,
TEMP_CPU_CORE_QST_TARGET = 102,
TEMP_CPU_DIE_QST_TARGET = 103,
TEMP_ICH_QST_TARGET = 104,
TEMP_MCH_QST_TARGET = 105,
TEMP_VR_QST_TARGET = 106,
TEMP_MEM_QST_TARGET = 107,
TEMP_MOBO_AMBIENT_QST_TARGET = 108,
TEMP_SYS_AMBIENT_QST_TARGET = 109,
TEMP_CPU_INLET_QST_TARGET = 110,
TEMP_SYS_INLET_QST_TARGET = 111,
TEMP_SYS_OUTLET_QST_TARGET = 112,
TEMP_PSU_QST_TARGET = 113,
TEMP_PSU_INLET_QST_TARGET = 114,
TEMP_PSU_OUTLET_QST_TARGET = 115,
TEMP_HDD_QST_TARGET = 116,
TEMP_GPU_QST_TARGET = 117,
RESERVED_ITEM_TEMP_QST_TARGET_END = 117,
RESERVED_ITEM_TEMP_QST_END = 117,
/// <summary>
/// This marker equals RESERVED_ITEM_TEMP_QST_END and TEMP_GPU_QST_TARGET, while the first HCTA
/// member is 118. A range test from this START includes 117.
/// </summary>
RESERVED_ITEM_TEMP_HCTA_START = 117,
RESERVED_ITEM_TEMP_HCTA_MIN_START = 118,
TEMP_UNKNOWN_OTHER_HCTA_MIN = 118,
TEMP_CPU_CORE_HCTA_MIN = 119,
TEMP_CPU_DIE_HCTA_MIN = 120,
TEMP_ICH_HCTA_MIN = 121,
TEMP_MCH_HCTA_MIN = 122,
TEMP_VR_HCTA_MIN = 123,
TEMP_MEM_HCTA_MIN = 124,
TEMP_MOBO_AMBIENT_HCTA_MIN = 125,
TEMP_SYS_AMBIENT_HCTA_MIN = 126,
TEMP_CPU_INLET_HCTA_MIN = 127,
TEMP_SYS_INLET_HCTA_MIN = 128,
TEMP_SYS_OUTLET_HCTA_MIN = 129,
TEMP_PSU_HCTA_MIN = 130,
TEMP_PSU_INLET_HCTA_MIN = 131,
TEMP_PSU_OUTLET_HCTA_MIN = 132,
TEMP_HDD_HCTA_MIN = 133,
TEMP_GPU_HCTA_MIN = 134,
RESERVED_ITEM_TEMP_HCTA_MIN_END = 134,
RESERVED_ITEM_TEMP_HCTA_RANGE_START = 135,
TEMP_UNKNOWN_OTHER_HCTA_RANGE = 135,
TEMP_CPU_CORE_HCTA_RANGE = 136,
TEMP_CPU_DIE_HCTA_RANGE = 137,
TEMP_ICH_HCTA_RANGE = 138,
TEMP_MCH_HCTA_RANGE = 139,
TEMP_VR_HCTA_RANGE = 140,
TEMP_MEM_HCTA_RANGE = 141,
TEMP_MOBO_AMBIENT_HCTA_RANGE = 142,
TEMP_SYS_AMBIENT_HCTA_RANGE = 143,
TEMP_CPU_INLET_HCTA_RANGE = 144,
TEMP_SYS_INLET_HCTA_RANGE = 145,
TEMP_SYS_OUTLET_HCTA_RANGE = 146,
TEMP_PSU_HCTA_RANGE = 147,
TEMP_PSU_INLET_HCTA_RANGE = 148,
TEMP_PSU_OUTLET_HCTA_RANGE = 149,
TEMP_HDD_HCTA_RANGE = 150,
TEMP_GPU_HCTA_RANGE = 151,
RESERVED_ITEM_TEMP_HCTA_RANGE_END = 151,
RESERVED_ITEM_TEMP_HCTA_END = 151,
RESERVED_ITEM_TEMP_END = 151,
/// <summary>
/// Every ID up to and including this value lies before the derived and monitor blocks.
/// </summary>
RESERVED_ITEM_END = 151,
RESERVED_DERIVED_START = 152,
CPU_SPEED_MONITOR = 152,
SYSTEM_BUS_SPEED_MONITOR = 153,
NON_TURBO_SPEED_MONITOR = 154,
MAX_TURBO_SPEED_MONITOR = 155,
MEMORY_FREQUENCY_MONITOR = 156,
QPI_FREQUENCY_MONITOR = 157,
PCI_FREQUENCY_MONITOR = 158,
UNCORE_SPEED_MONITOR = 159,
RESERVED_DERIVED_END = 159,
/// <summary>
/// The monitor blocks do not share one layout. Fans have fourteen members and temperatures
/// thirty-five, so no offset maps one block onto another.
/// </summary>
RESERVED_MONITOR_START = 160,
RESERVED_MONITOR_FAN_SPEED_START = 160,
UNKNOWN_OTHER_FAN_SPEED_MONITOR = 160,
CPU_FAN_SPEED_MONITOR = 161,
CPU_AND_SYSTEM_FAN_SPEED_MONITOR = 162,
MCH_FAN_SPEED_MONITOR = 163,
VR_FAN_SPEED_MONITOR = 164,
CHASSIS_COOLING_FAN_SPEED_MONITOR = 165,
CHASSIS_INLET_FAN_SPEED_MONITOR = 166,
CHASSIS_OUTLET_FAN_SPEED_MONITOR = 167,
PSU_FAN_SPEED_MONITOR = 168,
PSU_INLET_FAN_SPEED_MONITOR = 169,
PSU_OUTLET_FAN_SPEED_MONITOR = 170,
HARD_DRIVE_SPEED_MONITOR = 171,
GPU_FAN_SPEED_MONITOR = 172,
AUX_FAN_SPEED_MONITOR = 173,
RESERVED_MONITOR_FAN_SPEED_END = 173,
RESERVED_MONITOR_TEMPERATURE_START = 174,
UNKNOWN_OTHER_TEMPERATURE_MONITOR = 174,
CPU_CORE_TEMPERATURE_MONITOR = 175,
CPU_DIE_TEMPERATURE_MONITOR = 176,
ICH_TEMPERATURE_MONITOR = 177,
MCH_TEMPERATURE_MONITOR = 178,
VR_TEMPERATURE_MONITOR = 179,
MEM_TEMPERATURE_MONITOR = 180,
MOBO_AMBIENT_TEMPERATURE_MONITOR = 181,
SYS_AMBIENT_TEMPERATURE_MONITOR = 182,
CPU_INLET_TEMPERATURE_MONITOR = 183,
SYS_INLET_TEMPERATURE_MONITOR = 184,
SYS_OUTLET_TEMPERATURE_MONITOR = 185,
PSU_TEMPERATURE_MONITOR = 186,
PSU_INLET_TEMPERATURE_MONITOR = 187,
PSU_OUTLET_TEMPERATURE_MONITOR = 188,
HDD_TEMPERATURE_MONITOR = 189,
GPU_TEMPERATURE_MONITOR = 190,
SKIN_TEMPERATURE_MONITOR = 191,
OPTICAL_DISKDRIVE_TEMPERATURE_MONITOR = 192,
PCMCIA_SLOT_TEMPERATURE_MONITOR = 193,
PCH_TEMPERATURE_MONITOR = 194,
BATTERY_TEMPERATURE_MONITOR = 195,
CPU_CORE2_TEMPERATURE_MONITOR = 196,
CPU_CORE3_TEMPERATURE_MONITOR = 197,
CPU_CORE4_TEMPERATURE_MONITOR = 198,
MEM2_TEMPERATURE_MONITOR = 199,
MEM3_TEMPERATURE_MONITOR = 200,
MEM4_TEMPERATURE_MONITOR = 201,
MEM5_TEMPERATURE_MONITOR = 202,
MEM6_TEMPERATURE_MONITOR = 203,
MEM7_TEMPERATURE_MONITOR = 204,
MEM8_TEMPERATURE_MONITOR = 205,
SYS_AMBIENT2_TEMPERATURE_MONITOR = 206,
SYS_AMBIENT3_TEMPERATURE_MONITOR = 207,
SYS_AMBIENT4_TEMPERATURE_MONITOR = 208,
RESERVED_MONITOR_TEMPERATURE_END = 208,
RESERVED_MONITOR_VOLT_START = 209,
UNKNOWN_OTHER_VOLT_RAIL_MONITOR = 209,
POS_12_VOLT_RAIL_MONITOR = 210,
NEG_12_VOLT_RAIL_MONITOR = 211,
POS_5_VOLT_RAIL_MONITOR = 212,
POS_5_VOLT_BACKUP_RAIL_MONITOR = 213,
NEG_5_VOLT_RAIL_MONITOR = 214,
POS_3_3_VOLT_RAIL_MONITOR = 215,
POS_2_5_VOLT_RAIL_MONITOR = 216,
POS_1_5_VOLT_RAIL_MONITOR = 217,
PROC1_VOLTAGE_MONITOR = 218,
PROC2_VOLTAGE_MONITOR = 219,
PROC3_VOLTAGE_MONITOR = 220,
PROC4_VOLTAGE_MONITOR = 221,
PSU_INPUT_VOLTAGE_MONITOR = 222,
MCH_VOLTAGE_MONITOR = 223,
STANDBY3_3_VOLTAGE_MONITOR = 224,
MEMORY_VOLTAGE_MONITOR = 225,
UNCORE_VOLTAGE_MONITOR = 226,
IOH_VOLTAGE_MONITOR = 227,
PCH_VOLTAGE_MONITOR = 228,
RESERVED_MONITOR_VOLT_END = 228,
RESERVED_MONITOR_END = 228,
}
/// <summary>
/// Member values follow the order in which these types appear in ItemId: settings, then derived
/// values, then monitors.
/// </summary>
public enum ItemType : int
{
SETTING_ITEM_TYPE = 0,
DERIVED_SETTING_TYPE = 1,
MONITORING_ITEM_TYPE = 2,
}
/// <summary>
/// The values count up from High = 1, so a smaller number means a higher priority.
/// </summary>
public enum MessagePriority : int
{
High = 1,
Normal,
Low,
}
public static class ServerPathUtility
{
/// <summary>
/// This is a bare file name with no directory part, so the caller must supply the folder.
/// </summary>
public const string LastKnownGoodSettingsFileName = "LastKnownGoodSettings.xml";

}
/// <summary>
/// The explicit values are 0 to 3, with None last rather than at zero. A default-initialized
/// SettingModes is therefore Discrete.
/// </summary>
public enum SettingModes : int
{
Discrete = 0,
Continuous = 1,
Monitor = 2,
None = 3,
}
}
namespace Intel.PerfTune.ServerUtilities
{
/// <summary>
/// Values start at 1, so a default-initialized ProcessingState (0) matches no named member.
/// </summary>
public enum ProcessingState : int
{
Started = 1,
Stopped,
Paused
}
}
namespace Intel.PerfTune.ServerUtilities.ProcessorDetails
{
/// <summary>
/// These codes start at 1 and follow declaration order. Inserting a member shifts every later
/// value.
/// </summary>
public enum MsrAddressCodeEnum : int
{
TurboModeAvailable = 1,
TurboModeEnable,
TurboMode1CoreRatioLimit,
TurboMode2CoreRatioLimit,
TurboMode3CoreRatioLimit,
TurboMode4CoreRatioLimit,
TurboModePowerCurrentMaxSetting,
TurboModePowerMaxValue,
TurboModeCurrentMaxValue,
RatioLimitProgrammable,
PerfGlobalControl,
FixedCtrControl,
FixedCtr1,
FixedCtr2,
MaxNonTurboRatio,
IA32ThermStatus,

}
/// <summary>
/// The values are implicit and start at 1. Reordering members changes the stored numbers.
/// </summary>
public enum ProcessorDataType : int
{
PROCESSOR_MULTIPLIER = 1,
PROCESSOR_TURBO_MODE_AVAILABLE,
PROCESSOR_TURBO_MODE_ENABLE,
PROCESSOR_TURBO_MODE_CURRENT_POWER_MAX_ENABLE,
PROCESSOR_TURBO_MODE_CURRENT_MAX,
PROCESSOR_TURBO_MODE_POWER_MAX,
PROCESSOR_TURBO_MODE_CURRENT_LIMITER,
PROCESSOR_TURBO_MODE_ONE_CORE_MAX_RATIO,
PROCESSOR_TURBO_MODE_TWO_CORE_MAX_RATIO,
PROCESSOR_TURBO_MODE_THREE_CORE_MAX_RATIO,
PROCESSOR_TURBO_MODE_FOUR_CORE_MAX_RATIO,
PROCESSOR_RATIO_LIMIT_PROGRAMMABLE,
PROCESSOR_MAX_NON_TURBO_RATIO,
PROCESSOR_DIGITAL_THERMAL_SENSOR_AVAILABLE_BIT,
PROCESSOR_THERMAL_STATUS_LOG_BIT,
PROCESSOR_EXTERNAL_PROCHOT_LOG_BIT,
PROCESSOR_THERMAL_STATUS_BIT,
PROCESSOR_EXTERNAL_STATUS_BIT,
}
/// <summary>
/// Two members share the value 6. Converting that value back to a name returns only one of them, so
/// compare values rather than names.
/// </summary>
public enum ProcessorInfoType : uint
{
PROCESSOR_FAMILY_MODEL = 0x00000001,
PROCESSOR_TURBO_AVAILABLE = 0x00000006,
PROCESSOR_DIGITAL_THERMAL_SENSOR_AVAILABLE = 0x00000006,
/// <summary>
/// The three brand string members use consecutive values. Code that reads them in order depends on
/// that spacing.
/// </summary>
PROCESSOR_EXTENDED_FUNCTION_COUNT = 0x80000000,
PROCESSOR_BRAND_STRING_ONE = 0x80000002,
PROCESSOR_BRAND_STRING_TWO = 0x80000003,
PROCESSOR_BRAND_STRING_THREE = 0x80000004,
}

}
namespace Intel.PerfTune.ServerUtilities.XMP
{
/// <summary>
/// Clone(bool) lets a caller choose whether the copy is bindable. ICloneable's parameterless Clone
/// is separate from it.
/// </summary>
interface IBindableXmpProfile : Public.IXmpProfile, ICloneable, IEquatable<Public.IXmpProfile>
{
bool IsBindableProfile { get; }
bool IsUnsupportedProfile { get; set; }
bool ContainsBindings { get; }

/// <summary>
/// The bool chooses whether the returned copy supports bindings.
/// </summary>
object Clone(bool bindable);
/// <summary>
/// Each binding links a profile setting to a parameter input together with the value to apply. T
/// must be IComparable, so values of that type can be compared.
/// </summary>
void AddBinding<T>(Public.XmpProfileSettings setting, IParameterInput<T> parameter, T value)
where T : IComparable;
/// <summary>
/// Profile values and platform values are set by separate methods. GetProfileValue reads only the
/// profile side.
/// </summary>
void SetProfileValue<T>(Public.XmpProfileSettings setting, T value)
where T : IComparable;
void SetPlatformValue<T>(Public.XmpProfileSettings setting, T value)
where T : IComparable;
T GetProfileValue<T>(Public.XmpProfileSettings setting)
where T : IComparable;
/// <summary>
/// Check this before GetProfileValue. The contract does not say what happens when the setting is
/// missing.
/// </summary>
bool ContainsProfileValue(Public.XmpProfileSettings setting);
bool IsActive();
void ProposeProfile();
}
interface IXmpHandle
{
/// <summary>
/// Profiles come back keyed by selection, so each selection maps to at most one profile per read.
/// </summary>
Dictionary<Public.XmpSelection, Public.IXmpProfile> ReadXmpProfiles(SmbusAccessLib.SmbusControlClass smb,
byte revision, byte memoryStick);
/// <summary>
/// The chosen selection is worked out from the current manual tune state and the profiles that were
/// read.
/// </summary>
Public.XmpSelection ActiveProfileDetermination(Public.IManualTuneInput manualTune,
Dictionary<Public.XmpSelection, Public.IXmpProfile> profiles);
/// <summary>
/// The bool result reports whether the profile was proposed against the given manual tune.
/// </summary>
bool ProposeXmpProfile(Public.IManualTuneInput manualTune, Public.IXmpProfile profile);
}
public interface IXmpSupport
{
void ReadXmpData();
/// <summary>
/// This is called with the reader of the parameter whose proposed value changed.
/// </summary>
void OnProposedValueChange(GenericParameters.ReadOnly.IParameterReader parameter);
void JoinReadXmpData(FullControl.IManualTune mt);
}
}
