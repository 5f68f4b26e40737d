namespace Intel.PerfTune.CommonDefs
{
    /// <summary>
    /// Marks a setting that is bound to its tuning parameter only once every item has answered its
    /// initialization (the thermal settings, which are bound per fan controller or zone).
    /// </summary>
    public interface IInitializedSettingDeferred
    {
    }
}
