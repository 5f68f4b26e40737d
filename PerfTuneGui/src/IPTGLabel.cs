using System.Windows.Forms;
using Intel.PerfTune.Client;
using Intel.GenericParameters.ReadOnly;

namespace PerfTuneGui
{
    /// <summary>
    /// IPTGLabel is a LabelStyle control which implements IPTGUserControl interface
    /// </summary>
    public partial class IPTGLabel : IPTGUserControl
    {
        private System.IDisposable m_ParameterDelegation;
    }
}
