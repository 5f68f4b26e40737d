namespace Intel.PerfTune.RemotingServer
{
    /// <summary>
    /// A method of linking the newly created remote boundary to the server
    /// </summary>
    public interface IPerfTuneInitializer
    {
        /// <summary>
        /// Links all the process interfaces to the new remoting boundary object
        /// </summary>
        void InitRemotingBoundary(
            Intel.PerfTune.FullControl.IManualTune manual_tune,
            Intel.PerfTune.FullControl.IHardwareMonitor hardware_monitor,
            Intel.PerfTune.FullControl.IAutoTune auto_tune);

        /// <summary>
        /// Registers the remoting interface for the profile
        /// </summary>
        void RegisterProfileChange(Intel.PerfTune.FullControl.IManualTune manualTune);
    }

}
