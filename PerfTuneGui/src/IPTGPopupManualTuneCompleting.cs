using System.Windows.Forms;

namespace PerfTuneGui
{
    /// <summary>
    /// A simple dialog which appears when a manual tune is completing.
    /// </summary>
    public partial class IPTGPopupManualTuneCompleting : IPTGPopup1
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IPTGPopupManualTuneCompleting()
        {
            // Restyles controls the base class created; Continue gives DialogResult.OK, Cancel
            // gives Cancel.
            InitializeComponent();
        }
    }
}
