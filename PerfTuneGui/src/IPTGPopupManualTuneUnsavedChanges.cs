/*
 * Popup whose constructor only applies designer resources to controls inherited from IPTGPopup1.
 */
using System.Windows.Forms;

namespace PerfTuneGui
{
    public partial class IPTGPopupManualTuneUnsavedChanges : IPTGPopup1
    {
        public IPTGPopupManualTuneUnsavedChanges()
        {
            InitializeComponent();
        }
    }
}
