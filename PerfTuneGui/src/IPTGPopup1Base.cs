using System.Windows.Forms;

namespace PerfTuneGui
{
    /// <summary>
    /// A dialog with a warning icon with a following message. With a very simple user interface intended to be used for small dialogs.
    /// </summary>
    public partial class IPTGPopup1Base : IPTGPopupBase
    {
    }
}
