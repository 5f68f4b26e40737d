namespace Intel.PerfTune.CmdHandler
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Collections.ObjectModel;
    using System.Text;
    using System.Threading;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization.Formatters.Binary;
    using Intel.PerfTune.CommonDefs;
    using CommonDefs = Intel.PerfTune.CommonDefs;
    using ExceptionHandling = Intel.Utilities.ExceptionHandling;
    using GenericParameters = Intel.GenericParameters;
    using PerfTuneFullControl = Intel.PerfTune.FullControl;
    using PerfTunePublic = Intel.PerfTune.Public;
    using PerfTuneConfig = Intel.PerfTune.Config;

    /// <summary>
    /// Coordinates one auto-tuning run on a worker thread, saves the engine's progress to files
    /// next to the executing assembly, and on initialization resumes from the newest file that can
    /// still be read.
    /// </summary>
    public class AutoTuningHandler
    {
        #region Static private members

        /// <summary>
        /// A collection of auto tune log IDs
        /// </summary>
        private static List<uint> _TopLevelId = null;

        #endregion

        #region Public properties

        /// <summary>
        /// A readonly collection of auto tune log IDs
        /// </summary>
        public static ReadOnlyCollection<uint> TopLevelId
        {
            get
            {
                // Valid only after at least one instance has been constructed; before that
                // _TopLevelId is null.
                return _TopLevelId.AsReadOnly();
            }
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Interface for handling the auto tuning procedure
        /// </summary>
        /// 
        /// <remarks>
        /// The auto tuning handler uses the interface to configure the auto tuning procedure
        /// based on the settings received in the interfaces input. In addition the handler
        /// saves the current progress of the auto tuning procedure back to the interface
        /// </remarks>
        protected AutoTuneEngine m_AutoTuneEngine;

        /// <summary>
        /// Full control interface for managing the auto tuning parameters
        /// </summary>
        protected PerfTuneFullControl.IAutoTune m_AutoTuneInterface;

        /// <summary>
        /// Interface for actually performing the auto tune actions
        /// </summary>
        protected ITuningFunctions m_TuningFunctionInterface;

        /// <summary>
        /// Delegate for when the auto tuning stops
        /// </summary>
        protected CommonDefs.DelegateAutoTuneStopped m_OnTuningLoopExit;

        /// <summary>
        /// IPerfTune object that reflects the currently running auto-tune's progress
        /// </summary>
        protected PerfTuneFullControl.IPerfTune m_PerfTuneAutoTuneProgress;

        /// <summary>
        /// Contains runtime-configurable settings for the auto-tuner
        /// </summary>
        protected PerfTuneConfig.AutoTuneConfig m_Config;

        /// <summary>
        /// Contains all information necessary to resume an interrupted auto-tuning process
        /// </summary>
        protected string m_ATFilename;
#endregion

        #region Private members

        /// <summary>
        /// Thread for processing auto tuning
        /// </summary>
        private Thread m_AutoTuningThread = null;

        /// <summary>
        /// Event that is set once the auto tuning handler has been initialized
        /// </summary>
        private ManualResetEvent m_AutoTuneInitEvent = null;

        /// <summary>
        /// <c>m_ResumingAutoTune</c> Boolean value as to whether the auto-tuner is resuming from a
        /// suspended state.
        /// </summary>
        private bool m_ResumingAutoTune = false;

        /// <summary>
        /// Synchronizing object, used for thread locks
        /// </summary>
        private Object m_Lock = new Object();

        /// <summary>
        /// <c>ManualResetEvent</c> object, set if the auto-tuner can continue processing (i.e.,
        /// it is not waiting, suspended, or resuming from a suspended state.)
        /// </summary>
        private ManualResetEvent m_AutoTuneResumeEvent = new ManualResetEvent(true);

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoTuningHandler(PerfTuneConfig.AutoTuneConfig config)
            : this(config, null)
        {            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoTuningHandler(PerfTuneConfig.AutoTuneConfig config, ManualResetEvent synch)
        {
            // The ID list is static and shared by every instance. It is created once, on the first
            // construction, and always holds the single top-level ID 1.
            if (_TopLevelId == null)
            {
                _TopLevelId = new List<uint>();
                _TopLevelId.Add(1);
            }

            m_Config = config;
            m_AutoTuneInitEvent = synch;
        }

        /// <summary>
        /// Property indicating whether or not auto-tuning is currently in progress.
        /// </summary>
        public bool AutoTuningInProgress
        {
            get
            {
                bool pRetVal = false;
                // Before InitAutoTuningHandler has supplied the progress interface, this reports
                // false.
                if (m_PerfTuneAutoTuneProgress != null)
                {
                    pRetVal = m_PerfTuneAutoTuneProgress.AutoTuningInProgress;
                }
                return pRetVal;
            }
        }

        public virtual void DisableCallBacks()
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method. This undoes the subscription made in InitAutoTuningHandler.
            m_TuningFunctionInterface.OnCurrentStateChanged -= new DelegateCurrentStateChanged(_TuningFunctionInterface_OnCurrentStateChanged);
        }

        /// <summary>
        /// Initialize the auto tuning handler
        /// </summary>
        /// <param name="auto_tune_input">Interfece for the auto tuning settings</param>
        /// <param name="tuning_functions">Interface for provider specific auto tuning actions</param>
        /// <param name="perftune">Interface to report the auto tuning progress</param>
        /// <param name="tuning_loop_exit">
        /// Callback for when the auto tuning loop exits and the number of reboots required for
        /// auto tuning
        /// </param>
        public virtual void InitAutoTuningHandler(PerfTuneFullControl.IAutoTune auto_tune_input,
                                          ITuningFunctions tuning_functions,
                                          PerfTuneFullControl.IPerfTune perftune,
                                          CommonDefs.DelegateAutoTuneStopped tuning_loop_exit)
        {
            if (auto_tune_input == null)
            {
                throw new System.ArgumentNullException("auto_tune_input");
            }

            if (tuning_functions== null)
            {
                throw new System.ArgumentNullException("tuning_functions");
            }

            if (tuning_loop_exit == null)
            {
                throw new System.ArgumentNullException("tuning_loop_exit");
            }

            if (perftune == null)
            {
                throw new System.ArgumentNullException("perftune");
            }

            m_AutoTuneInterface = auto_tune_input;
            m_TuningFunctionInterface = tuning_functions;
            // Manual-tune state changes from now on regenerate the script, unless a tuning thread
            // is running.
            m_TuningFunctionInterface.OnCurrentStateChanged += new DelegateCurrentStateChanged(_TuningFunctionInterface_OnCurrentStateChanged);
            m_PerfTuneAutoTuneProgress = perftune;
            m_OnTuningLoopExit = tuning_loop_exit;

            // Registration needs m_AutoTuneInterface, so it must come after the assignment above.
            // The callbacks reach m_AutoTuneEngine, which is only set further down.
            _InitAutoTuneDelegates();

            FileInfo ceh_location = new FileInfo(Assembly.GetExecutingAssembly().Location);
            FileInfo[] files = ceh_location.Directory.GetFiles(String.Format("*{0}", Properties.Resources.AutoTune_FileExtension));

            String last_file = null;
            if ((files != null) && (files.Length > 0))
            {
                List<string> files_names = new List<string>();
                foreach (FileInfo file in files)
                {
                    files_names.Add(file.FullName);
                }

                // File names end in a zero-padded 19-digit tick stamp, so string order follows
                // save time and the last name is the newest save.
                files_names.Sort();
                last_file = files_names[files_names.Count-1];
   
                // Tries the newest file first. A file that fails to deserialize is deleted and the
                // next newest is tried, until one loads or the list is empty.
                while (last_file != null && m_AutoTuneEngine == null)
                {
                    if (File.Exists(last_file))
                    {
                        Stream openFileStream = File.OpenRead(last_file);
                        BinaryFormatter deserializer = new BinaryFormatter();

                        try
                        {
                            m_AutoTuneEngine = (AutoTuneEngine)deserializer.Deserialize(openFileStream);
                        }
                        catch (Exception exc_inner)
                        {
                            // The stream is closed here so File.Delete can remove the file.
                            // Setting it to null keeps the finally block from closing it a second
                            // time.
                            openFileStream.Close();
                            openFileStream = null;

                            File.Delete(last_file);
                            m_AutoTuneEngine = null;

                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning, String.Format(Properties.Resources.AutoTuning_FailedAteDeserialization, last_file), exc_inner);
                        }
                        finally
                        {
                            if (openFileStream != null)
                            {
                                openFileStream.Close();
                            }
                        }
                    }

                    // A file that vanished or failed to load is dropped, and the loop moves on to
                    // the next newest name.
                    if (m_AutoTuneEngine == null)
                    {
                        files_names.Remove(last_file);
                        if (files_names.Count > 0)
                        {
                            last_file = files_names[files_names.Count-1];
                        }
                        else
                        {
                            last_file = null;
                        }
                    }
                }
            }

            if (m_AutoTuneEngine != null)
            {
                try
                {
                    // The restored engine gets the live tuning and progress interfaces before
                    // anything else uses it.
                    m_AutoTuneEngine.RestorePostDeserialize(m_TuningFunctionInterface, m_PerfTuneAutoTuneProgress);
                    m_AutoTuneEngine.ConfigureAutoTuneInput(auto_tune_input, m_AutoTuneEngine.State.AutoTuneInput);
                    m_PerfTuneAutoTuneProgress.UpdateAutoTuningProgress(m_AutoTuneEngine.ProgressInfo);

                    // A run that was interrupted is resumed on a new thread. Start() without an
                    // argument passes null to _Start, which selects the resume path with its
                    // start-up delay.
                    if (m_AutoTuneEngine.ProgressInfo.InProgress)
                    {
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, String.Format("Deserialized auto-tuning engine successfully from {0}.", (last_file == null ? "null" : last_file)));

                        ParameterizedThreadStart start = new ParameterizedThreadStart(_Start);
                        m_AutoTuningThread = new Thread(start);
                        m_AutoTuningThread.Start();
                    }
                    else
                    {
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, String.Format("Refreshing auto-tuning config file."));

                        // A finished or idle saved engine is kept, but it picks up the current
                        // configuration and regenerates its script.
                        m_AutoTuneEngine.UpdateConfig(m_Config);
                        m_AutoTuneEngine.Generate(m_AutoTuneInterface);
                    }
                }
                catch (Exception e)
                {
                    // Any failure while restoring falls back to a fresh engine, as if no file had
                    // been found.
                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Warning, String.Format("Unable to restore auto tuning file: {0}", last_file), e, null, ExceptionHandling.DefaultFileName);

                    m_AutoTuneEngine = new AutoTuneEngine(m_TuningFunctionInterface, m_PerfTuneAutoTuneProgress, m_Config);
                    m_AutoTuneEngine.ConfigureAutoTuneInput(auto_tune_input, null);
                    m_PerfTuneAutoTuneProgress.UpdateAutoTuningProgress(m_AutoTuneEngine.ProgressInfo);
                }
            }
            else
            {
                m_AutoTuneEngine = new AutoTuneEngine(m_TuningFunctionInterface, m_PerfTuneAutoTuneProgress, m_Config);
                m_AutoTuneEngine.ConfigureAutoTuneInput(auto_tune_input, null);
                m_PerfTuneAutoTuneProgress.UpdateAutoTuningProgress(m_AutoTuneEngine.ProgressInfo);
            }

            // Waiters are released only after m_AutoTuneEngine exists. If an argument check
            // throws, the event is never set.
            if (m_AutoTuneInitEvent != null)
            {
                m_AutoTuneInitEvent.Set();
            }
        }

        /// <summary>
        /// Internal callback for when the current manual tune state changes
        /// </summary>
        /// <param name="sender">
        /// Interface that raised the event
        /// </param>
        /// <param name="state">
        /// The current manual tune state
        /// </param>
        private void _TuningFunctionInterface_OnCurrentStateChanged(ITuningFunctions sender, PerfTunePublic.IManualTuneReader state)
        {
            // Regenerating is skipped while a tuning thread exists, so the script is not rebuilt
            // under a running run.
            if (m_AutoTuningThread == null)
            {
                this._OnValueChanged<IComparable> (null, null);
            }
        }

        /// <summary>
        /// Callback used by the script handler to start auto tuning
        /// </summary>
        /// <param name="mtr">Manual tune settings to start out with</param>
        public void StartAutoTuning(PerfTunePublic.IManualTuneReader mtr)
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, "Starting Auto Tune... ENTER");
            lock (m_Lock)
            {
                // A non-null thread means a run is active. _Start's finally block clears it under
                // the same lock.
                if (m_AutoTuningThread == null)
                {
                    Profile.ManualTuneProfile profile = new Profile.ManualTuneProfile (mtr, Profile.ProfileSource.PerfTuneRsvDll);

                    string currentPath = Assembly.GetExecutingAssembly().Location;
                    System.IO.FileInfo currentEntry = new System.IO.FileInfo(currentPath);

                    StringBuilder searchPattern = new StringBuilder();
                    searchPattern.AppendFormat("*{0}", Properties.Resources.AutoTune_FileExtension);

                    // Every saved state file is deleted before a fresh start, so a later
                    // initialization cannot resume the previous run.
                    List<FileInfo> existingEntries = new List<FileInfo>(currentEntry.Directory.GetFiles(searchPattern.ToString()));

                    foreach (FileInfo existingEntry in existingEntries)
                    {
                        // Wildcard matching in GetFiles can return names whose extension only
                        // begins with the pattern's extension, so the suffix is checked again.
                        if (existingEntry.FullName.EndsWith(Properties.Resources.AutoTune_FileExtension))
                        {
                            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, "Delete AutoTuneState file: " + existingEntry.FullName);
                            File.Delete(existingEntry.FullName);
                        }
                    }                    

                    ParameterizedThreadStart start = new ParameterizedThreadStart(_Start);                    
                    m_AutoTuningThread = new Thread(start);
                    // Passing the profile as a non-null argument makes _Start take the fresh-start
                    // path.
                    m_AutoTuningThread.Start(profile);
                }
                else
                {
                    throw new System.InvalidOperationException("Auto tuning has already started. Must wait until auto tuning has fully stopped before starting again.");
                }
            }
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, "Starting Auto Tune... EXIT");
        }

        /// <summary>
        /// Callback used by the script handler to force auto tuning to stop before it
        /// has finished processing
        /// </summary>
        public void StopAutoTuning()
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, "Stopping Auto Tune... ENTER");
            // Requires InitAutoTuningHandler to have run, since m_AutoTuneEngine is null before
            // that.
            m_AutoTuneEngine.Stop();
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, "Stopping Auto Tune... EXIT");
        }

        /// <summary>
        /// Called to eliminate the current auto-tune resume time delay (e.g., Ctrl-C || Ctrl-D is pressed while waiting.  Does nothing if auto-tuning resume time delay is not active)
        /// </summary>
        public void ResetAutoTuneResumeDelay()
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, "Reset Auto Tune Resume Delay... ENTER");
            bool set = false;

            lock (m_Lock)
            {
                // m_ResumingAutoTune is true only during the resume delay in _Start. Outside that
                // window this method does nothing.
                if (m_ResumingAutoTune == true)
                {
                    set = true;

                    // Log that auto-tuning is being resumed on behalf of the client
                    if ((m_AutoTuneEngine != null) && (m_AutoTuneEngine.State != null) && (m_AutoTuneEngine.State.AutoTuningLog != null))
                    {
                        m_AutoTuneEngine.State.AddLogEntry (AutoTuningHandler.TopLevelId, PerfTunePublic.AutoTuneLogEntryTypes.Application | PerfTunePublic.AutoTuneLogEntryTypes.ResourceStrings, 
                                                               Properties.Resources.AutoTuning_ClientForcedResume);
                        m_AutoTuneEngine.ForceProgressUpdate(true);                               
                    }                    
                }
            }

            if (set)
            {
                // The event is set after leaving the lock. This ends the WaitOne in _Start early.
                m_AutoTuneResumeEvent.Set();
            }
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, "Reset Auto Tune Resume Delay... EXIT");
        }

        /// <summary>
        /// Configures the autotuning handler with the initial value of the full control auto tune object and watches
        /// for changes in the values so that the script can be re-generated
        /// </summary>
        protected void _InitAutoTuneDelegates ()
        {
            if (m_AutoTuneInterface != null)
            {
                PerfTuneFullControl.IAutoTune pAutoTune = this.m_AutoTuneInterface;
                // The same timer value is passed for every registration below.
                float pMaxTimer = 250;

                if (pAutoTune.AllowReboots != null)
                {
                    pAutoTune.RegisterCallback<bool>(pAutoTune.AllowReboots, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<bool>,bool>(_OnValueChanged<bool>));
                }

                if (pAutoTune.Acoustics != null)
                {
                    pAutoTune.RegisterCallback<PerfTunePublic.AcousticLimits>(pAutoTune.Acoustics.AcousticLimit, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<PerfTunePublic.AcousticLimits>, PerfTunePublic.AcousticLimits>(_OnValueChanged<PerfTunePublic.AcousticLimits>));

                    if ((pAutoTune.Acoustics.CaseFans != null) && (pAutoTune.Acoustics.CaseFans.NumCaseFans != null))
                    {
                        pAutoTune.RegisterCallback<int>(pAutoTune.Acoustics.CaseFans.NumCaseFans, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<int>, int>(_OnValueChanged<int>));
                    }

                    if ((pAutoTune.Acoustics.ComponentCooling != null) && (pAutoTune.Acoustics.ComponentCooling.CoolingOptions != null))
                    {
                        foreach (GenericParameters.FullControl.IParameterDiscrete<PerfTunePublic.CoolingTypes> pCoolingInterface in m_AutoTuneInterface.Acoustics.ComponentCooling.CoolingOptions.Values)
                        {
                            pAutoTune.RegisterCallback<PerfTunePublic.CoolingTypes>(pCoolingInterface, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<PerfTunePublic.CoolingTypes>, PerfTunePublic.CoolingTypes>(_OnValueChanged<PerfTunePublic.CoolingTypes>));
                        }
                    }
                }

                if (pAutoTune.TuningTarget != null)
                {
                    if (pAutoTune.TuningTarget.ApplicationTarget != null)
                    {
                        pAutoTune.RegisterCallback<PerfTunePublic.ApplicationTargets>(pAutoTune.TuningTarget.ApplicationTarget, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<PerfTunePublic.ApplicationTargets>, PerfTunePublic.ApplicationTargets>(_OnValueChanged<PerfTunePublic.ApplicationTargets>));
                    }

                    if (pAutoTune.TuningTarget.OptimizeCPU != null)
                    {
                        pAutoTune.RegisterCallback<bool>(pAutoTune.TuningTarget.OptimizeCPU, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<bool>, bool>(_OnValueChanged<bool>));
                    }

                    if (pAutoTune.TuningTarget.OptimizeMemory != null)
                    {
                        pAutoTune.RegisterCallback<bool>(pAutoTune.TuningTarget.OptimizeMemory, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<bool>, bool>(_OnValueChanged<bool>));
                    }

                    if (pAutoTune.TuningTarget.OptimizePCIE != null)
                    {
                        pAutoTune.RegisterCallback<bool>(pAutoTune.TuningTarget.OptimizePCIE, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<bool>, bool>(_OnValueChanged<bool>));
                    }
                }

                if ((pAutoTune.TuningTime != null) && (pAutoTune.TuningTime.TuningTime != null))
                {
                    // A tuning-time change only regenerates the stages. It does not call
                    // GetAvailableTuningTimes, unlike the other inputs.
                    pAutoTune.RegisterCallback(pAutoTune.TuningTime.TuningTime, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<TimeSpan>, TimeSpan>(_OnTuningTimeChanged<TimeSpan>));
                }

                if ((pAutoTune.VoltageLimits != null) && (pAutoTune.VoltageLimits.SpecLimit != null))
                {
                    // A voltage spec-limit change first updates the maximum voltages and then
                    // follows the common regeneration path.
                    pAutoTune.RegisterCallback<PerfTunePublic.SpecLimits>(pAutoTune.VoltageLimits.SpecLimit, pMaxTimer, new GenericParameters.ReadOnly.DelegatePropertyChanged<GenericParameters.ReadOnly.IParameterReader<PerfTunePublic.SpecLimits>, PerfTunePublic.SpecLimits>(_UpdateVoltageLimits));
                }
            }
        }

        /// <summary>
        /// Watches for changes of input the configuration parameters of the script and regenerates the stage list
        /// </summary>
        /// <typeparam name="T">The type of the property change (not-used)</typeparam>
        /// <param name="ignored1">The property that changed (not-used)</param>
        /// <param name="ignored2">The value that the property changed to (not-used)</param>
        protected void _OnValueChanged<T>(GenericParameters.ReadOnly.IParameterReader<T> ignored1, T ignored2)
        {
            ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, String.Format("Auto Tune Input Parameter Changed: Rebuilding scripts."));
            // Locks are always taken engine first, then interface, in all three handlers. Keep
            // this order so two handlers cannot deadlock. int.MaxValue milliseconds is about 24.8
            // days, which is effectively an unbounded wait.
            m_AutoTuneEngine.AcquireWriterLock(int.MaxValue);
            try
            {
                m_AutoTuneInterface.AcquireWriterLock(int.MaxValue);
                try
                {
                    m_AutoTuneEngine.GetAvailableTuningTimes(m_AutoTuneInterface);
                    // This nested call takes both writer locks again on the same thread, as does
                    // the one in _UpdateVoltageLimits. Both locks must therefore allow recursive
                    // writer acquisition.
                    _OnTuningTimeChanged (ignored1, ignored2);
                }
                finally
                {
                    m_AutoTuneInterface.ReleaseWriterLock();
                }
            }
            finally
            {
                m_AutoTuneEngine.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Regenerates the available stages and their run times
        /// </summary>
        /// <typeparam name="T">The type of the property change (not-used)</typeparam>
        /// <param name="ignored">The property that changed (not-used)</param>
        /// <param name="ignored2">The value that the property changed to (not-used)</param>
        protected void _OnTuningTimeChanged<T>(GenericParameters.ReadOnly.IParameterReader<T> ignored, T ignored2)
        {
            m_AutoTuneEngine.AcquireWriterLock(int.MaxValue);
            try
            {
                m_AutoTuneInterface.AcquireWriterLock(int.MaxValue);
                try
                {
                    IList<IAutoTuneStage> newStages = m_AutoTuneEngine.Generate(m_AutoTuneInterface);
                    
                    // The stage list is rebuilt from scratch. A null result leaves it empty, and
                    // the selected-stage count becomes 0.
                    m_AutoTuneInterface.TuningTime.TuningStages.Clear();
                    if (newStages != null)
                    {
                        PerfTunePublic.TuningStageInfo stageInfo;
                        foreach (IAutoTuneStage newStage in newStages)
                        {
                            stageInfo = new PerfTunePublic.TuningStageInfo();
                            stageInfo.Description = newStage.Message;
                            stageInfo.EstimatedTime = newStage.EstimatedTotalTime.Value; 
                            stageInfo.EstimatedTotalTasks = newStage.EstimatedTotalTaskCount;
                            m_AutoTuneInterface.TuningTime.TuningStages.Add(stageInfo);
                        }
                    }

                    // The count is set before NotifyTasksUpdated, so listeners see a list and
                    // count that agree.
                    m_AutoTuneInterface.TuningTime.NumSelectedTuningStages.Value = m_AutoTuneInterface.TuningTime.TuningStages.Count;                
                    m_AutoTuneInterface.TuningTime.NotifyTasksUpdated();
                }
                finally
                {
                    m_AutoTuneInterface.ReleaseWriterLock();
                }
            }
            finally
            {
                m_AutoTuneEngine.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Updates the maximum voltages and regenerates the available stages and their run times
        /// </summary>
        /// <param name="sender">The property that changed</param>
        /// <param name="new_value">The value that the property changed to</param>
        protected void _UpdateVoltageLimits(GenericParameters.ReadOnly.IParameterReader<PerfTunePublic.SpecLimits> sender, PerfTunePublic.SpecLimits new_value)
        {
            m_AutoTuneEngine.AcquireWriterLock(int.MaxValue);
            try
            {
                m_AutoTuneInterface.AcquireWriterLock(int.MaxValue);
                try
                {
                    m_AutoTuneInterface.VoltageLimits.UpdateMaxVoltages();
                    _OnValueChanged<PerfTunePublic.SpecLimits>(sender, new_value);
                }
                finally
                {
                    m_AutoTuneInterface.ReleaseWriterLock();
                }
            }
            finally
            {
                m_AutoTuneEngine.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Callback for when a WDT ping occurs. If the auto tuning procedure has indicated that
        /// it's processing has stopped then it will return true to indicate that the WDT still
        /// needs to be a ping.
        /// </summary>
        /// <param name="sender">The interface that performed the ping</param>
        /// <param name="obj">Not used</param>
        /// <returns></returns>
        protected bool _OnWdtPing(ITuningFunctions sender, object obj)
        {
            if (m_AutoTuningThread != null)
            {
                switch (m_AutoTuningThread.ThreadState)
                {
                    case ThreadState.StopRequested:
                    case ThreadState.Stopped:
                    case ThreadState.Suspended:
                    case ThreadState.SuspendRequested:
                    case ThreadState.Aborted:
                    case ThreadState.AbortRequested:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Function that is executed by the auto tuning thread. This function will not
        /// return until auto tuning procedure has finished its work. When the auto tuning
        /// procedure has finished then the provided callback will be called indicating
        /// if any rebooting needs to occur. This function will also update m_PerfTuneAutoTuneProgress
        /// as auto tuning progresses.
        /// </summary>
        /// <param name="obj">Not used</param>
        private void _Start(object obj)
        {
            #pragma warning disable 642
            // A null obj means resume from a deserialized state, after the resume delay. A
            // non-null obj is the ManualTuneProfile for a fresh start.
            bool createNewStateObject = false;
            Exception exc = null;
            // Each later check replaces exc, so the thrown message names the last null member
            // found.
            if (m_AutoTuneEngine == null)
            {
                exc = new AutoTuneException("Cannot begin auto tuning because m_AutoTuneEngine is null.");     
            }

            if (m_AutoTuneInterface == null)
            {
                exc = new AutoTuneException("Cannot begin auto tuning because m_AutoTuneInterface is null.");
            }

            if (m_OnTuningLoopExit == null)
            {
                exc = new AutoTuneException("Cannot begin auto tuning because m_OnTuningLoopExit is null.");
            }

            if (m_TuningFunctionInterface == null)
            {
                exc = new AutoTuneException("Cannot begin auto tuning because m_TuningFunctionInterface is null.");
            }

            if (m_PerfTuneAutoTuneProgress == null)
            {
                exc = new AutoTuneException("Cannot begin auto tuning because m_PerfTuneAutoTuneProgress is null.");
            }

            if (exc != null)
            {
                ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error, Properties.Resources.ScriptLineMessage_AutoTuneFailedInitialization, exc);
                // This throws before any subscription is made, so the finally block below is not
                // reached and has nothing to undo.
                throw exc;
            }

            if (obj != null)
            {
                Profile.AutoTuneProfile profile = new Profile.AutoTuneProfile();
                profile.CopyInputFromEx(m_AutoTuneInterface, Profile.ProfileSource.PerfTuneRsvDll);
                m_AutoTuneEngine.ConfigureAutoTuneInput(m_AutoTuneInterface, profile);
                m_AutoTuneEngine.Script = m_AutoTuneEngine.Generate(m_AutoTuneInterface);
                m_AutoTuneEngine.State = new AbstractAutoTuneEngine.StateObject(profile, m_TuningFunctionInterface, 1);
                m_AutoTuneEngine.State.StateAtStart = (Profile.ManualTuneProfile)obj;
                m_AutoTuneEngine.State.TimeStarted = DateTime.Now;
                // _AutoTuneEngine_OnStageUpdate casts this entry to List<String> and appends saved
                // file names to it. A resumed state must already carry the entry.
                m_AutoTuneEngine.State.CustomData.Add (this.GetType().FullName, new List<String>());
            }
            else
            {
                createNewStateObject = true;
            }

            // Both subscriptions are made before the try block and are undone in its finally.
            m_AutoTuneEngine.OnStageUpdate += new DelegateStage(_AutoTuneEngine_OnStageUpdate);
            m_TuningFunctionInterface.RegisterWatchdogTimerObject(this, new DelegatePingWatchdogTimer(_OnWdtPing));

            try
            {
                // This is the index of the last entry already logged. For example, 5 entries give
                // 4, and an empty log gives -1.
                m_AutoTuneEngine.LastLogEntryBeforeResume = m_AutoTuneEngine.State.AutoTuningLog.Count - 1;
                if (createNewStateObject == true)
                {
                    m_AutoTuneEngine.State.AddLogEntry (AutoTuningHandler.TopLevelId, PerfTunePublic.AutoTuneLogEntryTypes.Application | PerfTunePublic.AutoTuneLogEntryTypes.ResourceStrings,
                                                           String.Format (Properties.Resources.AutoTuning_ResumeStartDelay, m_Config.DefaultRebootTime));
                    m_AutoTuneEngine.ForceProgressUpdate(true);

                    lock (m_Lock)
                    {
                        // The flag is raised before the event is reset and cleared after the wait.
                        // ResetAutoTuneResumeDelay acts only while it is set.
                        m_ResumingAutoTune = true;
                    }

                    m_AutoTuneEngine.State.AddLogEntry (AutoTuningHandler.TopLevelId, PerfTunePublic.AutoTuneLogEntryTypes.Status | PerfTunePublic.AutoTuneLogEntryTypes.ResourceStrings,
                                                               String.Format (Properties.Resources.AutoTuning_ResetAutoTuneMRE, true));
                    m_AutoTuneEngine.ForceProgressUpdate(true);
                    // The event starts out signalled and stays so otherwise. Resetting it here is
                    // what makes the following wait block.
                    m_AutoTuneResumeEvent.Reset();
                    m_AutoTuneEngine.State.AddLogEntry (AutoTuningHandler.TopLevelId, PerfTunePublic.AutoTuneLogEntryTypes.Status | PerfTunePublic.AutoTuneLogEntryTypes.ResourceStrings,
                                                           String.Format (Properties.Resources.AutoTuning_ResumeDelayStart));
                    m_AutoTuneEngine.ForceProgressUpdate(true);
                    // Waits up to AutoTuneResumeDelay seconds; for example, 30 gives at most 30 s.
                    // A timeout and an early signal both continue the same way, so the result is
                    // ignored.
                    m_AutoTuneResumeEvent.WaitOne (TimeSpan.FromSeconds (m_Config.AutoTuneResumeDelay), true);
                    m_AutoTuneEngine.State.AddLogEntry (AutoTuningHandler.TopLevelId, PerfTunePublic.AutoTuneLogEntryTypes.Status | PerfTunePublic.AutoTuneLogEntryTypes.ResourceStrings,
                                                           String.Format (Properties.Resources.AutoTuning_ResumeWaitingComplete));
                    m_AutoTuneEngine.ForceProgressUpdate(true);
                    
                    lock (m_Lock)
                    {
                        m_ResumingAutoTune = false;
                    }
                    
                    m_AutoTuneEngine.State.AddLogEntry (AutoTuningHandler.TopLevelId, PerfTunePublic.AutoTuneLogEntryTypes.Application | PerfTunePublic.AutoTuneLogEntryTypes.ResourceStrings,
                                                           String.Format (Properties.Resources.AutoTuning_ResumeDelayComplete));
                    m_AutoTuneEngine.ForceProgressUpdate(true);
                }
                
                // Blocks until the engine stops. The nullable status is passed unchanged to
                // m_OnTuningLoopExit.
                Boolean? status = m_AutoTuneEngine.Start();

                lock (m_Lock)
                {
                    // CurrentStage may equal Script.Count once every stage is done. Anything
                    // larger is inconsistent, and the exit callback is skipped.
                    if (m_AutoTuneEngine.State.CurrentStage > m_AutoTuneEngine.Script.Count)
                    {
                        exc = new AutoTuneException("Unexpected m_AutoTuneEngine.State.CurrentStage > m_AutoTuneEngine.Script.Count");
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error, Properties.Resources.ScriptLineMessage_AutoTuneStageIndexTooHigh, exc);
                        throw exc;
                    }

                    // A finished script must not ask for a reboot. The exit callback is not called
                    // in that case either.
                    if ((m_AutoTuneEngine.State.CurrentStage == m_AutoTuneEngine.Script.Count) && (m_AutoTuneEngine.RebootRequested == true))
                    {
                        exc = new AutoTuneException("Auto Tuning subsystem cannot request a reboot if it is done auto tuning.");
                        ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Error, Properties.Resources.ScriptLineMessage_AutoTuneCannotRequestReboot, exc);
                        throw exc;
                    }

                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, 
                                          String.Format ("AutoTuningHandler._Start() : m_OnTuningLoopExit(RebootRequested={0}, status={1})",
                                                         m_AutoTuneEngine.RebootRequested,(status.HasValue ? status.Value.ToString() : "null")));
                    // This callback runs while m_Lock is held and m_AutoTuningThread is still set.
                    // Calling StartAutoTuning from inside it therefore throws
                    // InvalidOperationException.
                    m_OnTuningLoopExit(m_AutoTuneEngine.RebootRequested, status);
                }
            }
            finally
            {
                lock (m_Lock)
                {
                    // Clearing the thread under the lock lets StartAutoTuning begin a new run. It
                    // also lets manual state changes regenerate the script again.
                    m_AutoTuningThread = null;
                    m_AutoTuneEngine.GetAvailableTuningTimes(m_AutoTuneInterface);
                }

                // No completion time means the script did not finish. The watchdog is armed for
                // the next boot so that boot is supervised.
                if (!m_AutoTuneEngine.State.TimeScriptCompleted.HasValue)
                {
                    ExceptionHandling.Log(System.Diagnostics.EventLogEntryType.Information, String.Format("Auto-tuning attempting to enable watchdog timer for next system boot."));
                    m_TuningFunctionInterface.EnableSystemBootWithWdtEnabled();
                }

                m_TuningFunctionInterface.UnregisterWatchdogTimerObject(this);
                m_AutoTuneEngine.OnStageUpdate -= new DelegateStage(_AutoTuneEngine_OnStageUpdate);
			}

            #pragma warning restore 642
		}

        /// <summary>
        /// Callback for when ever the auto tuning engine has updated its current stage and the changes have
        /// been passed onto to the interface for progress reporting.
        /// </summary>
        /// <param name="sender">Auto tuning engine that raised the event</param>
        /// <param name="sender_stage">The new tuning stage that the auto tuner is in</param>
        /// <param name="sender_id">The id of the stage that the auto tuner is in</param>
        /// <remarks>This function basically propigates the changes to all auto tuning entities that need to know, including: saving current progress to file (if safe) and displaying the
        /// correct GUI information (non-safe). 
        /// </remarks>
        private void _AutoTuneEngine_OnStageUpdate (IAutoTuneScriptEngine sender, IAutoTuneStage sender_stage, ICollection<uint> sender_id, Boolean safe_to_save)
        {           
            // Files are written only when the engine reports that it is safe to save. Other stage
            // updates only affect progress reporting.
            if (safe_to_save)
            {
                // Compile updated current time for current profile state file filename
                StringBuilder filename = new StringBuilder();
                lock (m_Lock)
                {
                    // A reboot request, or no file yet, starts a new file with a newer tick stamp,
                    // which is the one initialization will pick. Otherwise the current file is
                    // overwritten.
                    if ((sender.RebootRequested) || (m_ATFilename == null))
                    {
                        String currentPath = Assembly.GetExecutingAssembly().Location;
                        System.IO.FileInfo currentEntry = new System.IO.FileInfo(currentPath);
                        filename.AppendFormat ("{0}{1}",currentEntry.Directory.FullName,System.IO.Path.DirectorySeparatorChar);
                        // Ticks is a long and never exceeds 19 digits, so D19 gives a fixed width.
                        // For example, 638000000000000000 becomes "0638000000000000000", which
                        // keeps string order equal to time order.
                        filename.AppendFormat (Properties.Resources.AutoTuneFileName, DateTime.Now.Ticks.ToString("D19"));
                    }
                    else
                    {
                        filename.Append(m_ATFilename);
                    }
            
                    StringBuilder message = new StringBuilder();
                    message.AppendFormat (Properties.Resources.AutoTuning_SavingProgress, filename.ToString());
                    // The log entry and the file name are added before serializing, so the saved
                    // state already records its own save.
                    sender.State.AddLogEntry (sender_id, PerfTunePublic.AutoTuneLogEntryTypes.Status | PerfTunePublic.AutoTuneLogEntryTypes.ResourceStrings, 
                                                 message.ToString());
                    ((List<String>)sender.State.CustomData[this.GetType().FullName]).Add (filename.ToString());

                    #region Store profile data

                    // FileMode.Create truncates an existing file of the same name. WriteThrough
                    // pushes each write to disk, so a reboot right after a save keeps the data.
                    FileStream fileStream = new FileStream(filename.ToString(), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None, 4096, System.IO.FileOptions.WriteThrough); // flush after every write
                    BinaryFormatter bfmtr = new BinaryFormatter();
                    bfmtr.Serialize(fileStream, (AutoTuneEngine)sender);
                    fileStream.Close();
         
                    #endregion
                    // The name is remembered only after the write has succeeded. Later safe saves
                    // reuse it until a reboot is requested.
                    m_ATFilename = filename.ToString();
                }
            }
        }
    }
}
