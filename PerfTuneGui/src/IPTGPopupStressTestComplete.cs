using System.Windows.Forms;
using PerfTuneGui.Properties;

namespace PerfTuneGui
{
    /// <summary>
    /// A user interface to inform the user that the Stress Test is completed.
    /// </summary>
    public partial class IPTGPopupStressTestComplete : IPTGPopup1Base
    {
    }
}
