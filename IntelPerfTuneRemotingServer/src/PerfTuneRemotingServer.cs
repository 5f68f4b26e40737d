/*
 * Hosts a performance-tuning engine over .NET Remoting IPC channels and tracks the clients that
 * connect to it. Start first builds the single shared engine through the nested factory. It then
 * registers that factory as a single-call well-known service and opens IPC channels limited to the
 * Administrators group; Stop tears these down in reverse order. Each remote call to the factory
 * hands out either a read-only wrapper or an exclusive write wrapper, and the write wrapper admits
 * one holder through a static counter, a manual-reset event and the application mutex. Every
 * connect and disconnect updates a shared client list and raises a static change event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Security.Principal;
using System.Text;
using System.Threading;

using Intel.GenericParameters;
using Intel.GenericParameters.ReadOnly;
using Intel.Utilities;
using static Intel.Utilities.ExceptionHandling;

using Intel.PerfTune.FullControl;
using Intel.PerfTune.Implementation;
using Intel.PerfTune.Public;
using Intel.PerfTune.ServerUtilities;

namespace Intel.PerfTune.RemotingServer
{
    /// <summary>
    /// Instance members drive start and stop, while the client list, change handlers, preferred
    /// client type and scavenger are static, so every server instance in the process shares them.
    /// </summary>
    public class PerfTuneRemotingServer
    {
        /// <summary>
        /// Receives a snapshot of every connected client plus the clients added and removed by the
        /// change that raised it; when raised by FireNumberClientsChanged, the two change lists are
        /// empty rather than null.
        /// </summary>
        public delegate void DelegateClientsChanged(ReadOnlyCollection<RemotingClient> all_clients, ReadOnlyCollection<RemotingClient> new_clients, ReadOnlyCollection<RemotingClient> disconnected_clients);

        /// <summary>
        /// Serializes engine creation and teardown within this instance; it does not guard the
        /// static client list, which is locked on the list itself.
        /// </summary>
        private object m_Lock = new object();
        protected static readonly List<RemotingClient> _TheRemotingClients = new List<RemotingClient>();
        /// <summary>
        /// Copies the list under its own lock, so callers can enumerate the result while other
        /// threads add or remove clients.
        /// </summary>
        protected static ReadOnlyCollection<RemotingClient> TheRemotingClients { get { List<RemotingClient> clients;
                                                                                       lock ( clients = _TheRemotingClients ){return new List<RemotingClient>(_TheRemotingClients).AsReadOnly();}} }

        /// <summary>
        /// Shared by the server constructor, the write wrapper's constructor and its Dispose; a
        /// monitor is reentrant, so Dispose called from inside the wrapper constructor does not
        /// deadlock on it.
        /// </summary>
        private static object TheLock = new object();
        /// <summary>
        /// Created once by the first server constructor and reused by later ones; admitted write
        /// wrappers register with it and are disposed when it reports them scavenged.
        /// </summary>
        internal static RemotedObjectScavenger TheObjectScavenger = null;

        private static DelegateClientsChanged TheClientsChangedHandlers;
        /// <summary>
        /// Filled by channel creation and emptied by channel destruction; null until Start reaches
        /// the channel phase.
        /// </summary>
        private List<IpcChannel> m_Channels;

        /// <summary>
        /// Records, per phase, whether Start completed it, so Stop undoes only the phases that
        /// succeeded.
        /// </summary>
        Dictionary<_InitPhases, bool> m_Status;
        private Dictionary<_InitPhases, bool> Status { get { return m_Status; } }
        /// <summary>
        /// Set by every server constructor, so the last server constructed decides which client
        /// type may take write access away from an existing writer.
        /// </summary>
        internal static Type ThePreferredClientType;

        /// <summary>
        /// Splits one snapshot by WriteEnabled; for three clients of which one is write-enabled,
        /// read_clients holds two, write_clients one and the returned snapshot all three, so the
        /// three counts agree with each other.
        /// </summary>
        public static ReadOnlyCollection<RemotingClient> GetRemotingClients(out ReadOnlyCollection<RemotingClient> read_clients, out ReadOnlyCollection<RemotingClient> write_clients)
        {
            ReadOnlyCollection<RemotingClient> cltz = TheRemotingClients;
            List<RemotingClient> r_cltz = new List<RemotingClient>(cltz.Count);
            List<RemotingClient> w_cltz = new List<RemotingClient>(cltz.Count);
            foreach ( RemotingClient clt in cltz )
            {
                if ( clt.WriteEnabled )
                {
                    w_cltz.Add(clt);
                }
                else
                {
                    r_cltz.Add(clt);
                }
            }
            read_clients = r_cltz.AsReadOnly();
            write_clients = w_cltz.AsReadOnly();
            return cltz;
        }

        /// <summary>
        /// The accessors are synchronized on the type because the event is static, so concurrent
        /// subscribers do not lose each other's delegates.
        /// </summary>
        public static event DelegateClientsChanged OnClientsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                TheClientsChangedHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                TheClientsChangedHandlers -= value;
            }
        }
        /// <summary>
        /// Wraps a single newly connected client as a one-element list and records no
        /// disconnections.
        /// </summary>
        internal static void FireNumberClientsChanged(RemotingClient new_client)
        {
            List<RemotingClient> ncltz = new List<RemotingClient>(1);
            ncltz.Add(new_client);
            FireNumberClientsChanged(ncltz.AsReadOnly(), null);
        }
        /// <summary>
        /// Null arguments become one empty list, so counts and handlers never see null. Additions
        /// are applied before removals; List.Remove drops only the first matching entry and ignores
        /// a client that is not present.
        /// </summary>
        internal static void FireNumberClientsChanged(ReadOnlyCollection<RemotingClient> new_clients, ReadOnlyCollection<RemotingClient> disconnected_clients)
        {
            ReadOnlyCollection<RemotingClient> dflt = new List<RemotingClient>().AsReadOnly();
            if ( new_clients == null )
            {
                new_clients = dflt;
            }
            if ( disconnected_clients == null )
            {
                disconnected_clients = dflt;
            }

            ReadOnlyCollection<RemotingClient> readers, writers;
            ReadOnlyCollection<RemotingClient> all_clients;
            List<RemotingClient> cltz;
            // Taking the snapshot inside the same lock keeps the logged counts consistent with the
            // changes just applied; the nested lock taken by the snapshot is reentrant.
            lock ( cltz = _TheRemotingClients )
            {
                foreach ( RemotingClient clt in new_clients )
                {
                    _TheRemotingClients.Add(clt);
                }
                foreach ( RemotingClient clt in disconnected_clients )
                {
                    _TheRemotingClients.Remove(clt);
                }
                all_clients = GetRemotingClients(out readers, out writers);
            }

            // Logging and handler calls happen after the lock is released, so a handler that
            // re-enters this code does not hold up client registration.
            Log(EventLogEntryType.Information, string.Format("Number of XTU Clients: total={0} read={1} write={2}, new={3}, disconnected={4}", all_clients.Count, readers.Count, writers.Count, new_clients.Count, disconnected_clients.Count));
            if ( TheClientsChangedHandlers != null )
            {
                TheClientsChangedHandlers(all_clients, new_clients, disconnected_clients);
            }
        }

        /// <summary>
        /// Fails if an engine already exists; because the engine is a static of the factory, a
        /// second server started in the same process fails here until the first has stopped.
        /// </summary>
        void _InitState(IPerfTuneInitializer pti)
        {
            lock ( m_Lock )
            {
                if ( PerfTune != null )
                {
                    throw new ApplicationException("An instance of remoted PerfTune objects already exists.");
                }

                //the one and only single call server object responsible for initial manufacture of perftune objects
                new _PerfTuneFactory();
                // Constructing the factory is what creates the static engine, so the PerfTune
                // property is non-null from here on.
                pti.InitRemotingBoundary(PerfTune.ManualTune, PerfTune.HardwareMonitor, PerfTune.AutoTune);

                // These run before the boot clone below is taken, so the clone is made from the
                // state they leave.
                PerfTune.FinishedInitialization();
                PerfTune.ManualTune.UpdateDirtyFlags();

                //Capture a copy of the initial roots since Live roots can be changed after boot
                PerfTune.StateAtBoot = PerfTune.ManualTune.CloneAsStateAtBoot();
                ((IManualTuneProperty) PerfTune.StateAtBoot).SetToReadOnly(true);
                // Profile change registration is the last step, after the read-only boot snapshot
                // exists.
                pti.RegisterProfileChange(PerfTune.ManualTune);
            }
        }
        /// <summary>
        /// Clearing the static engine lets a later Start pass the duplicate-instance check in
        /// _InitState.
        /// </summary>
        void _UninitState()
        {
            lock ( m_Lock )
            {
                _PerfTuneFactory.ThePerfTune = null;
            }
        }
        /// <summary>
        /// SingleCall mode creates a fresh _PerfTuneFactory for each remote call, under a URI equal
        /// to the interface's full type name. The Administrators group is resolved from its
        /// well-known SID to an account name, so it matches on systems that use a localized group
        /// name.
        /// </summary>
        void _CreateAndRegisterChannels()
        {
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(_PerfTuneFactory), typeof(IPerfTunePublicFactory).ToString(), WellKnownObjectMode.SingleCall);

            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

            m_Channels = new List<IpcChannel>();
            // One dictionary serves all channels; only the name and port name keys are overwritten
            // on each pass.
            ListDictionary properties = new ListDictionary();
            properties[PerfTuneChannelConfig.authorizedGroupName] = sid.Translate(typeof(NTAccount)).ToString();
            properties[PerfTuneChannelConfig.connectionTimeout] = PerfTuneChannelConfig.ConnectionTimeoutValue;
            properties[PerfTuneChannelConfig.priority] = PerfTuneChannelConfig.PriorityValue;
            properties[PerfTuneChannelConfig.secure] = PerfTuneChannelConfig.SecureValue;
            properties[PerfTuneChannelConfig.suppressChannelData] = PerfTuneChannelConfig.SuppressChannelDataValue;
            properties[PerfTuneChannelConfig.tokenImpersonationLevel] = PerfTuneChannelConfig.tokenImpersonationLevelValue;
            // The bound is inclusive, so a MaxChannels of 3 yields four channels named 0 to 3; a
            // value that is not an integer makes int.Parse throw, which Start wraps.
            for ( int max = int.Parse(PerfTuneChannelConfig.MaxChannels), i = 0 ; i <= max ; i++ )
            {
                properties[PerfTuneChannelConfig.name] = i.ToString();
                // Joins the configured base name, separator and channel index, so channel 2
                // listens on the base name followed by the separator and 2.
                properties[PerfTuneChannelConfig.portName] = new StringBuilder().AppendFormat("{0}{1}{2}", PerfTuneChannelConfig.PortNameValue, PerfTuneChannelConfig.PortNameSeparator, properties[PerfTuneChannelConfig.name]).ToString();
                properties[PerfTuneChannelConfig.typeFilterLevel] = PerfTuneChannelConfig.typeFilterLevelValue;

                // The formatter sink providers get only the key they take; Mono's refuse the channel's keys.
                ListDictionary formatter_properties = new ListDictionary();
                formatter_properties[PerfTuneChannelConfig.typeFilterLevel] = PerfTuneChannelConfig.typeFilterLevelValue;
                BinaryClientFormatterSinkProvider cprov = new BinaryClientFormatterSinkProvider(formatter_properties, null);
                BinaryServerFormatterSinkProvider sprov = new BinaryServerFormatterSinkProvider(formatter_properties, null);

                IpcChannel channel = new IpcChannel(properties, cprov, sprov);
                // The secure flag is parsed from the same configured string placed in the channel
                // properties.
                ChannelServices.RegisterChannel(channel, bool.Parse(PerfTuneChannelConfig.SecureValue));
                m_Channels.Add(channel);
            }
        }
        /// <summary>
        /// Each channel stops listening before it is unregistered; the list is then emptied so a
        /// repeated call does nothing.
        /// </summary>
        void _DestroyChannels()
        {
            foreach ( IpcChannel chnl in m_Channels )
            {
                chnl.StopListening(null);
                ChannelServices.UnregisterChannel(chnl);
            }
            m_Channels.Clear();
        }

        /// <summary>
        /// Runs the phases in order, recording each outcome in m_Status; a phase failure is
        /// rethrown wrapped in an ApplicationException after its finally block records false.
        /// </summary>
        public bool Start(IPerfTuneInitializer pti)
        {
            bool status = true;
            // A fresh dictionary on each Start means a phase absent from it was never attempted.
            m_Status = new SerializableDictionary<_InitPhases, bool>();

            //1. Init State
            try
            {
                if ( status )
                {
                    _InitState(pti);
                }
            }
            catch ( Exception ex )
            {
                status = false;
                throw new ApplicationException("Remoting Server failed to initialize remoted objects", ex);
            }
            finally
            {
                m_Status[_InitPhases.State] = status;
            }

            //2. Create and register channels
            try
            {
                if ( status )
                {
                    _CreateAndRegisterChannels();
                }
            }
            catch ( Exception ex )
            {
                status = false;
                throw new ApplicationException("Remoting Server failed to create/register remoting channels", ex);
            }
            finally
            {
                m_Status[_InitPhases.Channels] = status;
            }

            //3. cleanup
            if ( !status )
            {
                Stop();
            }
            return status;            
        }

        /// <summary>
        /// Undoes phases in reverse of Start, so channels stop accepting calls before the engine
        /// they serve is cleared; each step runs only if m_Status marks its phase successful.
        /// </summary>
        public void Stop()
        {
            //2. Destroy channels
            try
            {
                if ( m_Status[_InitPhases.Channels] )
                {
                    _DestroyChannels();
                }
            }
            catch ( Exception ex )
            {
                throw new ApplicationException("Failed to destroy registered channels", ex);
            }

            //1. Uninit state
            try
            {
                if ( m_Status[_InitPhases.State] )
                {
                    _UninitState();
                }
            }
            catch ( Exception ex )
            {
                throw new ApplicationException("Failed to uninitialize state", ex);
            }
        }

        /// <summary>
        /// Reads the factory's static engine, so every server instance in the process sees the same
        /// object.
        /// </summary>
        public IPerfTune PerfTune { get { return _PerfTuneFactory.ThePerfTune; } }
        /// <summary>
        /// A read-only view over the live list, not a copy, so it reflects later channel
        /// destruction.
        /// </summary>
        public ReadOnlyCollection<IpcChannel> Channels { get { return m_Channels.AsReadOnly(); } }

        enum _InitPhases
        {
            Config, State, Channels
        }

        /// <summary>
        /// Only the first construction creates the scavenger, under TheLock, with the shared
        /// wrapper timeout.
        /// </summary>
        public PerfTuneRemotingServer(Type preferred_client_type)
        {
            ThePreferredClientType = preferred_client_type;
            lock ( TheLock )
            {
                if ( TheObjectScavenger == null )
                {
                    TheObjectScavenger = new RemotedObjectScavenger(BaseMultiObjectWrapper.TheTimeout);
                }
            }
        }

        #region Client Management
        /// <summary>
        /// Marshalled by reference and exposed as the single-call service; its statics hold the one
        /// engine and the write-access state shared across all calls.
        /// </summary>
        class _PerfTuneFactory
            : MarshalByRefObject, IPerfTunePublicFactoryEx
        {
            /// <summary>
            /// Created lazily by the first factory constructor and cleared by the server's
            /// teardown.
            /// </summary>
            public static IPerfTune ThePerfTune = null;
            /// <summary>
            /// Also serves as the lock object for lazy engine creation in the constructor.
            /// </summary>
            public static ClientSponsor TheSponsor = new ClientSponsor();

            /// <summary>
            /// Gives one client at a time write access: construction either claims the slot or
            /// throws, and Dispose frees it and signals the event that constructors wait on.
            /// </summary>
            class _PerfTuneInputWrapper
                : RemotableObjectWithEvents, IPerfTuneInput, IDisposable
            {
                private IPerfTuneInput m_Instance;
                /// <summary>
                /// Static so the scavenger subscription is made once for all wrappers.
                /// </summary>
                private static bool Subscribed = false;
                /// <summary>
                /// Set when the client itself asks to disconnect, so Dispose skips sending it a
                /// server-side disconnect.
                /// </summary>
                private bool m_ClientDisconnect = false;
                /// <summary>
                /// Count of admitted writers; construction admits a newcomer when it is zero or
                /// when the previous writer has just been disposed.
                /// </summary>
                static int TheCount = 0;
                /// <summary>
                /// Starts signaled; reset when a writer is admitted and set by Dispose or by the
                /// admission checks, and the constructor waits on it before deciding.
                /// </summary>
                static ManualResetEvent TheMRE = new ManualResetEvent(true);
                bool m_IsDisposed = false;

                /// <summary>
                /// The current writer's client object, probed by the next constructor to see
                /// whether that client is still reachable.
                /// </summary>
                static MarshalByRefObject TheExclusiveClient = null;
                static _PerfTuneInputWrapper TheCurrentWrapper = null;

                /// <summary>
                /// Reads the count without the lock, so the answer can change before the caller
                /// acts on it.
                /// </summary>
                public static bool IsPerfTuneInputAvailable()
                {
                    return TheCount == 0;
                }

                /// <summary>
                /// Decides admission under TheLock. If a writer exists, its client is probed: a
                /// failing probe disposes that writer and admits the newcomer; a reachable client
                /// is evicted only when the newcomer's type equals the preferred type; otherwise
                /// the non-zero count declines the newcomer.
                /// </summary>
                public _PerfTuneInputWrapper(PerfTuneWrapper instance, MarshalByRefObject client_object, Type preferred_client_type)
                {
                    // Sets up the lease now, while it is still in its initial state.
                    InitializeLifetimeService();

                    // Reading the type first makes a null client_object fail before any shared
                    // state changes.
                    Type clt_type = client_object.GetType();
                    lock ( TheLock )
                    {
                        if ( !Subscribed )
                        {
                            // The handler is bound to the first wrapper but acts only on the
                            // object passed to it, so later wrappers rely on the same
                            // subscription.
                            TheObjectScavenger.OnScavenged += TheObjectScavenger_OnScavenged;
                            Subscribed = true;
                        }

                        bool valid = true;
                        if ( TheExclusiveClient != null )
                        {
                            try
                            {
                                try
                                {
                                    // The lease itself is not used; only whether this call throws
                                    // matters, and an exception is taken to mean the client can no
                                    // longer be reached.
                                    ILease lease = (ILease) TheExclusiveClient.GetLifetimeService();
                                }
                                catch
                                {
                                    TheCurrentWrapper.Dispose();
                                    valid = false;
                                }
                                
                                if ( valid )
                                {
                                    if ( clt_type.Equals(preferred_client_type) )
                                    {
                                        TheMRE.Reset();
                                        TheCurrentWrapper.Dispose();
                                        valid = false;
                                    }
                                    else if ( valid )
                                    {
                                        TheMRE.Set();
                                    }
                                }
                            }
                            catch
                            {
                                // If disposing or the type check throws, the newcomer is judged by
                                // the count alone.
                                valid = true;
                            }
                        }
                        if ( !valid )
                        {
                            TheMRE.Set();
                        }
                        // int.MaxValue milliseconds is about 24.8 days, so the wait effectively
                        // lasts until the event is signaled.
                        TheMRE.WaitOne(int.MaxValue, false);
                        // !valid admits the newcomer even though the count check alone might not,
                        // because the previous writer was just disposed.
                        if ( TheCount == 0 || !valid )
                        {
                            Log(EventLogEntryType.Information, "Input Wrapper Construction: APPROVED");

                            // Reset marks the slot as taken until Dispose sets the event again.
                            TheMRE.Reset();
                            TheCount++;
                            m_Instance = instance;

                            // Registered so that a scavenged notification for this object reaches
                            // the handler below and disposes it.
                            TheObjectScavenger.RegisterObject(this);
                            TheExclusiveClient = client_object;
                            TheCurrentWrapper = this;
                        }
                        else
                        {
                            Log(EventLogEntryType.Information, "Input Wrapper Construction: DECLINED");
                            // Never a writer: its finalizer must not release the writer's lock and clients.
                            GC.SuppressFinalize(this);

                            throw new InvalidOperationException("Cannot instantiate multiple instances. Currently " + TheCount + " instances exist.");
                        }
                    }
                }

                /// <summary>
                /// Every object of this wrapper type that the scavenger reports is disposed,
                /// whichever wrapper holds the subscription; other object types are ignored.
                /// </summary>
                private void TheObjectScavenger_OnScavenged(RemotedObjectScavenger sender, MarshalByRefObject scavenged)
                {
                    _PerfTuneFactory._PerfTuneInputWrapper client = scavenged as _PerfTuneFactory._PerfTuneInputWrapper;
                    if ( client != null )
                    {
                        Log(EventLogEntryType.Information, string.Format("XTU Write Client scavenged"));
                        client.Dispose();
                    }
                }

                /// <summary>
                /// Lease values are set only in the Initial state, since an active lease refuses
                /// changes. Initial time and sponsorship timeout both equal the shared timeout, and
                /// a renew-on-call time of zero means calls do not extend the lease.
                /// </summary>
                public override object InitializeLifetimeService()
                {
                    ILease lease = (ILease) base.InitializeLifetimeService();
                    if ( lease != null && lease.CurrentState == LeaseState.Initial )
                    {
                        lease.InitialLeaseTime = TimeSpan.FromMilliseconds(BaseMultiObjectWrapper.TheTimeout);
                        lease.SponsorshipTimeout = TimeSpan.FromMilliseconds(BaseMultiObjectWrapper.TheTimeout);
                        lease.RenewOnCallTime = TimeSpan.FromMilliseconds(0);
                    }
                    return lease;
                }

                /// <summary>
                /// Releases the slot if the client never disposed the wrapper; Dispose catches its
                /// own exceptions, so the finalizer does not throw.
                /// </summary>
                ~_PerfTuneInputWrapper()
                {
                    Dispose();
                }

                #region IPerfTuneReader Interface Setup
                /// <summary>
                /// Reader members forward straight to the wrapped object, which Dispose sets to
                /// null.
                /// </summary>
                IManualTuneReader IPerfTuneReader.StateAtBoot { get { return m_Instance.StateAtBoot; } }
                IManualTuneReader IPerfTuneReader.ManualTune { get { return m_Instance.ManualTune; } }
                IPerfTuneReaderStatistics IPerfTuneReader.Statistics { get { return m_Instance.Statistics; } }
                IHardwareMonitorReader IPerfTuneReader.HardwareMonitor { get { return m_Instance.HardwareMonitor; } }

                AutoTuningProgress IPerfTuneReader.AutoTuneProgress { get { return m_Instance.AutoTuneProgress; } }
                bool IPerfTuneReader.AutoTuningInProgress { get { return m_Instance.AutoTuningInProgress; } }

                IDictionary<string, IComparable> IPerfTuneReader.GetSystemStateSnapshot()
                {
                    return m_Instance.GetSystemStateSnapshot();
                }

                /// <summary>
                /// Keeps a local copy of disconnect subscribers so Dispose can notify them itself.
                /// </summary>
                event DelegatePropertyChanged<IPerfTuneReader, DisconnectFlags> m_OnDisconnect;
                event DelegatePropertyChanged<IPerfTuneReader, DisconnectFlags> IPerfTuneReader.OnDisconnect
                {
                    add
                    {
                        m_OnDisconnect += value;
                        // Subscribers are also added to the wrapped object, so they also hear
                        // disconnects that it raises.
                        m_Instance.OnDisconnect += value;
                    }
                    remove
                    {
                        m_OnDisconnect -= value;
                        m_Instance.OnDisconnect -= value;
                    }
                }
                event DelegatePropertyChanged<IPerfTuneReader, AutoTuningProgress> IPerfTuneReader.OnAutoTuningProgress
                {
                    add
                    {
                        m_Instance.OnAutoTuningProgress += value;
                    }
                    remove
                    {
                        m_Instance.OnAutoTuningProgress -= value;
                    }
                }
                event DelegatePropertyChanged<IPerfTuneReader, bool> IPerfTuneReader.OnAutoTuningInProgress
                {
                    add
                    {
                        m_Instance.OnAutoTuningInProgress += value;
                    }
                    remove
                    {
                        m_Instance.OnAutoTuningInProgress -= value;
                    }
                }
                #endregion

                #region IPerfTuneInput Interface Setup
                IAutoTuneInput IPerfTuneInput.AutoTune { get { return m_Instance.AutoTune; } }
                IManualTuneInput IPerfTuneInput.ManualTune { get { return m_Instance.ManualTune; } }

                void IPerfTuneInput.AutoTuneStartStop()
                {
                    Log(EventLogEntryType.Information, "AUTO_TUNE_START_STOP request received");
                    m_Instance.AutoTuneStartStop();
                }
                /// <summary>
                /// Each request is logged before forwarding so the event log shows the order of
                /// client actions.
                /// </summary>
                long IPerfTuneInput.CommitManualTune()
                {
                    Log(EventLogEntryType.Information, "COMMIT request received");
                    return m_Instance.CommitManualTune();
                }
                long IPerfTuneInput.ApplyManualTune()
                {
                    Log(EventLogEntryType.Information, "APPLY request received");
                    return m_Instance.ApplyManualTune();
                }
                void IPerfTuneInput.ClientDisconnect()
                {
                    Log(EventLogEntryType.Information, "CLIENT_DISCONNECT request received");
                    // Set before Dispose so the client that asked to leave is not sent a shutdown
                    // disconnect.
                    m_ClientDisconnect = true;
                    Dispose();
                }

                public void ResetAutoTuneResumeDelay()
                {
                    Log(EventLogEntryType.Information, "RESET_AUTO_TUNE_RESUME_DELAY request received");
                    m_Instance.ResetAutoTuneResumeDelay();
                }

                event DelegatePropertyChanged<IPerfTuneInput, IApplyCommitTransaction> IPerfTuneInput.OnApplyCommitTransactionComplete
                {
                    add
                    {
                        m_Instance.OnApplyCommitTransactionComplete += value;
                    }
                    remove
                    {
                        m_Instance.OnApplyCommitTransactionComplete -= value;
                    }
                }
                #endregion

                #region IDispose Interface Cleanup
                /// <summary>
                /// Returns at once after the first call through m_IsDisposed. Under TheLock it
                /// announces shutdown and releases the application mutex; for an admitted writer it
                /// then notifies subscribers, lowers the count and signals the event, and at a
                /// count of zero disconnects the wrapped object and clears the exclusive client.
                /// </summary>
                public void Dispose()
                {
                    if ( m_IsDisposed )
                    {
                        return;
                    }

                    try
                    {
                        lock ( TheLock )
                        {
                            Log(EventLogEntryType.Information, "Input Wrapper Dispose");

                            ServiceInitShutdownNotice.SendShutdownNotice();
                            // Pairs with the mutex acquisition in GetPerfTuneInput.
                            PerfTuneAppMutex.ReleaseLock();

                            m_IsDisposed = true;

                            if ( m_Instance != null )
                            {
                                if ( !m_ClientDisconnect )
                                {
                                    // Subscribers receive the service-shutdown disconnect flag,
                                    // with this wrapper as the sender.
                                    this._ExecuteMulticastDelegates<IPerfTuneReader, DisconnectFlags, object>(this, m_OnDisconnect, m_Instance, (RemotableObjectWithEvents) m_Instance, DisconnectFlags.ServerOutOfRange_XtuServiceShutdown, null, null);
                                }

                                TheCount--;
                                if ( TheCount == 0 )
                                {
                                    m_Instance.ClientDisconnect();
                                    TheExclusiveClient = null;
                                }
                                m_Instance = null;
                                TheMRE.Set();
                            }
                        }
                        // Wrapper cleanup and the change event run after TheLock is released, so
                        // change handlers do not run while it is held.
                        var disconnected = BaseMultiObjectWrapper.CleanupWrapperObjects();
                        FireNumberClientsChanged(null, disconnected.AsReadOnly());
                    }
                    catch ( Exception ex )
                    {
                        // Errors are logged, not rethrown, because Dispose also runs from the
                        // finalizer and the scavenger handler.
                        Log(EventLogEntryType.Error, "Input Wrapper Dispose: uncaught exception", ex);
                    }
                }
                #endregion
            }

            /// <summary>
            /// SingleCall mode runs this on every remote call; the lock keeps the shared engine
            /// from being created twice.
            /// </summary>
            public _PerfTuneFactory()
            {
                lock ( TheSponsor )
                {
                    if ( ThePerfTune == null )
                    {
                        ThePerfTune = PerfTuneFactory.CreatePerfTune();
                    }
                }
            }


            /// <summary>
            /// Write access first needs the application mutex; the wrapper constructor then applies
            /// the single-writer rule. The client is recorded and the change event raised only
            /// after the wrapper is built, so a declined client is not counted.
            /// </summary>
            IPerfTuneInput IPerfTunePublicFactory.GetPerfTuneInput(MarshalByRefObject client_object)
            {
                IPerfTuneInput rval = null;

                Log(EventLogEntryType.Information, "CLIENT_CONNECT (ReadOnly=false): Requesting...");

                if ( PerfTuneAppMutex.AcquireLock() ) //APP Mutex doesn't get rid of the race condition in the _PerfTuneInputWrapper constructor... we're still using that mechanism as a second check.
                {
                    ServiceInitShutdownNotice.SendInitializationNotice();
                    RemotingClient clt = new RemotingClient(client_object, true); 
                    rval = new _PerfTuneInputWrapper(new PerfTuneWrapper(true, ThePerfTune, clt), client_object, ThePreferredClientType); //the constructor throws a InvalidOperationException if more than one instance is created
                    FireNumberClientsChanged(clt);
                }
                else
                {
                    Log(EventLogEntryType.Error, "CLIENT_CONNECT (ReadOnly=false): Connection Failed, Perf-Tune App Lock not Available.");
                    throw new PerfTuneAppLockUnavailableException();
                }

                Log(EventLogEntryType.Information, "CLIENT_CONNECT (ReadOnly=false): EXIT");
                return rval;
            }

            IPerfTuneReader IPerfTunePublicFactory.GetPerfTuneReadOnly()
            {
                // The parameterless form passes a null client object.
                return ((IPerfTunePublicFactoryEx) this).GetPerfTuneReadOnly(null);
            }
            /// <summary>
            /// Read-only access takes neither the mutex nor the writer count, so several readers
            /// may connect; each is recorded as a non-write client.
            /// </summary>
            IPerfTuneReader IPerfTunePublicFactoryEx.GetPerfTuneReadOnly(MarshalByRefObject client_object)
            {
                Log(EventLogEntryType.Information, "CLIENT_CONNECT (ReadOnly=true): Requesting...");
                RemotingClient clt = new RemotingClient(client_object, false);
                var rval = new PerfTuneWrapper(false, ThePerfTune, BaseMultiObjectWrapper.TheTimeout, clt);
                FireNumberClientsChanged(clt);

                Log(EventLogEntryType.Information, "CLIENT_CONNECT (ReadOnly=true): APPROVED/EXIT");
                return rval;
            }

            /// <summary>
            /// True only while no writer is admitted.
            /// </summary>
            bool IPerfTunePublicFactory.IsExclusiveWriteAccessAvailable { get { return _PerfTuneInputWrapper.IsPerfTuneInputAvailable(); } }

            void IPerfTunePublicFactory.ReleasePerfTuneInput(IPerfTuneInput perftune)
            {
                // Only this server's own write wrappers are disposed; any other implementation, or
                // null, is ignored.
                _PerfTuneInputWrapper rls = perftune as _PerfTuneInputWrapper;
                if ( rls != null )
                {
                    rls.Dispose();
                }
            }

            /// <summary>
            /// A null lease keeps the factory alive for the lifetime of the application domain.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
        #endregion
    }
}
