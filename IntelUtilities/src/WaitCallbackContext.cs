namespace Intel.Utilities
{
    /// <summary>
    /// Bundles a callback, the caller's state and extra items so they can travel as one state
    /// object to a thread-pool thread.
    /// </summary>
    public class WaitCallbackContext
    {
        //
        // Class to use to carry the context required to execute a supplied callback on a ThreadPool thread.
        // The callback is supplied, as is the calling context, as well as some arbitrary array of items
        // that the module might need.

        public System.Threading.WaitCallback Callback;
        public object CallerContext;
        public object[] ModuleContext;
        public WaitCallbackContext(System.Threading.WaitCallback callback, object context, params object[] modulecontext)
        {
            Callback = callback;
            CallerContext = context;
            ModuleContext = modulecontext;
        }
    }
}
