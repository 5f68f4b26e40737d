/*
 * Runs hardware command messages on one dedicated background thread and forwards their results to
 * callbacks on the thread pool. SendMessage pushes a message with a priority into a
 * PrioritizedQueue. Each pass of the worker loop takes at most one message and calls its
 * ProcessHardwareCommand. It hands any exception plus the message's ExceptionContext to the
 * exception handler, or logs it, and then sleeps 50 ms, until Shutdown sets the stop flag. The
 * static RespondWithContextSwitch side does not depend on any instance: it queues callback calls
 * under a shared lock and keeps a single thread-pool drain that invokes them one by one in queue
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Intel.PerfTune.CommonDefs;
using Intel.PerfTune.ServerUtilities;
using Intel.PerfTune.Config;
using System.Diagnostics;

namespace Intel.PerfTune.HardwareAbstraction
{
    /// <summary>
    /// This object handles asynchronous commands/messages.  
    /// 
    /// Each command contains the handler that will be called
    /// to process and return results, errors, etc.
    /// </summary>
    public class HardwareCommandProcessor
    {

        /// <summary>
        /// Filled by SendMessage from any caller thread and emptied only by _HwMessageProcessor, in
        /// the order RetrieveMessage gives.
        /// </summary>
        protected PrioritizedQueue<IHardwareCommandMessage> m_HwAbstractionQueue;
        protected Thread m_MessageProcessorThread;
        /// <summary>
        /// Set to true by Shutdown and tested at the top of each loop pass, so the worker stops
        /// only after it finishes its current command and its 50 ms sleep.
        /// </summary>
        protected bool m_Shutdown;
        protected Dictionary<EventId, IHardwareCommandMessage> m_IncompleteCommandList;
        protected object m_IncompleteCommandLock = new object();
        /// <summary>
        /// Receives each processing exception together with the failing message's ExceptionContext;
        /// the constructor rejects null.
        /// </summary>
        protected ExceptionHandler m_VdExceptionHandler = null;

        #region Constructor/Destructor region
        /// <summary>
        /// Constructor for HardwareCommandProcessor
        /// </summary>
        public HardwareCommandProcessor(ExceptionHandler vdExceptionHandler)
        {
            if (vdExceptionHandler == null) throw new ArgumentNullException("vdExceptionHandler");
            m_VdExceptionHandler = vdExceptionHandler;

            m_HwAbstractionQueue = new PrioritizedQueue<IHardwareCommandMessage>();

            // Hardware commands are processed on a dedicated thread
            m_MessageProcessorThread = new Thread(_HwMessageProcessor);
            m_MessageProcessorThread.Name = "HardwareCommandProcessorThread";
            m_Shutdown = false;
            // The thread starts inside the constructor, so messages sent right after construction
            // are picked up without a separate start call.
            m_MessageProcessorThread.Start();
        }

        /// <summary>
        /// Requests the processor to stop sending messages
        /// </summary>
        /// <remarks>
        /// By default, gives the thread 250 ms to shutdown before attempting to terminate it.
        /// </remarks>
        public void Shutdown()
        {
            bool stopped = false;

            m_Shutdown = true;

            // Join waits up to 250 ms; a worker still inside a long command or its sleep may not
            // finish in time, and in that case it is aborted.
            stopped = m_MessageProcessorThread.Join(250);
            if (!stopped) 
            { // Thread didn't respond.  Terminate it...
                m_MessageProcessorThread.Abort();
            }
        }
        #endregion  // Constructor/Destructor region

        #region SendMessage Region
        /// <summary>
        /// Sends a message to the hardware queue. Will be 
        /// dispatched when it reaches the front of the queue.
        /// </summary>
        public void SendMessage(IHardwareCommandMessage hwCmd, MessagePriority priority)
        {
            // Any failure from the queue surfaces as a plain Exception with a fixed message,
            // without the original exception attached as inner exception.
            try
            {
                m_HwAbstractionQueue.SendMessage(hwCmd, priority);
            }
            catch
            {
                throw new Exception("Could not send a message to the Hardware Abstraction Queue.");
            }
        }

        #endregion  // SendMessage Region


        #region Hardware Action Processing Region

        /// <summary>
        /// Background thread.
        /// Processes the messages in the hardware queue.
        /// </summary>
        protected void _HwMessageProcessor()
        {
            IHardwareCommandMessage msg;
            List<Exception> exceptionTracker = null;

            // Command failures are caught inside each pass; only something thrown outside that
            // handling reaches the outer catch, which logs it and ends the thread.
            try
            {
                while (!m_Shutdown)
                {
                    // Track exceptions...
                    exceptionTracker = new List<Exception>();
                    // msg is reset each pass, so a failure inside RetrieveMessage reports a null
                    // context and id rather than the previous message's.
                    msg = null;

                    // An empty queue goes straight to the sleep; RetrieveMessage can still yield
                    // null, which is then skipped.
                    if (m_HwAbstractionQueue.Count > 0)
                    {
                        try
                        {
                            // Remove next message from queue...
                            msg = m_HwAbstractionQueue.RetrieveMessage();
                            // The explicit interface cast reaches the message's
                            // ProcessHardwareCommand; the base class version throws, which lands
                            // in the catch below like any other command failure.
                            if (msg != null)
                            {
                                ((IHardwareCommandProcessor)msg).ProcessHardwareCommand();
                            }
                        }
                        catch (Exception e1)
                        {
                            // The handler runs on this worker thread; if it throws too, that
                            // second exception is logged and the loop carries on.
                            if (m_VdExceptionHandler != null)
                            {
                                try
                                {
                                    m_VdExceptionHandler(e1, (msg == null) ? null : msg.ExceptionContext);
                                }
                                catch (Exception e2)
                                {
                                    StringBuilder ErrorMessage = new StringBuilder();
                                    // Without a retrieved message, the log text carries
                                    // Int64.MinValue cast to EventId as the id.
                                    ErrorMessage.AppendFormat(Properties.Resources.UnableToForwardResultError, (msg == null) ? (EventId)Int64.MinValue : msg.Id);
                                    exceptionTracker.Add(e2);
                                    Utilities.ExceptionHandling.Log(EventLogEntryType.Error, ErrorMessage.ToString(), exceptionTracker, Utilities.ExceptionHandling.DefaultAppName, Utilities.ExceptionHandling.DefaultFileName);
                                }
                            }
                            else
                            {
                                StringBuilder ErrorMessage = new StringBuilder();
                                ErrorMessage.AppendFormat(Properties.Resources.UnableToForwardResultError, (msg == null) ? (EventId)Int64.MinValue : msg.Id);
                                exceptionTracker.Add(e1);
                                Utilities.ExceptionHandling.Log(EventLogEntryType.Error, ErrorMessage.ToString(), exceptionTracker, Utilities.ExceptionHandling.DefaultAppName, Utilities.ExceptionHandling.DefaultFileName);
                            }
                        }
                    }

                    // The sleep follows every pass, busy or idle, so at most one message is
                    // handled per 50 ms plus its processing time, about 20 per second at best.
                    Thread.Sleep(50);
                }
            }
            catch (Exception e0)
            {
                // exceptionTracker holds only the current pass's list, so exceptions logged in
                // earlier passes are not repeated here.
                exceptionTracker.Add(e0);
                Utilities.ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.UnexpectedError, exceptionTracker, Utilities.ExceptionHandling.DefaultAppName, Utilities.ExceptionHandling.DefaultFileName);
            }
        }
        #endregion // Hardware Action Processing Region

        #region Response Forwarding Method Region
        /// <summary>
        /// Snapshot of one callback call, kept so the callback can run later on a thread-pool
        /// thread with the same arguments.
        /// </summary>
        struct _RespondWithContextSwitch
        {
            public HardwareCommandResponse Callback;
            public IHardwareCommandMessage Sender;
            public EventId EventId;
            public ErrorTypes Status;
            public object ReturnValue;
            public Exception ErrorInfo;

            public _RespondWithContextSwitch(HardwareCommandResponse callback, IHardwareCommandMessage sender, EventId Id, ErrorTypes status, object ReturnValue, Exception ErrorInfo)
            {
                this.Callback = callback;
                this.Sender = sender;
                this.EventId = Id;
                this.Status = status;
                this.ReturnValue = ReturnValue;
                this.ErrorInfo = ErrorInfo;
            }
        }

        /// <summary>
        /// Static, so the queue, its lock and the drain flag are shared by all processor instances
        /// and by callers that never create one.
        /// </summary>
        private static Queue<_RespondWithContextSwitch> _ResponseQueue = new Queue<_RespondWithContextSwitch>();
        private static ReaderWriterLock _ResponseQueueLock = new ReaderWriterLock();
        /// <summary>
        /// True while a drain is scheduled or running. Read and written only under _ResponseQueueLock.
        /// </summary>
        private static bool _DrainScheduled = false;

        public static void RespondWithContextSwitch(HardwareCommandResponse callback, IHardwareCommandMessage sender, EventId Id, ErrorTypes status, object ReturnValue, Exception ErrorInfo)
        {
            // No callback with an error status or an ErrorInfo throws HardwareException wrapping
            // ErrorInfo. No callback with NoErrors and no ErrorInfo drops the response silently.
            // Otherwise the call is queued, and this method returns without waiting for the
            // callback.
            if (callback == null && (status != ErrorTypes.NoErrors || ErrorInfo != null))
            {
                //Not allowed... We're going to swallow a new exception!  Throw a new HardwareException with
                // the caught exception as an inner exception.
                throw new HardwareException("No callback specified for reporting an error", ErrorInfo);
            }
            else if (callback != null)
            {
                // Holding the writer lock makes the enqueue and the _DrainScheduled check one
                // step, so two callers cannot both see false and schedule two drains.
                _ResponseQueueLock.AcquireWriterLock(Int32.MaxValue);
                try
                {
                    _ResponseQueue.Enqueue(new _RespondWithContextSwitch(callback, sender, Id, status, ReturnValue, ErrorInfo));

                    // A drain is scheduled only when none is scheduled or running. A
                    // running drain loops until the queue is empty, so it picks up later items.
                    if (!_DrainScheduled) { ThreadPool.QueueUserWorkItem(_ContextSwitchAndRespond); _DrainScheduled = true; }
                }
                finally { _ResponseQueueLock.ReleaseWriterLock(); }
            }
        }

        /// <summary>
        /// Callbacks run on a thread-pool thread, not inline in RespondWithContextSwitch. Only one
        /// drain is scheduled or running at a time, so callbacks run one at a time, in queue order.
        /// </summary>
        private static void _ContextSwitchAndRespond(object ignored)
        {
            try
            {
                // The flag stays true for the whole drain and is cleared under the lock in the
                // outer finally, so a concurrent enqueue either happens before the clear and is
                // drained by this loop, or after it and schedules a new drain.
                _ResponseQueueLock.AcquireWriterLock(Int32.MaxValue);
                try
                {
                    while (_ResponseQueue.Count > 0)
                    {
                        // Starting from a default struct means a failed Dequeue leaves Callback
                        // null, so nothing is invoked for that pass.
                        _RespondWithContextSwitch args = new _RespondWithContextSwitch();

                        try { args = _ResponseQueue.Dequeue(); }
                        catch (Exception ex) { args.Callback = null; Utilities.ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.FAIL_DequeueResponse, ex, Utilities.ExceptionHandling.DefaultAppName, Utilities.ExceptionHandling.DefaultFileName); }

                        // Release the lock while we invoke the callback
                        _ResponseQueueLock.ReleaseWriterLock();
                        // While the callback runs unlocked, other threads can keep enqueueing;
                        // they find _DrainScheduled true and leave their items to this loop, which
                        // takes the lock again in the finally and rechecks Count.
                        try
                        {
                            try
                            {
                                if (args.Callback != null)
                                {
                                    args.Callback(args.Sender, args.Status, args.ReturnValue, args.ErrorInfo);
                                }
                            }
                            catch (Exception e1)
                            {
                                // A throwing callback is logged with its event id, status and
                                // return value, or NULL when there is none, and the loop moves on
                                // to the next item.
                                String argsString;
                                if (args.ReturnValue != null)
                                    argsString = @"EventId: " + args.EventId + @" | ItemId: " + args.EventId + @" | Status: " + args.Status + @" | Return Value: " + args.ReturnValue;
                                else
                                    argsString = @"EventId: " + args.EventId + @" | ItemId: " + args.EventId + @" | Status: " + args.Status + @" | Return Value: " + @"NULL";

                                Utilities.ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.UnhandledException + @": " + argsString, e1, Utilities.ExceptionHandling.DefaultAppName, Utilities.ExceptionHandling.DefaultFileName);
                            }
                        }
                        finally { _ResponseQueueLock.AcquireWriterLock(Int32.MaxValue); }
                    }
                }
                finally { _DrainScheduled = false; _ResponseQueueLock.ReleaseWriterLock(); }
            }
            catch (Exception e0) { Utilities.ExceptionHandling.Log(EventLogEntryType.Error, Properties.Resources.UnhandledException, e0, Utilities.ExceptionHandling.DefaultAppName, Utilities.ExceptionHandling.DefaultFileName); }
        }
        #endregion // Response Forwarding Method Region
    }
}
