/*
 * Yes/no confirmation popup built on the shared popup base, with a warning icon, three labels and
 * two buttons whose DialogResult values are No and Yes. Because KeyPreview is on, the form also
 * closes when the user types the resource-defined yes or no key.
 */
using System;
using System.Windows.Forms;
using PerfTuneGui.Properties;


namespace PerfTuneGui
{
    public partial class IPTGPopup1 : PerfTuneGui.IPTGPopupBase
    {
        public IPTGPopup1()
        {
            InitializeComponent();
            iptgButtonNo.imageListButtons = imageListSmallButtons;
            iptgButtonYes.imageListButtons = imageListSmallButtons;
        }

        private void IPTGPopup1_KeyPress(object sender, KeyPressEventArgs e)
        {
            String KeyPressed = e.KeyChar.ToString();
            // Both resource spellings are accepted for each answer; any other key stays unhandled
            // and leaves the popup open.
            if ((KeyPressed == Resources.YesKey) || (KeyPressed == Resources.YesKeySmall) )
            {
                DialogResult = System.Windows.Forms.DialogResult.Yes;
                e.Handled = true;
                Close();
            }
            else if ((KeyPressed == Resources.NoKey) || (KeyPressed == Resources.NoKeySmall))
            {
                DialogResult = System.Windows.Forms.DialogResult.No;
                e.Handled = true;
                Close();
            }
        }
    }
}
