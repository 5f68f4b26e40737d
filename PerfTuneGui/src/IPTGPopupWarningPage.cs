/*
 * Adds a help link to IPTGPopup2's warning layout; its Yes and No buttons return OK and Cancel.
 */
#region Using Directives

using System.Windows.Forms;

#endregion

namespace PerfTuneGui
{
    public partial class IPTGPopupWarningPage : IPTGPopup2
    {

        public IPTGPopupWarningPage()
        {
            InitializeComponent();
        }

        private void linkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }
    }
}
