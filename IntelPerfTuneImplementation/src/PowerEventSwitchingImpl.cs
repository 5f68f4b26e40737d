/*
 * Holds four discrete parameters about power-event profile switching (whether switching is
 * enabled, whether settings match the current power state, whether a valid profile set is present,
 * and the current AC or DC state). It exposes them through three interfaces: a writable parameter
 * view, a read-only reader view and a command view. Until FinalizePowerEventSwitchingInit runs
 * once, the parameter getters return null and the commands throw InvalidOperationException. That
 * call seeds the values and stores the IPowerEventSwitching object to which the four commands and
 * DoesAlignRequireReboot forward. Clone copies all of this state under the lock that also guards
 * initialization.
 */
using System;
using System.Collections.Generic;
using Intel.GenericParameters.FullControl;
using Intel.PerfTune.FullControl;
using Intel.PerfTune.Public;
using Intel.PerfTune.Implementation.Properties;
using Intel.GenericParameters.Implementation;

namespace Intel.PerfTune.Implementation
{
  internal class PowerEventSwitchingImpl : IManualTunePowerEvents, IManualTuneInputPowerEvents, IManualTuneReaderPowerEvents, ICloneable
  {
    private IParameterDiscrete<bool> m_EventSwitchingEnabled;
    private IParameterDiscrete<bool> m_AlignedToCurrentState;
    private IParameterDiscrete<bool> m_ValidProfileSetPresent;
    private IParameterDiscrete<PowerState> m_CurrentState;

    /// <summary>
    /// Taken only by FinalizePowerEventSwitchingInit and Clone; the getters and commands read
    /// m_Initialized without it.
    /// </summary>
    private object m_Lock = new object();
    /// <summary>
    /// Changes from false to true only in FinalizePowerEventSwitchingInit, which throws if it is
    /// already true; Clone copies it as is.
    /// </summary>
    private bool m_Initialized = false;
    /// <summary>
    /// Backing object that every command delegates to; stays null until initialization.
    /// </summary>
    private IPowerEventSwitching m_PowerEventSwitching;

    public PowerEventSwitchingImpl()
    {
      _InitializeParameters();
    }

    /// <summary>
    /// Each parameter gets a default value and its list of allowed values: false and true for the
    /// flags, AcPower and DcPower for the state. These defaults are overwritten when initialization
    /// runs.
    /// </summary>
    private void _InitializeParameters()
    {
      List<PowerState> power_state_list = new List<PowerState>();
      List<bool> boolean_list = new List<bool>();

      power_state_list.Add(PowerState.AcPower);
      power_state_list.Add(PowerState.DcPower);
      boolean_list.Add(false);
      boolean_list.Add(true);

      m_AlignedToCurrentState = ParameterFactory.CreateDiscrete(false, boolean_list.AsReadOnly());
      m_CurrentState = ParameterFactory.CreateDiscrete(PowerState.AcPower, power_state_list.AsReadOnly());
      m_EventSwitchingEnabled = ParameterFactory.CreateDiscrete(false, boolean_list.AsReadOnly());
      m_ValidProfileSetPresent = ParameterFactory.CreateDiscrete(false, boolean_list.AsReadOnly());
    }

    public object Clone()
    {
      // The new instance's constructor builds its own default parameters, which are then replaced
      // with clones of this instance's parameters. The IPowerEventSwitching reference is assigned,
      // not cloned, so the clone and the original forward commands to the same object.
      PowerEventSwitchingImpl clone = new PowerEventSwitchingImpl();
      lock (m_Lock)
      {
        clone.m_PowerEventSwitching = this.m_PowerEventSwitching;
        clone.m_Initialized = this.m_Initialized;
        clone.m_AlignedToCurrentState = (IParameterDiscrete<bool>)(m_AlignedToCurrentState.Clone());
        clone.m_CurrentState = (IParameterDiscrete<PowerState>)(m_CurrentState.Clone());
        clone.m_EventSwitchingEnabled = (IParameterDiscrete<bool>)(m_EventSwitchingEnabled.Clone());
        clone.m_ValidProfileSetPresent = (IParameterDiscrete<bool>)(m_ValidProfileSetPresent.Clone());
      }

      return clone;
    }

    #region IManualTunePowerEvents Members

    /// <summary>
    /// Returns null before initialization; the other three getters in this view follow the same
    /// rule.
    /// </summary>
    IParameterDiscrete<bool> IManualTunePowerEvents.AlignedToCurrentState
    {
      get
      {
        if (m_Initialized)
          return m_AlignedToCurrentState;
        else
          return null;
      }
    }

    IParameterDiscrete<PowerState> IManualTunePowerEvents.CurrentState
    {
      get
      {
        if (m_Initialized)
          return m_CurrentState;
        else
          return null;
      }
    }
    
