/*
 * Binds the QST fan settings of a connected client to the controls laid out by the designer.
 * Connect lists the fan controllers as 1-based numbers, selects the first and calls
 * SelectFanController. That method binds the minimum and maximum duty cycle controls and loads the
 * controller's temperature usages. Choosing a usage then rebinds the target temperature control.
 * The fields m_Qst and m_CurrentController carry this state between the handlers, so Connect must
 * run before any selection handler does its work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intel.PerfTune.Client;
using Intel.PerfTune.Public;

namespace PerfTuneGui
{
  public partial class IPTGManualCoolingQST : IPTGUserControl
  {
    private IManualTuneThermalsInputQst                m_Qst;
    private IManualTuneThermalsInputQstFanController m_CurrentController;

    /// <summary>
    /// Maps each localized usage name shown in listBoxUsages back to its usage key. Two usages with
    /// the same localized name make Dictionary.Add throw, which LoadFanUsages catches and reports.
    /// </summary>
    private Dictionary<string, TempUsagesSensors> m_ComboBoxToTempUsageSensors = new Dictionary<string, TempUsagesSensors>();

    public IPTGManualCoolingQST()
    {
      InitializeComponent();
    }

    public bool Connect(PerfTuneClient client)
    {
      try
      {

        // Returns false without storing the client when there are no QST settings.
        if (client.PerfTune.ManualTune.Thermals.QstAuto == null)
          return false;

        Client = client;
        iptgComboBoxFanControllers.ComboBox.Items.Clear();

        m_Qst = Client.PerfTune.ManualTune.Thermals.QstAuto;
        if ((null == m_Qst) || (null == m_Qst.FanControllers) || (0 >= m_Qst.FanControllers.Count))
          return false;

        // Items are the numbers 1 to Count. SelectFanController subtracts one from the chosen
        // number, so with 3 controllers, picking item 2 selects FanControllers[1].
        for (int i = 0; i < m_Qst.FanControllers.Count; i++)
          iptgComboBoxFanControllers.ComboBox.Items.Add(i+1);

        iptgComboBoxFanControllers.ComboBox.SelectedIndex = (0 < m_Qst.FanControllers.Count) ? 0 : -1;

        SelectFanController();

        return true;
      }
      catch (Exception ex)
      {
        // Unlike the other methods here, which show a popup, a connection failure is wrapped in a
        // new exception and passed to the caller.
        throw new Exception(Properties.Resources.ErrorManualTuneQSTCoolingConnection, ex);
      }
    }

    public override void ResetControl(ResetControlOperations operation)
    {
      iptgComboBoxFanControllers.ResetControl(operation);

      iptgNumericUpDownMaximumDutyCycle.ResetControl(operation);
      iptgNumericUpDownMinimumDutyCycle.ResetControl(operation);
      iptgNumericUpDownTargetTemperature.ResetControl(operation);
    }

    public override void Disconnect()
    {
      try
      {
        base.Disconnect();

        iptgNumericUpDownMaximumDutyCycle.Disconnect();
        iptgNumericUpDownMinimumDutyCycle.Disconnect();
        iptgNumericUpDownTargetTemperature.Disconnect();
      }
      catch (Exception ex)
      {
        IPTGPopupMessageBox iptgp = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneQSTCoolingDisconnection, ex);
        iptgp.ShowDialog();

      }
    }

    private void LoadFanUsages()
    {
      try
      {
        // Both the map and the list are cleared together so that each list entry has exactly one
        // matching key.
        m_ComboBoxToTempUsageSensors.Clear();
        listBoxUsages.Items.Clear();
        foreach (var usage in m_CurrentController.TemperatureResponseUnits.Keys)
        {
          var localizedName = usage.GetLocalizedString();
          m_ComboBoxToTempUsageSensors.Add(localizedName, usage);
          listBoxUsages.Items.Add(localizedName);
        }
        // Selecting the first usage runs the usage handler, which binds the target temperature
        // control.
        if (0 < listBoxUsages.Items.Count)
          listBoxUsages.SelectedIndex = 0;
      }
      catch (Exception ex)
      {
        IPTGPopupMessageBox iptgp = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneQSTCoolingLoadingFanUsages, ex);
        iptgp.ShowDialog();
      }
    }

    private void TemperatureUsageSelectionChanged()
    {
      try
      {
        // Hides the target temperature panel when nothing is selected or the current controller
        // has no response unit for the selected usage.
        if ((0                                 > listBoxUsages.SelectedIndex) ||
            (null                               == m_CurrentController) ||
            (null                               == m_CurrentController.TemperatureResponseUnits) ||
            (true                               != m_CurrentController.TemperatureResponseUnits.Keys.Contains(m_ComboBoxToTempUsageSensors[(string)listBoxUsages.SelectedItem])))
        {
          panelTargetTemperature.Visible = false;
          return;
        }

        var responseUnit = m_CurrentController.TemperatureResponseUnits[m_ComboBoxToTempUsageSensors[(string)listBoxUsages.SelectedItem]];
        // Disconnecting first releases the previous binding before the control is bound to this
        // usage's target temperature.
        iptgNumericUpDownTargetTemperature.Disconnect();
        iptgNumericUpDownTargetTemperature.Connect(Client, responseUnit.TargetTemp);
        panelTargetTemperature.Visible = true;
      }
      catch (Exception ex)
      {
        IPTGPopupMessageBox iptgp = new IPTGPopupMessageBox(Properties.Resources.ManualTuneQSTCoolingTemperatureUsageChangeError, ex);
        iptgp.ShowDialog();
      }
    }

    private void SelectFanController()
    {
      // Relies on m_Qst having been set by Connect. Returns when there are no controllers or no
      // selection.
      if ((0                             >= m_Qst.FanControllers.Count) || 
          (0                             >  iptgComboBoxFanControllers.ComboBox.SelectedIndex))
        return;

      try
      {
        // The selected item is the 1-based number added in Connect.
        m_CurrentController = m_Qst.FanControllers[(int)iptgComboBoxFanControllers.ComboBox.SelectedItem - 1];

        if (null == m_CurrentController)
          return;

        iptgNumericUpDownMinimumDutyCycle.Connect(this.Client, m_CurrentController.MinDutyCycle);
        iptgNumericUpDownMaximumDutyCycle.Connect(this.Client, m_CurrentController.MaxDutyCycle);

        LoadFanUsages();
      }
      catch (Exception ex)
      {
        IPTGPopupMessageBox iptgp = new IPTGPopupMessageBox(Properties.Resources.ErrorManualTuneQSTCoolingSelectFanController, ex);
        iptgp.ShowDialog();
      }
    }

    private void listBoxFanControllers_SelectedIndexChanged(object sender, EventArgs e)
    {
      SelectFanController();
    }

    private void listBoxUsages_SelectedIndexChanged(object sender, EventArgs e)
    {
      // An index of -1 means that nothing is selected, so there is no usage to bind.
      if(0 > listBoxUsages.SelectedIndex)
        return;

      TemperatureUsageSelectionChanged(); 
    }
  }
}
