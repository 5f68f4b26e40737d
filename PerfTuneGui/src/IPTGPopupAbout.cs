using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PerfTuneGui
{
    public partial class IPTGPopupAbout : IPTGPopup6
    {

        public IPTGPopupAbout()
        {
            Process[] localByName = Process.GetProcessesByName("PerfTuneServerConsole");
            Process[] remoteByName = Process.GetProcessesByName("PerfTuneService");

            m_SmbiosStructure = new Intel.Utilities.Smbios.SmbiosData();

            // Creates the labels that are written below, so it must run before any label text is
            // set.
            InitializeComponent();

            m_SmbiosBiosData = new System.Collections.Generic.List<Intel.Utilities.Smbios.SmbiosTypeData>();
            m_SmbiosBiosData = m_SmbiosStructure.GetStructureList(0);

            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);

            // The service process wins over the console process; if neither runs, the label keeps
            // its resource text.
            if (remoteByName.Length != 0)
            {
                labelServiceVersion.Text = remoteByName[0].MainModule.FileVersionInfo.FileVersion;
            }
            else if (localByName.Length != 0)
            {
                labelServiceVersion.Text = localByName[0].MainModule.FileVersionInfo.FileVersion + " (Console App Version)";
            }

            // With no type 0 structure, the BIOS label keeps its resource text.
            if (m_SmbiosBiosData.Count != 0)
            {
                labelBiosVersion.Text = ((Intel.Utilities.Smbios.SmbiosType0)m_SmbiosBiosData[0]).BiosVersion;
            }

            labelGuiVersion.Text = fileVersionInfo.FileVersion;
            labelCopyright.Text = fileVersionInfo.LegalCopyright;
        }

    }
}
