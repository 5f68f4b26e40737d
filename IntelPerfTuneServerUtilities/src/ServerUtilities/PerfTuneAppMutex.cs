using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Intel.Utilities;


namespace Intel.PerfTune.ServerUtilities
{
	/// <summary>
	/// Gives one tuning application at a time control across processes through a native lock. Every
	/// native acquire and release runs on a single worker thread.
	/// </summary>
	public static class PerfTuneAppMutex
	{
		public delegate void DelegateMutexAcquiredByAnotherProcess();
		/// <summary>
		/// Marshals the callback flag as a one-byte bool to match the native return types.
		/// </summary>
		private delegate void DelegateMutexAcquiredCallback([MarshalAs(UnmanagedType.U1)] bool thisProcess);

        [DllImport("PerfTuneAppMutex.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
		static extern bool IsInitialized();
		[DllImport("PerfTuneAppMutex.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
		static extern bool AcquirePerfTuneLock();
		[DllImport("PerfTuneAppMutex.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
		static extern bool ReleasePerfTuneLock();
		[DllImport("PerfTuneAppMutex.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
		static extern bool RegisterMutexAcquiredCallback(DelegateMutexAcquiredCallback callback);

		/// <summary>
		/// Held in a static field so the garbage collector does not collect the delegate while
		/// native code still holds its pointer.
		/// </summary>
		static DelegateMutexAcquiredCallback s_Callback;
		static Thread s_MutexThread;
		static AutoResetEvent s_MutexOpEvent;
		static AutoResetEvent s_MutexOpResultEvent;
		static bool s_MutexOpResult;
		private enum MutexOperation
		{
			NOTHING = 0,
			ACQUIRE,
			RELEASE
		}
		static MutexOperation s_MutexOperation;
		static bool s_StopMutexOpThread;
		private static object s_Lock;

		public static event DelegateMutexAcquiredByAnotherProcess MutexAcquiredByAnotherProcess;

		static PerfTuneAppMutex()
		{
			s_Callback = null;
			s_MutexThread = null;
			s_MutexOpEvent = new AutoResetEvent(false);
			s_MutexOpResultEvent = new AutoResetEvent(false);
			s_MutexOpResult = false;
			s_MutexOperation = MutexOperation.NOTHING;
			s_StopMutexOpThread = false;
			s_Lock = new object();

			try
			{
				// The worker thread is started only when the DLL reports it is initialized;
				// otherwise AcquireLock and ReleaseLock return false.
				if (false == IsInitialized())
				{
					ExceptionHandling.Log(EventLogEntryType.Error, "Initialization of the PerfTuneAppMutex DLL reported a failure.");
				}
				else
				{
					// The DLL is initialized.
					InitializeMutexThread();
				}
			}
			catch
			{
				ExceptionHandling.Log(EventLogEntryType.Error, "Could not query initialization status.");
			}

			// Methods in the PerfTuneAppMutex DLL check for setup failure and fall back on not using the DLL, so be sure to call setup first.
			// A reboot is recommended in case initialization failed to give the best chance of the DLL being properly loaded.
			s_Callback = new DelegateMutexAcquiredCallback(MutexAcquiredCallback);
			// Registration is attempted even when initialization failed or threw, whether or not
			// the worker thread runs.
			try
			{
				RegisterMutexAcquiredCallback(s_Callback);
			}
			catch
			{
				ExceptionHandling.Log(EventLogEntryType.Error, "Could not register the mutex acquired callback.");
			}
		}

		/// <summary>
		/// Starts the single worker thread that performs the cross-process mutex calls,
		/// so that acquisition and release are never performed concurrently.
		/// </summary>
		static void InitializeMutexThread()
		{
			s_MutexThread = new Thread(new ThreadStart(MutexThreadProc));

			s_MutexThread.Start();
		}

		/// <summary>
		/// Performs the cross-process calls requested through the operation event until the thread is stopped.
		/// Each pass waits for a request first, so a shutdown requested before the thread runs is still answered.
		/// </summary>
		static void MutexThreadProc()
		{
			do
			{
				s_MutexOpEvent.WaitOne();
				// The result is cleared before each operation so that a NOTHING request, as used
				// at shutdown, reports false.
				s_MutexOpResult = false;

				switch (s_MutexOperation)
				{
					case MutexOperation.ACQUIRE:
						try
						{
							s_MutexOpResult = AcquirePerfTuneLock();
						}
						catch (Exception e)
						{
							s_MutexOpResult = false;
							ExceptionHandling.Log(EventLogEntryType.Error, "Attempt to acquire performance tuning mutex lock failed due to an unhandled exception.", e, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
						}
						break;

					case MutexOperation.RELEASE:
						try
						{
							s_MutexOpResult = ReleasePerfTuneLock();
						}
						catch (Exception e)
						{
							s_MutexOpResult = false;
							ExceptionHandling.Log(EventLogEntryType.Error, "Attempt to release performance tuning mutex lock failed due to an unhandled exception.", e, ExceptionHandling.DefaultAppName, ExceptionHandling.DefaultFileName);
						}
						break;
					case MutexOperation.NOTHING:
						break;
				}

				// The operation is reset before the result is signalled, so a stale request is not
				// run again on the next wake.
				s_MutexOperation = MutexOperation.NOTHING;

				// Exactly one waiter is released for each request; callers hold s_Lock so only one
				// request is in flight at a time.
				s_MutexOpResultEvent.Set();
			}
			while (!s_StopMutexOpThread);

			ExceptionHandling.Log(EventLogEntryType.Information, "Mutex control operation thread exiting.");
		}

		/// <summary>
		/// Safely shut down the worker thread by having it complete all work first, going to the correct termination path.
		/// </summary>
		public static void ShutdownMutexControlThread()
		{
			lock (s_Lock)
			{
				// The flag is set before waking the worker, so it finishes this NOTHING pass and
				// leaves its loop.
				s_StopMutexOpThread = true;
				s_MutexOperation = MutexOperation.NOTHING;
				if (null != s_MutexThread)
				{
					s_MutexOpEvent.Set();
					s_MutexOpResultEvent.WaitOne();
				}

				ExceptionHandling.Log(EventLogEntryType.Information, "Mutex control operation thread shut down. Lock acquisition and release are no longer possible.");
			}
		}

		static void MutexAcquiredCallback(bool thisProcess)
		{
			if (false == thisProcess)
			{
				// Raised only when another process takes the lock. It runs on whatever thread the
				// native callback uses.
				if (null != MutexAcquiredByAnotherProcess)
				{
					MutexAcquiredByAnotherProcess();
				}
			}
		}

		public static bool ReleaseLock()
		{
			// Synchronized methods entered directly are already protected, but only for a particular class instance. 
			// This idea applies directly here, since the lock object passed in the externally called methods is not the same one refrerenced implicity in this instance.
			// Synchronized methods must be accounted for by explicit locking of the code that references the lock object from the external call. 
			// The Monitor class can be used in place of direct use of keyword lock.
			bool ret = false;
			Monitor.Enter(s_Lock);

			try
			{
				// After shutdown this throws instead of returning false, because the worker would
				// never answer and the wait below would block forever.
				if (s_StopMutexOpThread)
				{
					throw new Exception("Mutex operation thread has already been shut down. Lock release failed.");
				}

				if (null == s_MutexThread)
				{
					ExceptionHandling.Log(EventLogEntryType.Warning, "Mutex operation thread is not running. Lock release failed.");
					return false;
				}

				ExceptionHandling.Log(EventLogEntryType.Information, "Attempting to release the performance tuning mutex lock.");

				s_MutexOperation = MutexOperation.RELEASE;
				s_MutexOpEvent.Set();
				s_MutexOpResultEvent.WaitOne();

				ret = s_MutexOpResult;
				if (ret)
				{
					ExceptionHandling.Log(EventLogEntryType.Information, "Successfully released the performance tuning mutex lock.");
				}
				else
				{
					ExceptionHandling.Log(EventLogEntryType.Warning, "Could not release the performance tuning mutex lock; this process may not own the lock.");
				}
			}
			finally
			{
				Monitor.Exit(s_Lock);
			}

			return ret;
		}

		public static bool AcquireLock()
		{
			bool ret = false;
			Monitor.Enter(s_Lock);

			try
			{
				if (s_StopMutexOpThread)
				{
					throw new Exception("Mutex operation thread has already been shut down. Lock acqusition failed.");
				}

				if (null == s_MutexThread)
				{
					ExceptionHandling.Log(EventLogEntryType.Warning, "Mutex operation thread is not running. Lock acquisition failed.");
					return false;
				}

				ExceptionHandling.Log(EventLogEntryType.Information, "Attempting to acquire performance tuning mutex lock.");

				s_MutexOperation = MutexOperation.ACQUIRE;
				s_MutexOpEvent.Set();
				s_MutexOpResultEvent.WaitOne();

				ret = s_MutexOpResult;
				if (ret)
				{
					ExceptionHandling.Log(EventLogEntryType.Information, "Successfully acquired performance tuning mutex lock.");
				}
				else
				{
					ExceptionHandling.Log(EventLogEntryType.Information, "Could not acquire performance tuning mutex lock: it is already in use.");
				}
			}
			finally
			{
				Monitor.Exit(s_Lock);
			}

			return ret;
		}
	}
}
