/*
 * Two enums: one picks a value's display format, the other picks which stored value to show.
 */
using System.Windows.Forms;

namespace PerfTuneGui
{
    public enum IPTGLabelDisplayMode
    {
        SingleValue,
        Percent,
        PercentOverUnder,
        SignedPercent,
        SignedPercentOverUnder,
        Difference
    };

    public enum IPTGLabelDisplaySelection
    {
        CurrentValue,
        ProposedValue,
        DefaultValue,
        ValueAtBoot
    }
}
