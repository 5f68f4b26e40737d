/*
 * Base for stress tests that run an executable located beside this assembly, passing it a mode, a
 * run time and a size argument. A subclass's Start takes StartSynchLock, calls ResetTest to store
 * the arguments and clear state, then calls RunStressTest to launch a worker thread. The worker
 * starts the process, polls it once a second for a Stop request, and then judges success from the
 * exit code and duration. It releases Join through a manual-reset event.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

using Intel.Utilities;
using StressTestWrapper.Properties;

namespace StressTestWrapper
{
    public abstract class StressTestExternal : IStressTest
    {
        #region private members
        private const string STRESSTEST_FILENAME = "PerfTuneStressTest.exe";
        private const int STRESSTEST_EXITMARGIN = 3; //give some slack in seconds for accuracy of actual test duration
        private const int STRESSTEST_EXPECTEDRETVAL = 0;
        /// <summary>
        /// Starts set, so Join returns at once before any run; ResetTest clears it.
        /// </summary>
        private ManualResetEvent m_synch = new ManualResetEvent(true);
        private bool m_terminate = false;
		private bool m_successfull = false;
        private string m_args = null;
		private Thread m_thread = null;
        private object m_lock = new object();
		private TimeSpan m_runTime = TimeSpan.Zero;
		/// <summary>
		/// Set once the poll loop ends, so a late Stop cannot mark a finished run as terminated and
		/// skip its success check.
		/// </summary>
		private bool m_ignoreStop = false;

		protected StressTestExternal()
        {
        }

		public abstract void Start();
		public abstract void Start( TimeSpan ts );

		protected object StartSynchLock { get { return m_lock; } }
        
		#region private methods

		/// <summary>
		/// Path of the executable in this assembly's directory, or null if building the path
		/// throws.
		/// </summary>
		private string FilePath
        {
            get
            {
                string x = null;
                try
                {
                    // CodeBase is a URI, so the directory comes back prefixed with "file:\" (on
                    // Unix "file:") and that prefix is stripped after combining.
                    x = Path.GetDirectoryName( Assembly.GetExecutingAssembly().GetName().CodeBase );
                    x = Path.Combine( x, STRESSTEST_FILENAME );
                    x = x.Replace( "file:\\", "" );
                    x = x.Replace( "file:", "" );
                }
                catch
                {
                    x = null;
                }
                return x;
            }
        }
        /// <summary>
        /// False when the path is null or no file exists there; the worker then throws and the run
        /// counts as failed.
        /// </summary>
        private bool CanRun
        {
            get 
            {
                string x = FilePath;
                if( x == null || !File.Exists( x ) )
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Builds "CPU &lt;seconds&gt; &lt;threads&gt;"; for example, 30 s and 4 threads give "CPU
        /// 30 4". TotalSeconds is used, so fractional times keep their decimals.
        /// </summary>
        protected string CpuStressTestArgs( uint numThreads, TimeSpan runTime )
        {
            string x = "CPU";
            x += " " + runTime.TotalSeconds.ToString();
            x += " " + numThreads.ToString();
            return x;
        }

		/// <summary>
		/// Same layout in memory mode, "MEM &lt;seconds&gt; &lt;buffer size&gt;".
		/// </summary>
		protected string MemoryStressTestArgs( int buffSize, TimeSpan runTime )
        {
            string x = "MEM";
            x += " " + runTime.TotalSeconds.ToString();
            x += " " + buffSize.ToString();
            return x;
        }
		
			
		/// <summary>
		/// Requires exit code 0 and an actual duration no more than 3 s short of runTime. For a 60
		/// s test, 57 s gives 0 and passes, while 56.9 s gives -0.1 and fails.
		/// </summary>
		private bool StressTestSuccess( Process proc, TimeSpan runTime )
        {
            TimeSpan actualRunTime = proc.ExitTime - proc.StartTime;
            bool bRet = false;
            //check exit code first
            if( proc.ExitCode == STRESSTEST_EXPECTEDRETVAL )
            {
                //check to see if actual runtime was within acceptable range
                if( ( actualRunTime.TotalSeconds - runTime.TotalSeconds + STRESSTEST_EXITMARGIN ) >= 0 )
                {
                    bRet = true;
                }
            }
            return bRet;
        }

		private void StressTestThreadProc()
        {
            try
            {
                if( CanRun == false )
                {
                    throw new Exception("Unable to run stress test, pre-test check failed.");
                }
                Process proc = new Process();
                {
                    proc.StartInfo.FileName = FilePath;
                    proc.StartInfo.Arguments = m_args;
                    proc.StartInfo.CreateNoWindow = true;
                    proc.Start();
                    while( proc.HasExited == false )
                    {
                        if( m_terminate == true )
                        {
                            proc.Kill();
                            break;
                        }
                        // Polling once a second means a Stop can take up to about a second to kill
                        // the process.
                        Thread.Sleep( 1000 );
                    }
					m_ignoreStop = true;
					proc.WaitForExit();
                    // A stopped run keeps the false success value set by ResetTest.
                    if( m_terminate == false )
                    {
                        m_successfull = StressTestSuccess( proc, m_runTime );
                    }
                }
            }
            catch( Exception e )
            {
                ExceptionHandling.Log( EventLogEntryType.Error, "Stress test run-time failure.", e );
                m_successfull = false;
            }
            finally
            {
                // Set in finally so Join is released even when the start check or the process
                // throws. The thread is cleared first, under the start lock, so a Start right
                // after Join runs.
                lock( m_lock )
                {
                    m_thread = null;
                    m_synch.Set();
                }
            }
        }

		/// <summary>
		/// Must run before RunStressTest for each run, under StartSynchLock, because it overwrites
		/// fields the worker reads.
		/// </summary>
		protected void ResetTest( TimeSpan runTime, string args )
        {
			m_args = args;
            m_terminate = false;
            m_successfull = false;
			m_runTime = runTime;
			m_ignoreStop = false;
			m_synch.Reset();
        }

		protected void RunStressTest()
        {
            // Does nothing while a worker still exists; the worker clears m_thread in its finally
            // block.
            if( m_thread == null )
            {
				m_thread = new Thread( StressTestThreadProc );
				m_thread.Start();
            }
        }

		public void Join()
        {
            m_synch.WaitOne();
        }

		/// <summary>
		/// Only sets a flag that the worker sees on its next poll. ResetTest clears the flag, so a
		/// Stop before Start has no effect on the next run.
		/// </summary>
		public void Stop()
        {
			if( m_ignoreStop == false )
			{
				m_terminate = true;
			}
        }
        #endregion

		#region public properties

		public bool TestSuccess { get { return m_successfull; } }
		/// <summary>
		/// True while the worker thread is alive, also while it sleeps between polls.
		/// </summary>
		public bool IsRunning { get { return (m_thread != null && m_thread.IsAlive) ? true : false; } }
		#endregion
		#endregion
	}
}