    IParameterDiscrete<bool> IManualTunePowerEvents.EventSwitchingEnabled
    {
      get
      {
        if (m_Initialized)
          return m_EventSwitchingEnabled;
        else
          return null;
      }
    }

    IParameterDiscrete<bool> IManualTunePowerEvents.ValidProfileSetPresent
    {
      get
      {
        if (m_Initialized)
          return m_ValidProfileSetPresent;
        else
          return null;
      }
    }

    void IManualTunePowerEvents.FinalizePowerEventSwitchingInit(IPowerEventSwitching pesBase, bool eventSwitchingEnabled, bool alignedToCurrentState, bool validProfileSetPresent, PowerState currentState)
    {
      lock (m_Lock)
      {
        // A second call throws even if it passes the same arguments.
        if (m_Initialized)
          throw new InvalidOperationException(Properties.Resources.Exception_PowerEventSwitching_AlreadyInitialized);


        // The chained assignment sets ProposedValue first and then Value to the same argument, so
        // each parameter starts with its proposed and committed values equal.
        m_ValidProfileSetPresent.Value = m_ValidProfileSetPresent.ProposedValue = validProfileSetPresent;
        m_AlignedToCurrentState.Value = m_AlignedToCurrentState.ProposedValue = alignedToCurrentState;
        m_EventSwitchingEnabled.Value = m_EventSwitchingEnabled.ProposedValue = eventSwitchingEnabled;
        m_CurrentState.Value = m_CurrentState.ProposedValue = currentState;

        m_PowerEventSwitching = pesBase;
        // The flag is set last, after the backing object is stored, so any caller that sees it
        // true also finds m_PowerEventSwitching assigned.
        m_Initialized = true;
      }
    }

    #endregion

    #region IManualTuneInputPowerEvents Members

    /// <summary>
    /// Throws before initialization instead of reaching the unset backing object;
    /// ClearPowerStateProfiles, DisablePowerEventProfileSwitching, SaveAsPowerStateProfile and
    /// DoesAlignRequireReboot use the same guard.
    /// </summary>
    void IManualTuneInputPowerEvents.AlignToCurrentState()
    {
      if (!m_Initialized)
        throw new InvalidOperationException(Properties.Resources.Exception_PowerEventSwitching_NotInitialized);
      m_PowerEventSwitching.AlignToCurrentState();
    }

    void IManualTuneInputPowerEvents.ClearPowerStateProfiles()
    {
      if (!m_Initialized)
        throw new InvalidOperationException(Properties.Resources.Exception_PowerEventSwitching_NotInitialized);
      m_PowerEventSwitching.ClearPowerStateProfiles();
    }

    void IManualTuneInputPowerEvents.DisablePowerEventProfileSwitching()
    {
      if (!m_Initialized)
        throw new InvalidOperationException(Properties.Resources.Exception_PowerEventSwitching_NotInitialized);
      m_PowerEventSwitching.DisablePowerEventProfileSwitching();
    }

    void IManualTuneInputPowerEvents.SaveAsPowerStateProfile(PowerState state)
    {
      if (!m_Initialized)
        throw new InvalidOperationException(Properties.Resources.Exception_PowerEventSwitching_NotInitialized);
      m_PowerEventSwitching.SaveAsPowerStateProfile(state);
    }

    #endregion

    #region IManualTuneReaderPowerEvents Members

    /// <summary>
    /// Returns the same parameter instances as the writable view, only typed as readers, so changes
    /// made through one view are visible through the other; null before initialization.
    /// </summary>
    GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Public.IManualTuneReaderPowerEvents.AlignedToCurrentState
    {
      get 
      {
        if (m_Initialized)
          return m_AlignedToCurrentState;
        else
          return null;
      }
    }

    GenericParameters.ReadOnly.IParameterReaderDiscrete<PowerState> Public.IManualTuneReaderPowerEvents.CurrentState
    {
      get
      {
        if (m_Initialized)
          return m_CurrentState;
        else
          return null;
      }
    }

    GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Public.IManualTuneReaderPowerEvents.EventSwitchingEnabled
    {
      get
      {
        if (m_Initialized)
          return m_EventSwitchingEnabled;
        else
          return null;
      }
    }


    GenericParameters.ReadOnly.IParameterReaderDiscrete<bool> Public.IManualTuneReaderPowerEvents.ValidProfileSetPresent
    {
      get
      {
        if (m_Initialized)
          return m_ValidProfileSetPresent;
        else
          return null;
      }
    }

    /// <summary>
    /// The answer comes entirely from the backing object; this class adds only the initialization
    /// check.
    /// </summary>
    bool Public.IManualTuneReaderPowerEvents.DoesAlignRequireReboot()
    {
      if (!m_Initialized)
        throw new InvalidOperationException(Properties.Resources.Exception_PowerEventSwitching_NotInitialized);
      return m_PowerEventSwitching.DoesAlignRequireReboot();
    }

    #endregion
  }
}
