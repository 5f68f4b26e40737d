/*
 * Maps each ItemId (the identifiers for tunable settings, derived settings and monitors) to four
 * kinds of metadata: a display string built from the Resources class, the CLR type of the item's
 * value, its category, and its MeterTypes value. The methods keep no state, and only the
 * one-argument string overload calls another member (it forwards to the two-argument overload).
 * Most decisions come from comparing an id against bands of the enum, each opened by a RESERVED_
 * marker. That makes the numeric order of ItemId members the assumption the whole file shares:
 * moving or inserting a member changes which branch, label number or meter it lands on. Unknown
 * ids are treated differently per method: the string lookup falls back to the enum name, while the
 * type, category and meter lookups throw.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;
using Intel.Utilities;
using Intel.PerfTune.Public;

namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// A static class with no fields, so its methods need no setup and can be called in any order;
    /// every result depends only on the ItemId passed in.
    /// </summary>
    public static class ItemIdUtil
    {
        /// <summary>
        /// Extension form, so callers can write id.GetLocalizedItemIdString(). It always passes
        /// log_errors as false, so an id with no case returns its enum name silently and writes no
        /// log entry.
        /// </summary>
        public static string GetLocalizedItemIdString(this ItemId item_id)
        {
            return GetLocalizedItemIdString(item_id, false);
        }

        /// <summary>
        /// A single switch picks a resource template for the id and appends it to a fresh builder.
        /// It either appends the template as is, or fills its one placeholder with a component
        /// label, a zero-padded fan index or a processor label, and then returns the text. Passing
        /// log_errors as true only adds an event-log entry on the default path; the returned string
        /// is the same either way.
        /// </summary>
        public static string GetLocalizedItemIdString(ItemId item_id, bool log_errors)
        {
            // Each case appends exactly once and then breaks, so locStr ends up holding one
            // formatted template and nothing else. Because the builder is created per call,
            // nothing carries over between lookups.
            StringBuilder locStr = new StringBuilder();
            // Used only by the processor voltage monitor cases, which format in two stages: first
            // the processor number into a processor label, then that label into the monitor
            // template. In every other case it stays empty and is discarded.
            StringBuilder tempStr = new StringBuilder();
            // The cases come in three shapes. In the first, a resource is appended with no
            // arguments. In the second, a shared template named with "xx" has its placeholder
            // filled by a Component_ or ItemId_ label. In the third, a fan-controller block
            // computes an index from the member's distance to its block marker. Each RESERVED_
            // start marker has its own case, so a marker value gets a real label instead of
            // reaching default.
            switch (item_id)
            {
                // Common
                case ItemId.RESERVED_ITEM_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_PROCESSOR_MULTIPLIER); break;
                // Even with no arguments, AppendFormat treats the resource as a composite format
                // string. Any literal brace in the resource text must therefore be doubled, or the
                // call throws FormatException. This holds for every no-argument case in the
                // switch.
                case ItemId.HOST_CLOCK_FREQUENCY: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_HOST_CLOCK_FREQUENCY); break;
                case ItemId.REFERENCE_FREQUENCY: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_REFERENCE_FREQUENCY); break;
                case ItemId.PCIE_FREQUENCY: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_PCIE_FREQUENCY); break;
                case ItemId.PCI_FREQUENCY: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_PCI_FREQUENCY); break;
                case ItemId.MEMORY_FREQUENCY: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_MEMORY_FREQUENCY); break;
                case ItemId.TCL: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TCL); break;
                case ItemId.TRCD: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TRCD); break;
                case ItemId.TRP: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TRP); break;
                case ItemId.TRAS: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TRAS); break;
                case ItemId.MEM_COMMANDS_PER_CLOCK: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_MEM_COMMANDS_PER_CLOCK); break;
                case ItemId.TWR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TWR); break;
                case ItemId.STATIC_TRD: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_STATIC_TRD); break;
                // The block's start marker and the next four members share one voltage template
                // and differ only in the Component_ label passed as {0}. If the template has no
                // {0}, AppendFormat ignores the extra argument and all five produce identical
                // text.
                case ItemId.RESERVED_ITEM_VOLTAGE_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU); break;
                case ItemId.FSB_VOLTAGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_FSB); break;
                case ItemId.MCH_VOLTAGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MCH); break;
                case ItemId.MEMORY_VOLTAGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM); break;
                case ItemId.ICH_VOLTAGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_ICH); break;
                // The turbo entries pass an ItemId_ resource, not a Component_ label, into the
                // shared turbo template. So the specific wording for each turbo item comes from a
                // second resource, and editing it means changing that inner resource, not the
                // template.
                case ItemId.TURBO_MODE_ENABLE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TURBO_MODE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TURBO_MODE_ENABLE); break;
                case ItemId.TURBO_MODE_CURRENT_MAX: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TURBO_MODE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TURBO_MODE_CURRENT_MAX); break;
                case ItemId.TURBO_MODE_CURRENT_LIMITER: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TURBO_MODE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TURBO_MODE_CURRENT_LIMITER); break;
                case ItemId.TURBO_MODE_POWER_MAX: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TURBO_MODE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TURBO_MODE_POWER_MAX); break;
                case ItemId.TURBO_MODE_ONE_CORE_MAX_RATIO: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TURBO_MODE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TURBO_MODE_ONE_CORE_MAX_RATIO); break;
                case ItemId.TURBO_MODE_TWO_CORE_MAX_RATIO: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TURBO_MODE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TURBO_MODE_TWO_CORE_MAX_RATIO); break;
                case ItemId.TURBO_MODE_THREE_CORE_MAX_RATIO: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TURBO_MODE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TURBO_MODE_THREE_CORE_MAX_RATIO); break;
                case ItemId.TURBO_MODE_FOUR_CORE_MAX_RATIO: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TURBO_MODE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TURBO_MODE_FOUR_CORE_MAX_RATIO); break;
                case ItemId.MEMORY_MULTIPLIER: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_MEMORY_MULTIPLIER); break;
                // These three voltage settings fill the voltage template with ItemId_ resources.
                // The FSB, MCH, memory and ICH entries above use Component_ labels instead, so the
                // inserted text for the two groups is kept in different resource families.
                case ItemId.UNCORE_VOLTAGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_UNCORE_VOLTAGE); break;
                case ItemId.QPI_VOLTAGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_QPI_VOLTAGE); break;
                case ItemId.IOH_VOLTAGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE, Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_IOH_VOLTAGE); break;
                case ItemId.PLL_SWITCH: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_PLL_SWITCH); break;
                case ItemId.QPI_MULTIPLIER: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_QPI_MULTIPLIER); break;
                case ItemId.UNCORE_MULTIPLIER: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_UNCORE_MULTIPLIER); break;
                case ItemId.TRFC: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TRFC); break;
                case ItemId.TRRD: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TRRD); break;
                case ItemId.TWTR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TWTR); break;
                case ItemId.TRTP: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TRTP); break;

                // Settings for Standard Fan Speed Control Method
                case ItemId.RESERVED_ITEM_FANCONTROLLER_START:
                // All eight labels fall through to one format call. The index is item_id minus
                // RESERVED_ITEM_FANCONTROLLER_START, formatted with "D2", which pads to at least
                // two digits. The marker itself has offset 0 and prints "00", and a member three
                // above the marker prints "03". An offset of 12 would print "12" unpadded. The
                // printed number follows enum distance, not the digits in the member name, so the
                // members must stay contiguous after the marker.
                case ItemId.FANCONTROLLER_01_DC_MANUAL:
                case ItemId.FANCONTROLLER_02_DC_MANUAL:
                case ItemId.FANCONTROLLER_03_DC_MANUAL:
                case ItemId.FANCONTROLLER_04_DC_MANUAL:
                case ItemId.FANCONTROLLER_05_DC_MANUAL:
                case ItemId.FANCONTROLLER_06_DC_MANUAL:
                case ItemId.FANCONTROLLER_07_DC_MANUAL:
                    locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_FANCONTROLLER_xx_DC_MANUAL, (item_id - ItemId.RESERVED_ITEM_FANCONTROLLER_START).ToString("D2"));
                    break;
                case ItemId.RESERVED_ITEM_FANCONTROLLER_DC_MIN_START:
                case ItemId.FANCONTROLLER_01_DC_MIN:
                case ItemId.FANCONTROLLER_02_DC_MIN:
                case ItemId.FANCONTROLLER_03_DC_MIN:
                case ItemId.FANCONTROLLER_04_DC_MIN:
                case ItemId.FANCONTROLLER_05_DC_MIN:
                case ItemId.FANCONTROLLER_06_DC_MIN:
                case ItemId.FANCONTROLLER_07_DC_MIN:
                    // This block uses the same scheme but subtracts its own marker,
                    // RESERVED_ITEM_FANCONTROLLER_DC_MIN_START. The index therefore restarts in
                    // each block: a DC_MIN member one above its marker prints "01", just as a
                    // DC_MANUAL member one above its marker does.
                    locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_FANCONTROLLER_xx_DC_MIN, (item_id - ItemId.RESERVED_ITEM_FANCONTROLLER_DC_MIN_START).ToString("D2"));
                    break;
                case ItemId.RESERVED_ITEM_FANCONTROLLER_DC_MAX_START:
                case ItemId.FANCONTROLLER_01_DC_MAX:
                case ItemId.FANCONTROLLER_02_DC_MAX:
                case ItemId.FANCONTROLLER_03_DC_MAX:
                case ItemId.FANCONTROLLER_04_DC_MAX:
                case ItemId.FANCONTROLLER_05_DC_MAX:
                case ItemId.FANCONTROLLER_06_DC_MAX:
                case ItemId.FANCONTROLLER_07_DC_MAX:
                    // This block also indexes by offset from its own marker, here the DC_MAX
                    // start, with the same "D2" padding. The marker case prints "00".
                    locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_FANCONTROLLER_xx_DC_MAX, (item_id - ItemId.RESERVED_ITEM_FANCONTROLLER_DC_MAX_START).ToString("D2"));
                    break;
                case ItemId.RESERVED_ITEM_FANCONTROLLER_OFFMODE_START:
                case ItemId.FANCONTROLLER_01_OFFMODE:
                case ItemId.FANCONTROLLER_02_OFFMODE:
                case ItemId.FANCONTROLLER_03_OFFMODE:
                case ItemId.FANCONTROLLER_04_OFFMODE:
                case ItemId.FANCONTROLLER_05_OFFMODE:
                case ItemId.FANCONTROLLER_06_OFFMODE:
                case ItemId.FANCONTROLLER_07_OFFMODE:
                    // The off-mode labels are numbered from
                    // RESERVED_ITEM_FANCONTROLLER_OFFMODE_START in the same way, so each fan's
                    // number lines up across all five fan-controller blocks as long as every block
                    // keeps its members in the same order after its marker.
                    locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_FANCONTROLLER_xx_OFFMODE, (item_id - ItemId.RESERVED_ITEM_FANCONTROLLER_OFFMODE_START).ToString("D2"));
                    break;
                case ItemId.RESERVED_ITEM_FANCONTROLLER_ON_DC_START:
                case ItemId.FANCONTROLLER_01_ON_DC:
                case ItemId.FANCONTROLLER_02_ON_DC:
                case ItemId.FANCONTROLLER_03_ON_DC:
                case ItemId.FANCONTROLLER_04_ON_DC:
                case ItemId.FANCONTROLLER_05_ON_DC:
                case ItemId.FANCONTROLLER_06_ON_DC:
                case ItemId.FANCONTROLLER_07_ON_DC:
                    // This is the last fan-controller block, indexed from the ON_DC marker. Adding
                    // an eighth fan would mean adding a case here and in the four blocks above,
                    // and widening the matching range checks in GetType.
                    locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_FANCONTROLLER_xx_ON_DC, (item_id - ItemId.RESERVED_ITEM_FANCONTROLLER_ON_DC_START).ToString("D2"));
                    break;

                // Settings for Standard Temperature Control Method
                case ItemId.RESERVED_ITEM_TEMP_QST_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_UNKNOWN_OTHER); break;
                // Each temperature-target line fills the same QST target template with a
                // Component_ label; the block's start marker above gets the UNKNOWN_OTHER label.
                // The same component list is repeated in the ALLON, HCTA_MIN and HCTA_RANGE blocks
                // below, so a new component needs a case in all four.
                case ItemId.TEMP_CPU_CORE_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_CORE); break;
                case ItemId.TEMP_CPU_DIE_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_DIE); break;
                case ItemId.TEMP_ICH_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_ICH); break;
                case ItemId.TEMP_MCH_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MCH); break;
                case ItemId.TEMP_VR_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_VR); break;
                case ItemId.TEMP_MEM_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM); break;
                case ItemId.TEMP_MOBO_AMBIENT_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MOBO_AMBIENT); break;
                case ItemId.TEMP_SYS_AMBIENT_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_AMBIENT); break;
                case ItemId.TEMP_CPU_INLET_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_INLET); break;
                case ItemId.TEMP_SYS_INLET_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_INLET); break;
                case ItemId.TEMP_SYS_OUTLET_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_OUTLET); break;
                case ItemId.TEMP_PSU_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU); break;
                case ItemId.TEMP_PSU_INLET_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_INLET); break;
                case ItemId.TEMP_PSU_OUTLET_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_OUTLET); break;
                case ItemId.TEMP_HDD_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_HDD); break;
                case ItemId.TEMP_GPU_QST_TARGET: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_QST_TARGET, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_GPU); break;
                // The ALLON block starts here. Its marker is labeled UNKNOWN_OTHER like the QST
                // marker, and the members follow the component order of the QST block line for
                // line.
                case ItemId.RESERVED_ITEM_TEMP_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_UNKNOWN_OTHER); break;
                case ItemId.TEMP_CPU_CORE_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_CORE); break;
                case ItemId.TEMP_CPU_DIE_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_DIE); break;
                case ItemId.TEMP_ICH_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_ICH); break;
                case ItemId.TEMP_MCH_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MCH); break;
                case ItemId.TEMP_VR_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_VR); break;
                case ItemId.TEMP_MEM_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM); break;
                case ItemId.TEMP_MOBO_AMBIENT_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MOBO_AMBIENT); break;
                case ItemId.TEMP_SYS_AMBIENT_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_AMBIENT); break;
                case ItemId.TEMP_CPU_INLET_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_INLET); break;
                case ItemId.TEMP_SYS_INLET_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_INLET); break;
                case ItemId.TEMP_SYS_OUTLET_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_OUTLET); break;
                case ItemId.TEMP_PSU_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU); break;
                case ItemId.TEMP_PSU_INLET_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_INLET); break;
                case ItemId.TEMP_PSU_OUTLET_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_OUTLET); break;
                case ItemId.TEMP_HDD_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_HDD); break;
                case ItemId.TEMP_GPU_ALLON: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_ALLON, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_GPU); break;
                // The HCTA minimum block has the same structure: the marker gets UNKNOWN_OTHER and
                // each member fills the HCTA_MIN template with its component label.
                case ItemId.RESERVED_ITEM_TEMP_HCTA_MIN_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_UNKNOWN_OTHER); break;
                case ItemId.TEMP_CPU_CORE_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_CORE); break;
                case ItemId.TEMP_CPU_DIE_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_DIE); break;
                case ItemId.TEMP_ICH_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_ICH); break;
                case ItemId.TEMP_MCH_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MCH); break;
                case ItemId.TEMP_VR_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_VR); break;
                case ItemId.TEMP_MEM_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM); break;
                case ItemId.TEMP_MOBO_AMBIENT_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MOBO_AMBIENT); break;
                case ItemId.TEMP_SYS_AMBIENT_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_AMBIENT); break;
                case ItemId.TEMP_CPU_INLET_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_INLET); break;
                case ItemId.TEMP_SYS_INLET_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_INLET); break;
                case ItemId.TEMP_SYS_OUTLET_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_OUTLET); break;
                case ItemId.TEMP_PSU_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU); break;
                case ItemId.TEMP_PSU_INLET_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_INLET); break;
                case ItemId.TEMP_PSU_OUTLET_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_OUTLET); break;
                case ItemId.TEMP_HDD_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_HDD); break;
                case ItemId.TEMP_GPU_HCTA_MIN: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_MIN, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_GPU); break;
                // The HCTA range block closes the temperature settings. TEMP_GPU_HCTA_RANGE, its
                // last member, is also the upper bound GetItemType uses for the settings band.
                case ItemId.RESERVED_ITEM_TEMP_HCTA_RANGE_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_UNKNOWN_OTHER); break;
                case ItemId.TEMP_CPU_CORE_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_CORE); break;
                case ItemId.TEMP_CPU_DIE_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_DIE); break;
                case ItemId.TEMP_ICH_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_ICH); break;
                case ItemId.TEMP_MCH_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MCH); break;
                case ItemId.TEMP_VR_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_VR); break;
                case ItemId.TEMP_MEM_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM); break;
                case ItemId.TEMP_MOBO_AMBIENT_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MOBO_AMBIENT); break;
                case ItemId.TEMP_SYS_AMBIENT_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_AMBIENT); break;
                case ItemId.TEMP_CPU_INLET_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_INLET); break;
                case ItemId.TEMP_SYS_INLET_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_INLET); break;
                case ItemId.TEMP_SYS_OUTLET_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_OUTLET); break;
                case ItemId.TEMP_PSU_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU); break;
                case ItemId.TEMP_PSU_INLET_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_INLET); break;
                case ItemId.TEMP_PSU_OUTLET_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_OUTLET); break;
                case ItemId.TEMP_HDD_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_HDD); break;
                case ItemId.TEMP_GPU_HCTA_RANGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TEMP_xx_HCTA_RANGE, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_GPU); break;

                // Derived Settings
                case ItemId.RESERVED_DERIVED_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_CPU_SPEED_MONITOR); break;
                // The derived monitors use plain resources with no arguments. The block's start
                // marker, on the line above, carries the CPU speed monitor label rather than a
                // marker-specific one.
                case ItemId.MAX_TURBO_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_MAX_TURBO_SPEED_MONITOR); break;
                case ItemId.SYSTEM_BUS_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_SYSTEM_BUS_SPEED_MONITOR); break;
                case ItemId.MEMORY_FREQUENCY_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_MEMORY_FREQUENCY_MONITOR); break;
                case ItemId.PCI_FREQUENCY_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_PCI_FREQUENCY_MONITOR); break;
                case ItemId.QPI_FREQUENCY_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_QPI_FREQUENCY_MONITOR); break;
                case ItemId.UNCORE_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_UNCORE_SPEED_MONITOR); break;

                // Fan Speed Monitors
                case ItemId.RESERVED_MONITOR_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_UNKNOWN_OTHER); break;
                // Every fan speed monitor fills one shared fan template with a component label,
                // and the block marker above gets UNKNOWN_OTHER. HARD_DRIVE_SPEED_MONITOR is
                // labeled with Component_HDD.
                case ItemId.CPU_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU); break;
                case ItemId.CPU_AND_SYSTEM_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_AND_SYSTEM); break;
                case ItemId.MCH_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MCH); break;
                case ItemId.VR_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_VR); break;
                case ItemId.CHASSIS_COOLING_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CHASSIS_COOLING); break;
                case ItemId.CHASSIS_INLET_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CHASSIS_INLET); break;
                case ItemId.CHASSIS_OUTLET_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CHASSIS_OUTLET); break;
                case ItemId.PSU_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU); break;
                case ItemId.PSU_INLET_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_INLET); break;
                case ItemId.PSU_OUTLET_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_OUTLET); break;
                case ItemId.HARD_DRIVE_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_HDD); break;
                case ItemId.GPU_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_GPU); break;
                case ItemId.AUX_FAN_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_FAN_SPEED_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_AUX); break;

                // Temperature Monitors
                case ItemId.RESERVED_MONITOR_TEMPERATURE_START: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_UNKNOWN_OTHER); break;

                // Temperature monitors share one template. CORE2, CORE3 and MEM2 through MEM8 pass
                // their own numbered Component_ labels, so each of those items has its own
                // resource for the component text.
                case ItemId.CPU_CORE_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_CORE); break;
                case ItemId.CPU_CORE2_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_CORE2); break;
                case ItemId.CPU_CORE3_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_CORE3); break;
                case ItemId.CPU_CORE4_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_CORE); break;
                case ItemId.CPU_DIE_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_DIE); break;
                case ItemId.ICH_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_ICH); break;
                case ItemId.MCH_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MCH); break;
                case ItemId.VR_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_VR); break;
                case ItemId.MEM_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM); break;
                case ItemId.MEM2_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM2); break;
                case ItemId.MEM3_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM3); break;
                case ItemId.MEM4_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM4); break;
                case ItemId.MEM5_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM5); break;
                case ItemId.MEM6_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM6); break;
                case ItemId.MEM7_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM7); break;
                case ItemId.MEM8_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MEM8); break;
                case ItemId.MOBO_AMBIENT_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MOBO_AMBIENT); break;
                case ItemId.SKIN_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SKIN); break;
                case ItemId.SYS_AMBIENT_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_AMBIENT); break;
                case ItemId.SYS_AMBIENT2_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_AMBIENT); break;
                case ItemId.SYS_AMBIENT3_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_AMBIENT); break;
                case ItemId.SYS_AMBIENT4_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_AMBIENT); break;
                case ItemId.CPU_INLET_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_CPU_INLET); break;
                case ItemId.SYS_INLET_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_INLET); break;
                case ItemId.SYS_OUTLET_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_SYS_OUTLET); break;
                case ItemId.PSU_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU); break;
                case ItemId.PSU_INLET_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_INLET); break;
                case ItemId.PSU_OUTLET_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_OUTLET); break;
                case ItemId.HDD_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_HDD); break;
                case ItemId.GPU_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_GPU); break;
                case ItemId.OPTICAL_DISKDRIVE_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_OPTICAL_DISKDRIVE); break;
                case ItemId.PCMCIA_SLOT_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PCMCIA); break;
                case ItemId.PCH_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PCH); break;
                case ItemId.BATTERY_TEMPERATURE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_TEMPERATURE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_BATTERY); break;

                // Volt Rail Monitors
                case ItemId.POS_12_VOLT_RAIL_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLT_RAIL_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_POS_12_VOLT); break;
                // Each supply-rail monitor fills the volt-rail template with a rail label; the
                // polarity and the voltage value are carried in the label resource, not the
                // template.
                case ItemId.NEG_12_VOLT_RAIL_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLT_RAIL_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_NEG_12_VOLT); break;
                case ItemId.POS_5_VOLT_RAIL_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLT_RAIL_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_POS_5_VOLT); break;
                case ItemId.POS_5_VOLT_BACKUP_RAIL_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLT_RAIL_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_POS_5_VOLT_BACKUP); break;
                case ItemId.NEG_5_VOLT_RAIL_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLT_RAIL_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_NEG_5_VOLT); break;
                case ItemId.POS_3_3_VOLT_RAIL_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLT_RAIL_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_POS_3_3_VOLT); break;
                case ItemId.POS_2_5_VOLT_RAIL_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLT_RAIL_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_POS_2_5_VOLT); break;
                case ItemId.POS_1_5_VOLT_RAIL_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLT_RAIL_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_POS_1_5_VOLT); break;

                // XE-Level Voltage Monitors
                case ItemId.PROC1_VOLTAGE_MONITOR:
                // The four processor monitors fall through to one computation. The processor
                // number is item_id minus RESERVED_MONITOR_XE_VOLTAGE_START, formatted with plain
                // ToString, so there is no zero padding here, unlike the fan indexes. A member two
                // above the marker gives "2".
                case ItemId.PROC2_VOLTAGE_MONITOR:
                case ItemId.PROC3_VOLTAGE_MONITOR:
                case ItemId.PROC4_VOLTAGE_MONITOR:
                    // The number is formatted into tempStr first, so the finished processor label
                    // exists before it is inserted into the monitor template on the next line.
                    tempStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PROC_xx, (item_id - ItemId.RESERVED_MONITOR_XE_VOLTAGE_START).ToString());
                    // tempStr.ToString() hands over the completed processor label as the single
                    // argument of the voltage monitor template.
                    locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE_MONITOR, tempStr.ToString());
                    break;
                // The remaining voltage monitors skip the two-stage step and pass a Component_
                // label straight into the same monitor template the processor entries use.
                case ItemId.PSU_INPUT_VOLTAGE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PSU_INPUT); break;
                case ItemId.MCH_VOLTAGE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_MCH); break;
                case ItemId.IOH_VOLTAGE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_IOH); break;
                case ItemId.STANDBY3_3_VOLTAGE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_Standby3_3); break;
                case ItemId.UNCORE_VOLTAGE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_UNCORE_VOLT); break;

                // XEON
                case ItemId.THERMAL_MODE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_THERMAL_MODE); break;
                case ItemId.MAX_NON_TURBO_RATIO: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_MAX_NON_TURBO_RATIO); break;
                // The resource key here, ItemId_MAX_NON_TURBO_CPU_MONITOR, does not match the
                // member name, so when editing this label, search the resources by this key rather
                // than by the ItemId name.
                case ItemId.NON_TURBO_SPEED_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_MAX_NON_TURBO_CPU_MONITOR); break;
                case ItemId.PCH_VOLTAGE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_PCH_VOLTAGE); break;
                case ItemId.TFAW: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TFAW); break;
                case ItemId.TRC: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_TRC); break;
                case ItemId.EIST_ENABLE: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_EIST_ENABLE); break;
                // The PCH voltage monitor uses the shared voltage monitor template with the PCH
                // component label, the same pattern as the voltage monitor block above.
                case ItemId.PCH_VOLTAGE_MONITOR: locStr.AppendFormat(Intel.PerfTune.ServerUtilities.Properties.Resources.ItemId_xx_VOLTAGE_MONITOR, Intel.PerfTune.ServerUtilities.Properties.Resources.Component_PCH); break;

                // Reached by any id with no case, including integers cast to ItemId that match no
                // member. The method never throws for an unknown id; it returns non-localized text
                // instead.
                default:
                    // Enum ToString yields the member name for a defined value and the plain
                    // number for an undefined one, so the caller always gets some readable text.
                    locStr.Append(item_id.ToString());
                    // Logging happens only when the caller asks for it; calls through the
                    // extension overload never reach the log.
                    if (log_errors)
                    {
                        // The entry is written at Error level with the enum text. Nothing tracks
                        // which ids were already reported, so each call with the same unknown id
                        // writes another entry.
                        ExceptionHandling.Log(EventLogEntryType.Error, string.Format("Unable to find localized string for {0}.", item_id.ToString()));
                    }
                    break;
            }
            // The result is never null; at worst it is the enum name or number from the default
            // branch.
            return locStr.ToString();
        }

        /// <summary>
        /// Picks the CLR type of an item's value. A chain of inclusive range checks handles blocks
        /// that share one type, a switch handles individually listed items, and anything else
        /// throws ArgumentException. The range checks run first and the first match returns, so an
        /// id that falls inside a range gets that range's type even if the switch also lists it.
        /// </summary>
        public static Type GetType(ItemId item)
        {
            // Fan Speed Controlling (DC)
            if (item >= ItemId.RESERVED_ITEM_FANCONTROLLER_DC_MAX_START && item <= ItemId.FANCONTROLLER_07_DC_MAX)
            {
                // Both bounds are inclusive, so the RESERVED marker and the _07 member both
                // resolve here. A fan numbered past _07 would fall outside, reach the switch and
                // throw unless it were listed there.
                return typeof(Single); // % in float
            }
            // The five fan-controller ranges are tested separately. Their order does not matter as
            // long as the blocks do not overlap in value.
            if (item >= ItemId.RESERVED_ITEM_FANCONTROLLER_DC_MIN_START && item <= ItemId.FANCONTROLLER_07_DC_MIN)
            {
                return typeof(Single); // % in float
            }
            // This range covers the manual duty-cycle block, from
            // RESERVED_ITEM_FANCONTROLLER_START through FANCONTROLLER_07_DC_MANUAL, which matches
            // the labels produced in the localization switch.
            if (item >= ItemId.RESERVED_ITEM_FANCONTROLLER_START && item <= ItemId.FANCONTROLLER_07_DC_MANUAL)
            {
                return typeof(Single); // % in float
            }

            // Boolean Settings
            if (item >= ItemId.RESERVED_ITEM_FANCONTROLLER_OFFMODE_START && item <= ItemId.FANCONTROLLER_07_OFFMODE)
            {
                return typeof(Boolean); // true or false
            }
            // The ON_DC block sits under the Boolean heading but returns Single. Of the
            // fan-controller blocks, only the off-mode block is Boolean.
            if (item >= ItemId.RESERVED_ITEM_FANCONTROLLER_ON_DC_START && item <= ItemId.FANCONTROLLER_07_ON_DC)
            {
                return typeof(Single); // % in float
            }

            // Temperature Settings
            if (item >= ItemId.RESERVED_ITEM_TEMP_HCTA_MIN_START && item <= ItemId.TEMP_GPU_HCTA_MIN)
            {
                // The four temperature-setting ranges each run from their RESERVED marker to their
                // GPU member, mirroring the blocks in the localization switch. A component added
                // after GPU needs its upper bound moved here too.
                return typeof(Single); // Centigrade in float
            }
            // The HCTA range block is bounded by TEMP_GPU_HCTA_RANGE, the same value GetItemType
            // treats as the last setting.
            if (item >= ItemId.RESERVED_ITEM_TEMP_HCTA_RANGE_START && item <= ItemId.TEMP_GPU_HCTA_RANGE)
            {
                return typeof(Single); // Centigrade in float
            }
            // The QST target block is bounded from its marker to TEMP_GPU_QST_TARGET, inclusive at
            // both ends.
            if (item >= ItemId.RESERVED_ITEM_TEMP_QST_START && item <= ItemId.TEMP_GPU_QST_TARGET)
            {
                return typeof(Single); // Centigrade in float
            }
            // The ALLON block is the last temperature-setting range. Any temperature setting
            // outside these four ranges would fall through to the switch and throw.
            if (item >= ItemId.RESERVED_ITEM_TEMP_START && item <= ItemId.TEMP_GPU_ALLON)
            {
                return typeof(Single); // Centigrade in float
            }

            // Fan Speed Monitoring
            if (item >= ItemId.RESERVED_MONITOR_START && item <= ItemId.AUX_FAN_SPEED_MONITOR)
            {
                // Fan speeds are read as unsigned 16-bit values, so a reading must lie between 0
                // and 65535. The range starts at the block marker, so the marker is typed the same
                // way.
                return typeof(UInt16); // RPM
            }

            // Temperature Monitoring
            if (item >= ItemId.RESERVED_MONITOR_TEMPERATURE_START && item <= ItemId.BATTERY_TEMPERATURE_MONITOR)
            {
                // This range runs from the temperature-monitor marker through
                // BATTERY_TEMPERATURE_MONITOR. That upper bound is also the exclusive lower bound
                // of the voltage range below, so the two ranges meet without overlapping.
                return typeof(Single); // Centigrade in float
            }

            // Voltage Monitoring
            if (item > ItemId.BATTERY_TEMPERATURE_MONITOR && item <= ItemId.PCH_VOLTAGE_MONITOR)
            {
                // Every value above the last temperature monitor, up to and including
                // PCH_VOLTAGE_MONITOR, returns Single here whatever its name. An id placed in that
                // span never reaches the switch, so a switch case for it would not decide its
                // type.
                return typeof(Single); // Volts in float
            }

            // Only ids outside every range above get here. The cases are grouped by result type,
            // and each group ends in a single return.
            switch (item)
            {
                // Frequencies and Multipliers
                case ItemId.RESERVED_ITEM_START:
                // Frequencies, multipliers and the turbo current, power and ratio limits are typed
                // Single. The two turbo flags are typed Boolean further down, even though they sit
                // in the same enum block.
                case ItemId.HOST_CLOCK_FREQUENCY:
                case ItemId.REFERENCE_FREQUENCY:
                case ItemId.PCIE_FREQUENCY:
                case ItemId.PCI_FREQUENCY:
                case ItemId.MEMORY_FREQUENCY:
                case ItemId.TURBO_MODE_CURRENT_MAX:
                case ItemId.TURBO_MODE_POWER_MAX:
                case ItemId.TURBO_MODE_ONE_CORE_MAX_RATIO:
                case ItemId.TURBO_MODE_TWO_CORE_MAX_RATIO:
                case ItemId.TURBO_MODE_THREE_CORE_MAX_RATIO:
                case ItemId.TURBO_MODE_FOUR_CORE_MAX_RATIO:
                case ItemId.MEMORY_MULTIPLIER:
                case ItemId.QPI_MULTIPLIER:
                case ItemId.UNCORE_MULTIPLIER:
                // VID Settings
                case ItemId.RESERVED_ITEM_VOLTAGE_START:
                // The voltage settings and their block marker are also typed Single.
                case ItemId.FSB_VOLTAGE:
                case ItemId.MEMORY_VOLTAGE:
                case ItemId.MCH_VOLTAGE:
                case ItemId.ICH_VOLTAGE:
                case ItemId.IOH_VOLTAGE:
                case ItemId.UNCORE_VOLTAGE:
                case ItemId.QPI_VOLTAGE:
                case ItemId.PCH_VOLTAGE:
                // Speed Monitoring, set in derived values
                case ItemId.RESERVED_DERIVED_START:
                // The derived speed monitors and RESERVED_DERIVED_START are typed Single.
                // GetItemType classifies this block as derived, not as monitoring.
                case ItemId.SYSTEM_BUS_SPEED_MONITOR:
                case ItemId.MAX_TURBO_SPEED_MONITOR:
                case ItemId.MEMORY_FREQUENCY_MONITOR:
                case ItemId.QPI_FREQUENCY_MONITOR:
                case ItemId.PCI_FREQUENCY_MONITOR:
                case ItemId.UNCORE_SPEED_MONITOR:
                    return typeof(Single);

                // Memory Timings
                case ItemId.TCL:
                // Memory timings are whole numbers, so these items are typed Int32 rather than
                // Single.
                case ItemId.TRCD:
                case ItemId.TRP:
                case ItemId.TRAS:
                case ItemId.MEM_COMMANDS_PER_CLOCK:
                case ItemId.TWR:
                case ItemId.STATIC_TRD:
                case ItemId.TRFC:
                case ItemId.TRRD:
                case ItemId.TWTR:
                case ItemId.TRTP:
                case ItemId.TFAW:
                case ItemId.TRC:
                    // TFAW and TRC are typed Int32 like the earlier timings, even though the
                    // localization switch lists them under the XEON heading.
                    return typeof(Int32);

                // Boolean Settings
                case ItemId.TURBO_MODE_ENABLE:
                // These flags are typed Boolean like the fan off-mode range, so callers should
                // read true or false rather than a number.
                case ItemId.TURBO_MODE_CURRENT_LIMITER:
                case ItemId.PLL_SWITCH:
                case ItemId.EIST_ENABLE:
                    return typeof(Boolean); // true or false

                // THERMAL_MODE is typed with its own enum, so a caller must convert the value to
                // ThermalControlMode, not to a numeric type.
                case ItemId.THERMAL_MODE:
                    return typeof(ThermalControlMode);

                default:
                    // The message includes the id's enum text. Callers that type unknown items
                    // must catch ArgumentException; this method has no fallback type.
                    throw new ArgumentException(string.Format("Unhandled ItemId type={0}", item));
            }
        }

        /// <summary>
        /// Classifies an id by position in the enum into three bands, checked in order. The
        /// settings band runs from RESERVED_ITEM_START to TEMP_GPU_HCTA_RANGE. The monitoring band
        /// runs from RESERVED_MONITOR_START to PCH_VOLTAGE_MONITOR. The derived band is whatever
        /// lies strictly between the two. This only works while the derived members are declared
        /// after the last setting and before the monitor marker.
        /// </summary>
        public static ItemType GetItemType(ItemId item)
        {
            // Both ends are inclusive: RESERVED_ITEM_START and TEMP_GPU_HCTA_RANGE are settings.
            if (item >= ItemId.RESERVED_ITEM_START && item <= ItemId.TEMP_GPU_HCTA_RANGE)
            {
                return ItemType.SETTING_ITEM_TYPE;
            }
            // This test is inclusive too: RESERVED_MONITOR_START itself is a monitoring item, as
            // is PCH_VOLTAGE_MONITOR.
            if (item >= ItemId.RESERVED_MONITOR_START && item <= ItemId.PCH_VOLTAGE_MONITOR)
            {
                return ItemType.MONITORING_ITEM_TYPE;
            }
            // The derived test is exclusive at both ends. A value one above TEMP_GPU_HCTA_RANGE is
            // derived, while TEMP_GPU_HCTA_RANGE is already a setting and RESERVED_MONITOR_START
            // is already monitoring.
            if (item > ItemId.TEMP_GPU_HCTA_RANGE && item < ItemId.RESERVED_MONITOR_START)
            {
                return ItemType.DERIVED_SETTING_TYPE;
            }

            // Only values below RESERVED_ITEM_START or above PCH_VOLTAGE_MONITOR reach this throw,
            // since the three bands above leave no gap between them.
            throw new ArgumentException(string.Format("Unhandled ItemId type={0}", item));
        }

        /// <summary>
        /// Maps an id to a MeterTypes value through an if/else chain where the first matching range
        /// wins. Fan monitors, QST temperature settings and voltage monitors are mapped by adding
        /// an offset to a base value. Temperature monitors are converted through
        /// MeterTypeConversion. Every failure throws System.Exception, not ArgumentException, so a
        /// caller catching only ArgumentException will not catch these.
        /// </summary>
        public static MeterTypes GetMeterType(ItemId itemId)
        {
            // Every branch that does not throw assigns returnVal, which lets the single return at
            // the end compile without an initial value.
            MeterTypes returnVal;
            // The range starts at CPU_FAN_SPEED_MONITOR, not at the block marker, so the marker
            // and any id below it skip this branch.
            if ((itemId >= ItemId.CPU_FAN_SPEED_MONITOR) && (itemId <= ItemId.AUX_FAN_SPEED_MONITOR))
            {
                // The meter value is 51 plus the fan monitor's fan usage, its offset from
                // UNKNOWN_OTHER_FAN_SPEED_MONITOR, as MeterTypeConversion numbers the fan meters
                // and the server turns them back into usages; the CPU fan maps to 51 + 1 = 52.
                returnVal = (MeterTypes)(51 + (byte)(itemId - ItemId.UNKNOWN_OTHER_FAN_SPEED_MONITOR));
                // The meter value is only valid up to ChassisIn; any fan whose computed value lies
                // past it throws. This relies on the numeric order of the MeterTypes members.
                if (returnVal > MeterTypes.ChassisIn)
                    throw new Exception("Currently no non-QST Fan Speeds are supported");
            }
            else if ((itemId >= ItemId.TEMP_CPU_CORE_QST_TARGET) && (itemId <= ItemId.TEMP_GPU_ALLON))
            {
                // The offset from TEMP_CPU_CORE_QST_TARGET is used directly as the meter.
                // TEMP_CPU_CORE_QST_TARGET maps to (MeterTypes)0 and the next member to 1. The
                // branch accepts ids up to TEMP_GPU_ALLON, but the check below cuts off anything
                // whose offset passes Graphics.
                returnVal = (MeterTypes)(byte)(itemId - ItemId.TEMP_CPU_CORE_QST_TARGET);
                // Ids that enter this range but compute past Graphics, which includes the later
                // parts of the range, throw here rather than falling through to another branch.
                if (returnVal > MeterTypes.Graphics)
                    throw new Exception("Currently no non-QST Temperature usages are supported");
            }
            else if ((itemId >= ItemId.PROC1_VOLTAGE_MONITOR) && (itemId <= ItemId.PCH_VOLTAGE_MONITOR))
            {
                // Voltage monitors start at meter 78: PROC1_VOLTAGE_MONITOR gives 78 and the
                // member after it gives 79. Each later member adds one.
                returnVal = (MeterTypes)(78 + (byte)(itemId - ItemId.PROC1_VOLTAGE_MONITOR));
                // Up to MemVoltage the arithmetic result stands. Past it, the computed value is
                // discarded and the switch below assigns the meter by name, so those ids do not
                // depend on their distance from PROC1.
                if (returnVal > MeterTypes.MemVoltage)
                {
                    // This switch is reached only for ids whose computed value passed MemVoltage.
                    // Listing an id here does nothing if its computed value stays at or below
                    // MemVoltage.
                    switch (itemId)
                    {
                        // Each of these cases assigns a fixed meter, replacing the value computed
                        // from the offset.
                        case ItemId.MEMORY_VOLTAGE_MONITOR:
                            returnVal = MeterTypes.MemVoltage;
                            break;
                        case ItemId.UNCORE_VOLTAGE_MONITOR:
                            returnVal = MeterTypes.Uncore;
                            break;
                        case ItemId.IOH_VOLTAGE_MONITOR:
                            returnVal = MeterTypes.UncoreQpi;
                            break;
                        case ItemId.PCH_VOLTAGE_MONITOR:
                            returnVal = MeterTypes.PCH_VOLTAGE;
                            break;
                        // Any other voltage monitor past MemVoltage has no meter and throws. A new
                        // voltage monitor needs a case here unless its offset keeps it at or below
                        // MemVoltage.
                        default:
                            throw new Exception("Unsupported Voltage Monitor request encountered");
                    }
                }
            }
            else if ((itemId >= ItemId.RESERVED_MONITOR_TEMPERATURE_START) && (itemId <= ItemId.RESERVED_MONITOR_TEMPERATURE_END))
            {
                // A temperature monitor's meter is its temperature usage, the offset from the start
                // of the range, as MeterTypeConversion.FromTempUsage numbers the temperature meters.
                returnVal = MeterTypeConversion.FromTempUsage((TempUsagesSensors)(itemId - ItemId.RESERVED_MONITOR_TEMPERATURE_START));
            }
            else
                throw new Exception("Unknown Meter Type requested");
            // The method has a single exit. Every id that reaches it has been mapped by one of the
            // four branches; everything else has thrown.
            return returnVal;
        }
    }
}
