/*
 * Runs a user-configured external program as a stress test. Its path, arguments, timing and pass
 * rules are read from a registry key under HKEY_LOCAL_MACHINE. LoadCustomStressTest builds the
 * instance. Start launches a worker thread that starts the process, polls it until it exits, and
 * judges success from its exit code and how long it ran. Stop only raises a flag that the worker
 * acts on. Join waits on an event that the worker sets after clearing its thread and process under
 * the shared lock. Run-time placeholders in the arguments are substituted just before launch.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;

using Intel.Utilities;
using StressTestWrapper.Properties;

namespace StressTestWrapper
{
    public class StressTestCustom : IStressTest
    {
        #region defaults
        private const bool DEFAULT_FORCECLOSE = false;
        private const uint DEFAULT_INITTIME = 0;
        private const uint DEFAULT_RUNTIME = 0;
        private const uint DEFAULT_EXITMARGIN = 3;
        private const int DEFAULT_EXPECTEDRETVAL = 0;
        private const bool DEFAULT_IGNORERETURNCODE = false;
        #endregion

		#region private members
		/// <summary>
		/// When true, the worker kills the process once m_RunTime has elapsed since the process
		/// started.
		/// </summary>
		private bool m_DoClose = DEFAULT_FORCECLOSE; 
		private TimeSpan m_RunTime = TimeSpan.Zero;
		private TimeSpan m_InitTime = TimeSpan.Zero;
		private object m_Lock = new object();
		private Thread m_RunThread = null;
		/// <summary>
		/// Starts unset and is reset by each Start, so Join blocks until a started run has
		/// finished.
		/// </summary>
		private ManualResetEvent m_Synch = new ManualResetEvent( false );
		private bool m_Successfull = false;
		private bool m_StopRequested = false;
		private Process m_Process = null;
		private string m_FilePath = null;
        private uint m_ExitMargin = DEFAULT_EXITMARGIN; //give some slack in seconds for accuracy of actual test duration
        private int m_ExpectedRetVal = DEFAULT_EXPECTEDRETVAL;
        private string m_Arguments = null;
        private bool m_IgnoreReturnCode = DEFAULT_IGNORERETURNCODE;
		#endregion

		#region construction
		private StressTestCustom()
		{
		}

        /// <summary>
        /// Returns null when the key is absent, when the configured file does not exist, or when
        /// any read or conversion throws; a throw is logged as a warning. Values missing from the
        /// key fall back to the DEFAULT_ constants. Times are read in seconds, so a RunTime value
        /// of 120 becomes a two-minute m_RunTime.
        /// </summary>
        public static StressTestCustom LoadCustomStressTest( string regPath )
        {
            StressTestCustom stressTest = null;
            StressTestCustom newStressTest = new StressTestCustom();
            RegistryKey regKey = Registry.LocalMachine;
            try
            {
                regKey = regKey.OpenSubKey( regPath, false );
                if( regKey != null )
                {
                    string x = Convert.ToString( regKey.GetValue( Resources.RK_Custom_FilePath, string.Empty ) );
                    string args = Convert.ToString( regKey.GetValue( Resources.RK_Custom_Arguments, string.Empty ) );
                    bool forceClose = Convert.ToBoolean( regKey.GetValue( Resources.RK_Custom_ForceClose, DEFAULT_FORCECLOSE ) );
                    uint initTime = Convert.ToUInt32( regKey.GetValue( Resources.RK_Custom_InitTime, DEFAULT_INITTIME ) );
                    uint runTime = Convert.ToUInt32( regKey.GetValue( Resources.RK_Custom_RunTime, DEFAULT_RUNTIME ) );
                    uint exitMargin = Convert.ToUInt32( regKey.GetValue( Resources.RK_Custom_ExitMargin, DEFAULT_EXITMARGIN ) );
                    int expectedRetVal = Convert.ToInt32( regKey.GetValue( Resources.RK_Custom_ExpectedRetVal, DEFAULT_EXPECTEDRETVAL ) );
                    bool ignoreRetVal = Convert.ToBoolean( regKey.GetValue( Resources.RK_Custom_IgnoreReturn, DEFAULT_IGNORERETURNCODE ) );
                    if( File.Exists( x ) )
                    {
                        newStressTest.m_FilePath = x;
                        newStressTest.m_Arguments = args;
                        newStressTest.m_DoClose = forceClose;
                        newStressTest.m_InitTime = TimeSpan.FromSeconds( initTime );
                        newStressTest.m_RunTime = TimeSpan.FromSeconds( runTime );
                        newStressTest.m_ExitMargin = exitMargin;
                        newStressTest.m_ExpectedRetVal = expectedRetVal;
                        newStressTest.m_IgnoreReturnCode = ignoreRetVal;
                        stressTest = newStressTest;
                    }
                }
            }
            catch( Exception excp )
            {
                ExceptionHandling.Log( System.Diagnostics.EventLogEntryType.Warning, Resources.ErrString_LoadCustomStressTest, excp );
                newStressTest = null;
                stressTest = null;
            }
            return stressTest;
        }
        #endregion

        #region public methods

        public void Start( TimeSpan runTime )
		{
			lock( m_Lock )
			{
				// A Start while a run is in progress is ignored. The worker sets m_RunThread back
				// to null under this same lock when it finishes.
				if( m_RunThread == null )
				{
					// The new run time is also used by later parameterless Start calls and by
					// argument replacement.
					m_RunTime = runTime;
					m_Successfull = false;
					m_StopRequested = false;
					m_Synch.Reset();
					m_RunThread = new Thread( ThreadProc_Start );
					m_RunThread.Start();
				}
			}
		}
		public void Start()
		{
			Start( m_RunTime );
		}
		public void Stop()
		{
			lock( m_Lock )
			{
				// The flag is read only by the worker's poll loop, which then kills the process
				// and skips the success check, so TestSuccess stays false.
				if( m_RunThread != null )
				{
					m_StopRequested = true;
				}
			}
		}
		public void Join()
		{
			m_Synch.WaitOne();
		}
		#endregion

		#region public properties
		public bool TestSuccess { get { return m_Successfull; } }
		/// <summary>
		/// True only from the moment the worker creates its process until its cleanup, so it can
		/// read false briefly right after Start.
		/// </summary>
		public bool IsRunning { get { return (m_RunThread == null || m_Process == null) ? false : true; } }
        #endregion

        #region thread methods
		private void ThreadProc_Start()
		{
			try
			{
				m_Process = new Process();
				{
					m_Process.StartInfo.FileName = m_FilePath;
                    m_Process.StartInfo.Arguments = ArgumentReplacement( m_Arguments );
					m_Process.Start();
					// Thread.Sleep(0) only yields the time slice, so this loop polls continuously
					// rather than at a fixed interval.
					while( m_Process.HasExited == false )
					{
						if( m_StopRequested == true )
						{
							m_Process.Kill();
							break;
						}
						// A kill here leaves m_StopRequested false, so the success check below
						// still runs on the terminated process.
						if( m_DoClose == true  )
						{
							if( ( DateTime.Now - m_Process.StartTime ) >= m_RunTime )
							{
								m_Process.Kill();
								break;
                            }
						}
						Thread.Sleep(0);
					}

                    m_Process.WaitForExit();
                    if( m_StopRequested == false )
					{
						TimeSpan actualRunTime = m_Process.ExitTime - m_Process.StartTime;
                        if( m_IgnoreReturnCode == false )
                        {
                            if( m_Process.ExitCode == m_ExpectedRetVal )
                            {
                                // Passes when the process ran no more than m_ExitMargin seconds
                                // short of m_RunTime. With a 60 s run time and a margin of 3, a 58
                                // s run gives 1 and passes, while a 56 s run gives -1 and fails.
                                // Running longer than the run time always passes.
                                if( ( actualRunTime.TotalSeconds - m_RunTime.TotalSeconds + m_ExitMargin ) >= 0 )
                                {
                                    m_Successfull = true;
                                }
                            }
                        }
                        else
                        {
                            // With the return code ignored, only the duration rule decides
                            // success.
                            if( ( actualRunTime.TotalSeconds - m_RunTime.TotalSeconds + m_ExitMargin ) >= 0 )
							{
								m_Successfull = true;
							}
                        }
					}
				}
			}
			catch ( Exception e )
			{
				ExceptionHandling.Log( System.Diagnostics.EventLogEntryType.Error, Resources.ErrString_CustomStressTestRunTime, e );
				// Any failure, such as a failed launch, is logged and counts as a failed test.
				m_Successfull = false;
			}
			finally
			{
				lock( m_Lock )
				{
					m_RunThread = null;
					m_Process = null;
					m_Synch.Set();
				}
			}
        }
#endregion

        /// <summary>
        /// Replaces the resource-defined placeholders with the current m_RunTime, rounded up to
        /// whole minutes and to whole seconds, and with the CpuInfo.GetNumCpus value. For example,
        /// a 90 s run time yields 2 for minutes and 90 for seconds.
        /// </summary>
        public string ArgumentReplacement( string argstr )
        {
            argstr = argstr.Replace( Resources.Replace_RunTime_Minutes, Convert.ToString( Math.Ceiling( m_RunTime.TotalMinutes ) ) );
            argstr = argstr.Replace( Resources.Replace_RunTime_Seconds, Convert.ToString( Math.Ceiling( m_RunTime.TotalSeconds ) ) );
            argstr = argstr.Replace( Resources.Replace_RunTime_NumThreads, CpuInfo.GetNumCpus().ToString() );
            return argstr;
        }
    }
}
