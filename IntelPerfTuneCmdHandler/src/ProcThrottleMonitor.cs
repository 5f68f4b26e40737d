/*
 * Samples the processor's thermal-throttle state on a background thread and publishes a rolling
 * percentage of throttled readings. InitializeProcThrottleMonitor must run first. It checks its
 * arguments and, when the config enables detection, stores the tune interface, the dispatcher and
 * the sampling settings, prepares the thermal parameters and starts the thread. The thread feeds
 * each reading into _ProcThrottleMovingAvg. Once per window of m_sampleSize readings it writes the
 * average to the monitor meter, sets the throttling flag against m_flagThreshold, and raises a
 * dispatch event if any reading in the window was throttled. Dispose sets m_StopMonitor, which the
 * loop polls, and waits for the thread to end.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using Intel.Utilities;
using Intel.PerfTune.Config;
using Intel.PerfTune.ServerUtilities.ProcessorDetails;
using Intel.PerfTune.FullControl;
using Intel.GenericParameters.FullControl;


#endregion


namespace Intel.PerfTune.CmdHandler
{
    class ProcThrottleMonitor : IDisposable
    {
        /// <summary>
        /// Fixed-size ring of boolean samples with a running count of true entries, so the average
        /// is available without rescanning the ring.
        /// </summary>
        class _ProcThrottleMovingAvg
        {
            #region Members

            

            /// <summary>
            /// Slots not yet written are false, so until the ring fills the average still divides
            /// by the full length.
            /// </summary>
            bool[] m_samples;

            /// <summary>
            /// Index of the most recently written slot. It starts at 0 and is advanced before each
            /// write, so the first sample lands in slot 1 and slot 0 is filled last.
            /// </summary>
            int m_currentIndex;

            /// <summary>
            /// Count of true values now held in the ring. It stays between 0 and the ring length
            /// because an overwritten true is subtracted before the new value is counted.
            /// </summary>
            uint m_currentValue;

            #endregion



            #region Public methods

            public _ProcThrottleMovingAvg(uint sampleSize)
            {
                this.m_samples = new bool[sampleSize];
            }



            /// <summary>
            /// Replaces the oldest slot. For example, with length 4 and index 3 the index wraps to
            /// 0, a true already stored there lowers the count, and then the new value is stored
            /// and counted.
            /// </summary>
            public void AddSample(bool value)
            {
                m_currentIndex++;
                if (m_currentIndex == m_samples.Length)
                {
                    m_currentIndex = 0;
                }
                if (m_samples[m_currentIndex] == true)
                {
                    m_currentValue--;
                }
                m_samples[m_currentIndex] = value;
                if (value == true)
                {
                    m_currentValue++;
                }
            }

            #endregion



            #region Public properties

            public float SampleAverage
            {
                get
                {
                    float ret = 0;
                    if (m_samples != null)
                    {
                        // Percentage of true slots rounded to one decimal; for example, 3 true out
                        // of 7 slots gives 42.857, which becomes 42.9.
                        ret = (float) Math.Round((double)m_currentValue / m_samples.Length * 100, 1);
                    }
                    return ret;
                }
            }


            public int SampleSize
            {
                get {
                    int ret = 0;
                    if (m_samples != null)
                    {
                        ret = m_samples.Length;
                    }
                    return ret;
                }
            }
            #endregion
        }




        #region Members

        Intel.PerfTune.FullControl.IManualTune m_ManualTune = null;
        IProcThrottleEventDispatch m_EventDispatch = null;
        Thread m_MonitorThread = null;
        /// <summary>
        /// The only signal that ends the monitor loop; Dispose sets it and the loop checks it once
        /// per reading.
        /// </summary>
        bool m_StopMonitor = false;

        /// <summary>
        /// Number of readings per window, also used as the ring length and to derive the sleep
        /// interval.
        /// </summary>
        int m_sampleSize;
        /// <summary>
        /// Percentage that the window's average is compared against when the throttling flag is
        /// set.
        /// </summary>
        float m_flagThreshold;

        /// <summary>
        /// Taken only while initializing.
        /// </summary>
        object m_Lock = new object();
        #endregion

        #region Public methods

        public ProcThrottleMonitor()
        {
        }




        public void InitializeProcThrottleMonitor(
            IProcThrottleEventDispatch eventDispatch,
            Intel.PerfTune.FullControl.IManualTune manualTune, 
            ManualTuneConfig manualTuneConfig)
        { 
            if (eventDispatch == null)
            {
                throw new ArgumentNullException("eventDispatch");
            }
            if (manualTune == null)
            {
                throw new ArgumentNullException("manualTune");
            }
            if (manualTuneConfig == null)
            {
                throw new ArgumentNullException("manualTuneConfig");
            }
            // A second call after the thread has started throws. When detection was disabled no
            // thread was created, so a later call passes this check.
            if (this.m_MonitorThread != null)
            {
                throw new InvalidOperationException("Processor throttle monitor already initialized.");
            }

            lock(this.m_Lock)
            {
                if (manualTuneConfig.ProcThrottleDetectionEnable == true)
                {
                    this.m_ManualTune = manualTune;
                    this.m_EventDispatch = eventDispatch;

                    this.m_sampleSize = manualTuneConfig.ProcThrottleSampleSize;
                    this.m_flagThreshold = manualTuneConfig.ProcThrottleFlagThreshold;

                    // The thermal parameters are prepared before the thread starts because the
                    // thread reads them as soon as it begins.
                    _InitializeRemotingBoundary(manualTuneConfig);

                    this._StartProcThrottleMonitorThread();
                }
                else
                {
                    // Nothing is stored and no thread runs in this branch, so Dispose has no
                    // thread to stop.
                    ExceptionHandling.Log(
                        EventLogEntryType.Information,
                        Properties.Resources.ProcThrottleMon_Disabled
                    );
                }
            }
        }


        /// <summary>
        /// Publishes the throttle flag as a read-only boolean parameter that accepts both values,
        /// enables the three related features, and sets the meter's normal and danger bands from
        /// the config.
        /// </summary>
        void _InitializeRemotingBoundary(ManualTuneConfig manualTuneConfig)
        {
            //Enumerate supported values
            List<bool> supportedBools = new List<bool>();
            supportedBools.Add(true);
            supportedBools.Add(false);

            //Enable features for cross-remoting-boundary parameters
            this.m_ManualTune.EnableFeature(Intel.PerfTune.FullControl.ManualTuneFeatures.ParamTCProcThrottleFlag, true);
            this.m_ManualTune.EnableFeature(Intel.PerfTune.FullControl.ManualTuneFeatures.ParamTCProcThrottleMonitor, true);
            this.m_ManualTune.EnableFeature(Intel.PerfTune.FullControl.ManualTuneFeatures.ParamTCProcThrottleMeter, true);

            //Remoting IOs
            m_ManualTune.Thermals.ProcessorThermalThrottling.SupportedValues = supportedBools.AsReadOnly();
            m_ManualTune.Thermals.ProcessorThermalThrottling.IsValueWritable = false;

            
            this.m_ManualTune.Thermals.InitializeProcThrottleMeter(manualTuneConfig.ProcThrottleMeterNormalMax, manualTuneConfig.ProcThrottleMeterDangerHigh);
        }




        #region IDisposable Members

        /// <summary>
        /// Blocks until the loop sees the stop flag, which can take up to one sleep interval plus
        /// one reading. If the thread was never started, this only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            if (this.m_MonitorThread != null)
            {
                m_StopMonitor = true;
                this.m_MonitorThread.Join();
                this.m_MonitorThread = null;
            }
            GC.SuppressFinalize(this);
        }

        #endregion




        #endregion




        #region Private methods

        void _ProcThrottleMonitorThread()
        {
            // The ring length equals the readings per window, so at each publish point the ring
            // holds exactly that window's readings.
            _ProcThrottleMovingAvg moving = new _ProcThrottleMovingAvg((uint) m_sampleSize);

            IMeter<float> motoringParameter = m_ManualTune.Thermals.ProcessorThermalThrottleMonitor;
            IParameterDiscrete<bool> flagParameter = m_ManualTune.Thermals.ProcessorThermalThrottling;

            // Integer milliseconds between readings, so one window lasts about a second; for
            // example, a sample size of 10 gives 100 ms and a size of 3 gives 333 ms.
            uint monitorInterval = System.Convert.ToUInt32(1000/m_sampleSize);

            bool processorThrottled = false;
            uint numberOfSamples = 0;
            ExceptionHandling.Log(
                EventLogEntryType.Information,
                Properties.Resources.ProcThrottleMon_MonitorStarted
            );
            while (m_StopMonitor == false)
            {
                processorThrottled = ProcessorDetails.ReadThrottledBits();
                moving.AddSample(processorThrottled);
                numberOfSamples++;

                // Publishes once per full window and then restarts the count.
                if ((numberOfSamples % m_sampleSize) == 0)
                {
                    float sampleAverage = moving.SampleAverage;                    

                    if (motoringParameter != null)
                    {
                        motoringParameter.Value = sampleAverage;
                    }

                    if (flagParameter != null)
                    {
                        bool newFlagValue = false;
                        // The comparison is inclusive, so an average equal to the threshold sets
                        // the flag.
                        if (sampleAverage >= this.m_flagThreshold)
                        {
                            newFlagValue = true;
                        }

                        // Value and ProposedValue are both set, so the published flag and its
                        // proposed value always agree.
                        flagParameter.Value = newFlagValue;
                        flagParameter.ProposedValue = newFlagValue;                        

                    }

                    // An average above zero means at least one reading in this window was
                    // throttled.
                    if (sampleAverage > 0)
                    {
                        m_EventDispatch.DispatchProcThrottleEvent();
                    }
                    numberOfSamples = 0;
                }
                Thread.Sleep((int) monitorInterval);
            }
            ExceptionHandling.Log(
                EventLogEntryType.Information,
                Properties.Resources.ProcThrottleMon_MonitorStopped
            );
        }




        void _StartProcThrottleMonitorThread()
        {
            if (this.m_MonitorThread == null)
            {
                m_StopMonitor = false;

                //Start from zero for new round of monitoring
                ProcessorDetails.ClearThrottledBits();

                // The throttled bits are cleared just before this, so the first readings reflect
                // only throttling from this start onward.
                this.m_MonitorThread = new System.Threading.Thread(this._ProcThrottleMonitorThread);
                this.m_MonitorThread.Start();
            }
        }
        #endregion
    }
}
