/*
 * Popup that loads the designer layout, then hides the base class's minimize button.
 */
using System.Management;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public partial class IPTGPopup6 : IPTGPopupBase
    {
        public IPTGPopup6()
        {
            InitializeComponent();
            iptgButtonMinimize.Visible = false;
        }
    }
}
