/*
 * Connects this process to the tuning service over .NET Remoting IPC and tracks whether that link
 * is alive. The constructor registers one IPC channel, shared by every instance, under the static
 * TheLock. Connect then fetches a remote factory, optionally takes the exclusive input, gets the
 * read-only reader, starts a 10-second probe timer and subscribes to server events. The link is
 * torn down in three ways: an explicit Disconnect (also run by the finalizer), a server
 * OnDisconnect callback, or a failed timer probe. Only the last two raise OnDisconnect.
 */
using System;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows.Forms;
using Intel.PerfTune.Public;
using Intel.Utilities;
using Microsoft.Win32;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets the service hold a reference to this client, which
    /// Connect passes to GetPerfTuneInput when no signed object is given.
    /// </summary>
    public class PerfTuneClient:System.MarshalByRefObject
    {

        #region PerfTune property

        /// <summary>
        /// The exclusive input, set only by Connect(true, ...). A non-exclusive connection leaves
        /// it null, so Disconnect then skips ClientDisconnect and ReleasePerfTuneInput.
        /// </summary>
        private IPerfTuneInput m_PerfTune;

        /// <summary>
        /// Kept after a successful Connect so Disconnect can release the input and unregister the
        /// factory from the sponsor.
        /// </summary>
        private IPerfTunePublicFactory m_Factory;

        /// <summary>
        /// Returns the IPerfTuneInput that can be directly manipulated.
        /// This IPerfTuneInput allows direct writes to parameters and CAN alter the behavior of the running PerfTune system.
        /// Users should *not* need this as a rule, but it is available for those willing to risk it.
        /// </summary>
        public IPerfTuneInput PerfTune
        {
            get
            {
                return m_PerfTune;
            }
        }

        #endregion

        /// <summary>
        /// Lets a client that was never disconnected still release its remote objects. Disconnect
        /// wraps each remote step in try/catch, so the finalizer thread does not see those
        /// failures.
        /// </summary>
        ~PerfTuneClient()
        {
            Disconnect();
        }

        /// <summary>
        /// Static, so channel registration, Connect, Disconnect and every timer probe are
        /// serialized across all client instances, not per object.
        /// </summary>
        private static object TheLock = new object();

        /// <summary>
        /// Ensures the channel is registered once for all instances, because registering a second
        /// IPC channel for the same process would fail or duplicate it.
        /// </summary>
        private static bool Registered = false;

        private void _ConfigureRemoting()
        {
            lock (TheLock)
            {
                if (!Registered)
                {
                    // The Administrators group is found by well-known SID and translated to its
                    // account name, so it matches on systems where the group has a localized name.
                    SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                    ListDictionary props = new ListDictionary();
                    props[PerfTuneChannelConfig.authorizedGroupName] = sid.Translate(typeof(NTAccount)).ToString();
                    props[PerfTuneChannelConfig.suppressChannelData] = PerfTuneChannelConfig.SuppressChannelDataValue;
                    props[PerfTuneChannelConfig.typeFilterLevel] = PerfTuneChannelConfig.typeFilterLevelValue;
                    props[PerfTuneChannelConfig.connectionTimeout] = PerfTuneChannelConfig.ConnectionTimeoutValue;
                    props[PerfTuneChannelConfig.tokenImpersonationLevel] = PerfTuneChannelConfig.tokenImpersonationLevelValue;
                    // The tick suffix gives each registration a distinct channel name and client
                    // port, so two client processes starting at different moments do not collide.
                    props[PerfTuneChannelConfig.name] = "PerfTuneClient/" + System.DateTime.Now.Ticks;
                    props[PerfTuneChannelConfig.portName] = PerfTuneChannelConfig.PortNameValue + System.DateTime.Now.Ticks;
                    props[PerfTuneChannelConfig.secure] = PerfTuneChannelConfig.SecureValue;

                    // The formatter sink providers get only the key they take; Mono's refuse the channel's keys.
                    ListDictionary formatter_props = new ListDictionary();
                    formatter_props[PerfTuneChannelConfig.typeFilterLevel] = PerfTuneChannelConfig.typeFilterLevelValue;
                    IpcChannel channel = new IpcChannel(props, new BinaryClientFormatterSinkProvider(formatter_props, null), new BinaryServerFormatterSinkProvider(formatter_props, null));
                    // The ensureSecurity flag is parsed from the same string stored under the
                    // secure key, so the two stay consistent. A value that is not "True" or
                    // "False" makes bool.Parse throw.
                    ChannelServices.RegisterChannel(channel, bool.Parse(PerfTuneChannelConfig.SecureValue));

                    // Set only after RegisterChannel succeeds. If anything above throws, the flag
                    // stays false and the next constructed client retries the registration.
                    Registered = true;
                }
            }
        }

        /// <summary>
        /// A non-null reader is the connected state that IsConnected and Connect's
        /// already-connected check rely on.
        /// </summary>
        private IPerfTuneReader m_ReadOnly;
        /// <summary>
        /// Renews the lease of the remote factory every 10 seconds once Connect registers it.
        /// </summary>
        private System.Runtime.Remoting.Lifetime.ClientSponsor m_Sponsor;
        /// <summary>
        /// Created on the first successful Connect and reused afterwards. Its Elapsed handler is
        /// added on each successful Connect.
        /// </summary>
        private System.Timers.Timer m_Timer;
        /// <summary>
        /// Runs on a timer thread every 10 seconds. Reading HardwareMonitor forces a round trip on
        /// each held proxy, and any exception is taken as a lost link.
        /// </summary>
        private void TheTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            bool b = false;
            lock (TheLock)
            {
                try
                {
                    if (m_ReadOnly != null)
                    {
                        //Check for condition of the IPerfTuneReader
                        if (m_ReadOnly.HardwareMonitor != null)
                        {
                        }
                    }
                    if (m_PerfTune != null)
                    {
                        //Check for condition of the IPerfTuneInput
                        if (m_PerfTune.HardwareMonitor != null)
                        {
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Records the failure so OnDisconnect can be raised after the lock is
                    // released. Subscribers therefore never run while TheLock is held.
                    b = true;
                    m_Timer.Stop(); //Just incase.
                    m_Timer.Elapsed -= new System.Timers.ElapsedEventHandler(TheTimer_Elapsed);
                    m_ReadOnly = null;
                    m_PerfTune = null;
                    m_Factory = null;
                }
            }
            // Raised only after a failed probe, always with ConnectionError.
            if (b && OnDisconnect != null)
            {
                OnDisconnect(this, DisconnectFlags.ConnectionError);
            }
        }

        /// <summary>
        /// Null before Connect succeeds and again after any disconnect path.
        /// </summary>
        public IPerfTuneReader PerfTuneReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
        }

        #region Connect

        /// <summary>
        /// Attempts to connect to the PerfTune system.
        /// Returns false on failure.
        /// Throws an exception on fatal failure.
        /// Should be called once and only once.
        /// </summary>
        /// <param name="exclusive">Whether the connection is to be exclusive or not. i.e. this will be the only client with an IPerfTuneInput object</param>
        /// <returns>returns true if connection succeeds otherwise false</returns>
        public bool Connect(bool exclusive)
        {
            // A null signed object makes the exclusive request hand this client to the service.
            return Connect(exclusive, null);
        }

        /// <summary>
        /// Attempts to connect to the PTS (Performance-Tuning Service).
        /// Returns false on failure, throws an exception on fatal failure.
        /// Should be called once and only once.
        /// </summary>
        /// <param name="exclusive">Whether the connection is to be exclusive or not. i.e. this will be the one and only client.</param>
        /// <param name="signed_object">the object handed to the service when requesting the IPerfTuneInput; this client is used when null</param>
        /// <returns></returns>
        public bool Connect(bool exclusive, MarshalByRefObject signed_object)
        {
            bool success = false;
            bool bStartService = false;
            bool bIsConsole = false;

            try
            {
                // The key is opened writable. A missing key makes rk null, so GetValue throws;
                // that is logged below and treated as not console.
                RegistryKey rk = Registry.LocalMachine;
                rk = rk.OpenSubKey("SOFTWARE\\Intel\\XTUservice",true);
                string value = (string)rk.GetValue("IsConsole",null);
                if (value != null)
                {
                    // The comparison ignores case, so "Yes" or "YES" also select console mode.
                    if (value.ToLower() == "yes")
                    {
                        bIsConsole = true;
                    }
                }
            }
            catch (System.Exception exp)
            {
                Intel.Utilities.ExceptionHandling.Log(EventLogEntryType.Information, Properties.Resources.FailedRegistryReadIsConsole, exp);
                bIsConsole = false;
            }

            // In console mode the service is assumed present and not waited for. Otherwise
            // AutoStart.WaitForService decides, and false makes Connect return false without
            // changing any state.
            if (bIsConsole)
            {
                bStartService = true;
            }
            else
            {
                bStartService = AutoStart.WaitForService(true);
            }
            

            if (bStartService || bIsConsole)
            {
                lock (TheLock)
                {
                    // A held reader means this instance is already connected, which leads to the
                    // ClientAlreadyConnected exception.
                    if (m_ReadOnly == null)
                    {
                        int iMaxChannels = int.Parse(PerfTuneChannelConfig.MaxChannels);
                        for (int i = 0; i < 1; i++)
                        {
                            // With index 0, the URL is built from the format, port name, separator
                            // and the factory interface type.
                            string url = (new StringBuilder()).AppendFormat(PerfTuneChannelConfig.IpcUrlFormat, PerfTuneChannelConfig.PortNameValue, PerfTuneChannelConfig.PortNameSeparator, i, typeof(Public.IPerfTunePublicFactory)).ToString();
                            // Activator.GetObject only builds a proxy. A missing server surfaces
                            // at the first remote call below, inside the try.
                            IPerfTunePublicFactory factory = (IPerfTunePublicFactory)Activator.GetObject(typeof(Public.IPerfTunePublicFactory), url);
                            // PerfTuneAppLockUnavailableException from any call here is rethrown
                            // as AutoStartPerfTuneConnectException. Any other exception is logged
                            // to the event log and makes Connect return false.
                            try
                            {
                                if (exclusive)
                                {
                                    MarshalByRefObject obj_for_ip;
                                    if (signed_object != null)
                                    {
                                        obj_for_ip = signed_object;
                                    }
                                    else
                                    {
                                        obj_for_ip = this;
                                    }
                                    m_PerfTune = factory.GetPerfTuneInput(obj_for_ip);
                                    // An input with no ManualTune counts as failure, so the reader
                                    // is not fetched and the timer is not started.
                                    if (m_PerfTune.ManualTune != null)
                                    {
                                        success = true;
                                    }
                                    else
                                    {
                                        success = false;
                                    }
                                }
                                else
                                {
                                    // The non-exclusive path needs no input and goes straight to
                                    // fetching the reader.
                                    success = true;
                                }
                                
                                if (success)
                                {
                                    // Order of setup: reader, sponsor with 10-second renewal,
                                    // timer start, and factory registration with the sponsor. Only
                                    // the factory is given to the sponsor here.
                                    m_ReadOnly = factory.GetPerfTuneReadOnly();
                                    m_Sponsor = new System.Runtime.Remoting.Lifetime.ClientSponsor();
                                    m_Sponsor.RenewalTime = TimeSpan.FromMilliseconds(10000);
                                    if (m_Timer == null)
                                    {
                                        m_Timer = new System.Timers.Timer(10000);
                                    }
                                    m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TheTimer_Elapsed);
                                    m_Timer.Start();
                                    m_Factory = factory;
                                    m_Sponsor.Register((MarshalByRefObject)m_Factory);

                                    // These subscriptions let the service call
                                    // HandleOnServerDisconnect and HandleOnAutoTuningProgress
                                    // through the registered channel.
                                    m_ReadOnly.OnDisconnect += new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IPerfTuneReader, DisconnectFlags>(HandleOnServerDisconnect);
                                    m_ReadOnly.OnAutoTuningProgress += new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IPerfTuneReader, AutoTuningProgress>(HandleOnAutoTuningProgress);
                                }
                            }
                            catch (PerfTuneAppLockUnavailableException)
                            {
                                //ApplicationLockUnavailable Exception
                                throw new AutoStartPerfTuneConnectException(AutoStartPerfTuneConnectException.Types.PerfTuneApplicationLockUnavailable);
                            }
                            catch (System.Exception exp)
                            {
                                
                                success = false;
                                Intel.Utilities.ExceptionHandling.LogToEventLog(
                                    EventLogEntryType.Error,
                                    System.Reflection.Assembly.GetExecutingAssembly().FullName,
                                    Properties.Resources.FailedToConnectToPTS,
                                    exp);
                            }
                        }
                    }
                    else
                    {
                        // Reached when this instance already holds a reader. The caller must
                        // Disconnect first.
                        throw new AutoStartPerfTuneConnectException(AutoStartPerfTuneConnectException.Types.ClientAlreadyConnected);
                    }
                }
            }

            // False also covers a service that could not be started or waited for.
            return success;
        }

        #endregion

        #region OnDisconnect event

        public delegate void DelegateOnDisconnect(PerfTuneClient sender, DisconnectFlags flags);
        /// <summary>
        /// Raised by a server disconnect callback or a failed probe, never by an explicit
        /// Disconnect.
        /// </summary>
        public event DelegateOnDisconnect OnDisconnect;

        /// <summary>
        /// Called by the service over remoting. It clears the references without taking TheLock and
        /// without remote unsubscribing, then forwards the server's flags.
        /// </summary>
        public virtual void HandleOnServerDisconnect(IPerfTuneReader sender, DisconnectFlags disconnect_flags)
        {
            m_Timer.Stop();
            m_Factory = null;
            m_PerfTune = null;
            m_ReadOnly = null;
            if (OnDisconnect != null)
            {
                OnDisconnect(this, disconnect_flags);
            }
        }

        #endregion

        #region Disconnect

        /// <summary>
        /// Disconnects the Client from PerfTune
        /// </summary>
        public void Disconnect()
        {
            // Each remote step has its own try/catch, so a dead server cannot stop the local
            // references from being cleared at the end.
            lock (TheLock)
            {
                if (m_ReadOnly != null)
                {
                    try
                    {
                        // Unsubscribing first stops server callbacks from arriving while the rest
                        // of the teardown runs.
                        m_ReadOnly.OnDisconnect -= new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IPerfTuneReader, DisconnectFlags>(HandleOnServerDisconnect);
                        m_ReadOnly.OnAutoTuningProgress -= new Intel.GenericParameters.ReadOnly.DelegatePropertyChanged<IPerfTuneReader, AutoTuningProgress>(HandleOnAutoTuningProgress);
                    }
                    catch { }
                }

                if (m_PerfTune != null)
                {
                    try
                    {
                        // If ClientDisconnect throws, the timer stop, sponsor changes and
                        // ReleasePerfTuneInput in this block are all skipped.
                        m_PerfTune.ClientDisconnect();
                        m_Timer.Stop();
                        m_Timer.Elapsed -= new System.Timers.ElapsedEventHandler(TheTimer_Elapsed);
                        m_Sponsor.RenewalTime = TimeSpan.FromTicks(0);
                        m_Sponsor.Unregister((MarshalByRefObject)m_PerfTune);
                        m_Factory.ReleasePerfTuneInput(m_PerfTune);
                    }
                    catch { }
                }
                try
                {
                    // Runs for non-exclusive connections too. If this client never connected, the
                    // null sponsor throws and the exception is swallowed here.
                    m_Sponsor.Unregister((MarshalByRefObject)m_Factory);
                }
                catch { }
                // Clearing these makes IsConnected false and lets Connect be called again on this
                // instance.
                m_ReadOnly = null;
                m_PerfTune = null;
                m_Factory = null;
            }
        }

        #endregion

        #region IsConnected

        /// <summary>
        /// Makes no remote call, so it stays true until a probe failure, a server callback or
        /// Disconnect clears the reader.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return (m_ReadOnly != null);
            }
        }

        #endregion

        /// <summary>
        /// The channel must exist before Connect builds its proxies, so registration happens at
        /// construction.
        /// </summary>
        public PerfTuneClient()
        {
            _ConfigureRemoting();
        }

        public delegate void DelegateOnAutoTuningProgress(PerfTuneClient sender, AutoTuningProgress progress);
        public event DelegateOnAutoTuningProgress OnAutoTuningProgress;

        /// <summary>
        /// Forwards progress with this client as sender, on whatever remoting thread delivered it.
        /// </summary>
        public virtual void HandleOnAutoTuningProgress(IPerfTuneReader sender, AutoTuningProgress new_value)
        {
            if (OnAutoTuningProgress != null)
            {
                OnAutoTuningProgress(this, new_value);
            }
        }

        /// <summary>
        /// This function stops the infinite lifetime lease from PTS
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // With no lease expiry, the server's callbacks into this client keep reaching it for
            // as long as the process runs.
            return null;
        }
    }
}
