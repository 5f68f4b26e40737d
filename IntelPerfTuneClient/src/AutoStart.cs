/*
 * Finds the XTUSERVICE Windows service among the installed services and, on request, starts it and
 * waits until it runs, reporting each way this can fail as an AutoStartPerfTuneConnectException
 * whose kind picks a resource message. The file also defines WpfContextSwitcher, which takes an
 * event raised on any thread, such as a remoting callback, and posts it to a WPF control's
 * dispatcher before calling the handler.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Threading;
using Intel.GenericParameters.Input;
using Intel.GenericParameters.ReadOnly;
using Intel.PerfTune.Public;
using Intel.Utilities;

namespace Intel.PerfTune.Client
{
    /// <summary>
    /// Carries the kind of connect failure in ExceptionType. The message is built once in the base
    /// constructor from a resource string.
    /// </summary>
    public class AutoStartPerfTuneConnectException : Exception
    {
        public enum Types
        {
            ServiceNotInstalled,
            ServiceFailedToStart,
            ServiceUnexpectedState,
            AnotherClientWithWritePermissionsConnected,
            ClientAlreadyConnected,
            PerfTuneApplicationLockUnavailable,
        }

        public readonly Types ExceptionType;
        /// <summary>
        /// Every kind except PerfTuneApplicationLockUnavailable formats the service name into its
        /// message. ServiceUnexpectedState also adds the status, or the text "null" when none was
        /// given. Any kind not listed falls to the default message.
        /// </summary>
        private static string _GetString(Types type, ServiceControllerStatus? status)
        {
            switch (type)
            {
                case Types.ServiceFailedToStart: return string.Format(Properties.Resources.WAIT_FOR_SERVICE_FAIL_TO_LAUNCH, AutoStart.SERVICE_NAME);
                case Types.ServiceNotInstalled: return string.Format(Properties.Resources.WAIT_FOR_SERVICE_FAIL_NOT_INSTALLED, AutoStart.SERVICE_NAME);
                case Types.ServiceUnexpectedState: return string.Format(Properties.Resources.WAIT_FOR_SERVICE_FAIL_UNEXPECTED_STATE, AutoStart.SERVICE_NAME, status.HasValue ? status.Value.ToString() : "null");
                case Types.AnotherClientWithWritePermissionsConnected: return string.Format(Properties.Resources.WAIT_FOR_SERVICE_FAIL_ANOTHER_ALREADY_CONNECTED_EXCLUSIVE, AutoStart.SERVICE_NAME);
                case Types.ClientAlreadyConnected: return string.Format(Properties.Resources.WAIT_FOR_SERVICE_FAIL_ALREADY_CONNECTED, AutoStart.SERVICE_NAME);
                case Types.PerfTuneApplicationLockUnavailable: return Properties.Resources.WAIT_FOR_SERVICE_FAIL_PERFTUNE_APP_LOCK_UNAVAILABLE;
                default: return string.Format(Properties.Resources.WAIT_FOR_SERVICE_FAIL_DEFAULT, AutoStart.SERVICE_NAME);
            }
        }


        /// <summary>
        /// Only the three-argument constructor sets this, so it stays null for exceptions built
        /// with the other two.
        /// </summary>
        public readonly ServiceControllerStatus? Status = null;
        public AutoStartPerfTuneConnectException(Types exception_type) : base(_GetString(exception_type, null)) { ExceptionType = exception_type; }

        public AutoStartPerfTuneConnectException(Types exception_type, Exception inner_exception) : base(_GetString(exception_type, null), inner_exception) { ExceptionType = exception_type; }

        public AutoStartPerfTuneConnectException(Types exception_type, Exception inner_exception, ServiceControllerStatus status)
            : base(_GetString(exception_type, status), inner_exception)
        {
            ExceptionType = exception_type;
            Status = status;
        }
    }

    public static class AutoStart
    {
        /// <summary>
        /// A start attempt that fails with a Win32 native error code equal to this value is not
        /// treated as a failure.
        /// </summary>
        private const int NativeErrorCodeServiceAlreadyRunning = 1056;

        /// <summary>
        /// The XTU Service registry path
        /// </summary>
        public const string REGISTRY_ENTRY_PATH = "SOFTWARE\\Intel\\XTUservice";

        /// <summary>
        /// The XTU Service process name
        /// </summary>
        public const string SERVICE_NAME = "XTUSERVICE";


        public const string IS_CONSOLE = "IsConsole";

        public const string IS_CONSOLE_DATA = "yes";

        /// <summary>
        /// Returns true or throws; it never returns false. With launch_service false, it only
        /// checks that the service is Running and otherwise throws ServiceFailedToStart.
        /// </summary>
        public static bool WaitForService(bool launch_service)
        {
            bool service_found = false;
            bool launch = false;
            bool service_is_stopping = false;
            bool service_is_stopped = false;
            bool service_is_starting = false;
            int index = -1;
            var services = ServiceController.GetServices();
            for (int i = 0; i < services.Length; i++)
            {
                var service = services[i];
                // Upper-casing the name makes the match against SERVICE_NAME case-insensitive.
                var name = service.ServiceName.ToUpper();
                if (name == SERVICE_NAME)
                {
                    service_found = true;
                    index = i;
                    var status = service.Status;
                    switch (status)
                    {
                        // The flags stack up to plan the steps below. StopPending sets all three:
                        // wait for Stopped, then Start, then wait for Running. Stopped skips the
                        // first wait. StartPending only waits for Running. Running needs no step
                        // at all.
                        case ServiceControllerStatus.Running: launch = true; break;
                        case ServiceControllerStatus.StartPending: service_is_starting = true; break;
                        case ServiceControllerStatus.Stopped: service_is_stopped = true; service_is_starting = true; break;
                        case ServiceControllerStatus.StopPending: service_is_stopping = true; service_is_stopped = true; service_is_starting = true; break;
                        // Paused, PausePending and ContinuePending end up here and throw with the
                        // observed status.
                        default: throw new AutoStartPerfTuneConnectException(AutoStartPerfTuneConnectException.Types.ServiceUnexpectedState, null, status);//service not available and maybe not recognized
                    }
                    // Only the first matching service is used.
                    break;
                }
            }
            if (service_found)
            {
                if (launch_service)
                {
                    try
                    {
                        if (service_is_stopping)
                        {
                            // This wait has no timeout, so it blocks until the service has fully
                            // stopped.
                            services[index].WaitForStatus(ServiceControllerStatus.Stopped);
                        }

                        if (service_is_stopped)
                        {
                            try
                            {
                                services[index].Start();
                            }
                            catch (InvalidOperationException excep)
                            {
                                // A Win32 inner error with the tolerated code, for example when
                                // another process started the service first, lets execution go on
                                // to the waits. Any other code is logged and then thrown. Because
                                // the throw happens inside the outer try, the handler at the end
                                // wraps it once more as the inner exception of another
                                // ServiceFailedToStart.
                                System.ComponentModel.Win32Exception win32exe = excep.InnerException as System.ComponentModel.Win32Exception;
                                if (win32exe != null)
                                {
                                    if (win32exe.NativeErrorCode != NativeErrorCodeServiceAlreadyRunning)
                                    {
                                        ExceptionHandling.Log(EventLogEntryType.Information, String.Format("NativeErrorCode={0}", win32exe.NativeErrorCode), win32exe, null, ExceptionHandling.DefaultFileName);

                                        throw new AutoStartPerfTuneConnectException(AutoStartPerfTuneConnectException.Types.ServiceFailedToStart, excep);
                                    }
                                }
                                else
                                {
                                    throw new AutoStartPerfTuneConnectException(AutoStartPerfTuneConnectException.Types.ServiceFailedToStart, excep);
                                }
                                
                            }
                            try
                            {
                                // The service may pass StartPending before this wait observes it,
                                // so the wait ends once the service leaves Stopped. A timeout is
                                // ignored, and the Running check below decides.
                                var start_wait = Stopwatch.StartNew();
                                // WaitForStatus refreshes the cached status on each poll, so the
                                // loop condition sees changes. This Refresh covers the first
                                // check, before any wait has run. Each pass waits at most one
                                // second, and a timeout is swallowed, so the loop ends after
                                // roughly 90 seconds at most.
                                services[index].Refresh();
                                while (services[index].Status == ServiceControllerStatus.Stopped && start_wait.Elapsed < TimeSpan.FromSeconds(90))
                                {
                                    try
                                    {
                                        services[index].WaitForStatus(ServiceControllerStatus.StartPending, TimeSpan.FromSeconds(1));
                                    }
                                    catch { }
                                }
                            }
                            catch
                            {

                            }
                        }

                        if (service_is_starting)
                        {
                            // The loop alternates one-second waits for Running and for Stopped
                            // until one of them succeeds, and it has no overall limit. A service
                            // that stays in StartPending keeps it looping, about two seconds per
                            // pass. Reaching Stopped sets launch to false, which leads to the
                            // throw further down.
                            bool found = false;

                            while (!found)
                            {
                                try
                                {
                                    services[index].WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(1));
                                    launch = true;
                                    found = true;
                                }
                                catch { }

                                try
                                {
                                    services[index].WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(1));
                                    launch = false;
                                    found = true;
                                }
                                catch { }
                            }
                        }
                    }
                    catch (Exception excep)
                    {
                        // Any failure during stopping, starting or waiting is reported as
                        // ServiceFailedToStart, with the cause as the inner exception.
                        throw new AutoStartPerfTuneConnectException(AutoStartPerfTuneConnectException.Types.ServiceFailedToStart, excep);
                    }
                }
            }
            else
            {
                throw new AutoStartPerfTuneConnectException(AutoStartPerfTuneConnectException.Types.ServiceNotInstalled);
            }
            // Reached with launch false when the service ended Stopped after a start, or when no
            // start was requested and the service was not Running.
            if (!launch)
            {
                throw new AutoStartPerfTuneConnectException(AutoStartPerfTuneConnectException.Types.ServiceFailedToStart, null);
            }
            return launch;
        }
    }


    /// <summary>
    /// Deriving from MarshalByRefObject lets a remote sender call OnEventFired. Dispose clears both
    /// fields, after which events are dropped.
    /// </summary>
    public class WpfContextSwitcher<ST, DT> : MarshalByRefObject, IDisposable
    {
        private DelegatePropertyChanged<ST, DT> m_EventHandler;
        private System.Windows.Controls.Control m_Control;
        /// <summary>
        /// The control is required for its dispatcher. The handler may be null, and then posted
        /// events do nothing.
        /// </summary>
        public WpfContextSwitcher(System.Windows.Controls.Control control, DelegatePropertyChanged<ST, DT> event_handler)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            m_EventHandler = event_handler;
            m_Control = control;
        }
        public void OnEventFired(ST sender, DT data)
        {
            try
            {
                // BeginInvoke queues the call without waiting for it. After Dispose, m_Control is
                // null, so the dereference fails and the catch drops the event.
                m_Control.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new DelegatePropertyChanged<ST, DT>(_OnContextSwitch), sender, data);
            }
            catch { }
        }
        private void _OnContextSwitch(ST sender, DT new_value)
        {
            // This check matters for calls queued before Dispose that run after it.
            if (m_EventHandler != null)
            {
                m_EventHandler(sender, new_value);
            }
        }
        public void Dispose()
        {
            m_Control = null;
            m_EventHandler = null;
        }
        /// <summary>
        /// A null lease gives the remoted object an unlimited lifetime, so remoting does not
        /// collect it while the service still holds the callback.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
