/*
 * Profile save dialog: picking an entry in the profile list copies its text into the editable name
 * box, and Save or Cancel closes it with OK or Cancel.
 */
#region Using Directives

using System;
using System.Windows.Forms;

#endregion

namespace PerfTuneGui
{
    public partial class IPTGPopupProfileSaveAs : IPTGPopup4
    {
        public IPTGPopupProfileSaveAs()
        {
            InitializeComponent();
        }

        private void listBoxProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the selection makes SelectedItem null, so the typed name is kept.
            if (listBoxProfiles.SelectedItem != null)
            {
                textBoxProfileName.Text = listBoxProfiles.SelectedItem.ToString();
            }
        }
    }
}
