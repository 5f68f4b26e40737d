namespace Intel.PerfTune.HardwareAbstraction.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Intel.PerfTune.HardwareAbstraction.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The hardware command response could not be taken from the queue..
        /// </summary>
        internal static string FAIL_DequeueResponse {
            get {
                return ResourceManager.GetString("FAIL_DequeueResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load the settings table from the disk store file {0}..
        /// </summary>
        internal static string FAIL_LoadTableFromDisk {
            get {
                return ResourceManager.GetString("FAIL_LoadTableFromDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save the settings table to the disk store file {0}..
        /// </summary>
        internal static string FAIL_SaveTableToDisk {
            get {
                return ResourceManager.GetString("FAIL_SaveTableToDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to forward the result of hardware command message {0} to its sender..
        /// </summary>
        internal static string UnableToForwardResultError {
            get {
                return ResourceManager.GetString("UnableToForwardResultError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected error in the hardware command processor..
        /// </summary>
        internal static string UnexpectedError {
            get {
                return ResourceManager.GetString("UnexpectedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unhandled exception in the hardware command processor.
        /// </summary>
        internal static string UnhandledException {
            get {
                return ResourceManager.GetString("UnhandledException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thermal zone: the high warning temperature lies above the range maximum..
        /// </summary>
        internal static string WARN_ThermalZoneHwtRmax {
            get {
                return ResourceManager.GetString("WARN_ThermalZoneHwtRmax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thermal zone: the normal maximum lies above the high warning temperature..
        /// </summary>
        internal static string WARN_ThermalZoneNmaxHwt {
            get {
                return ResourceManager.GetString("WARN_ThermalZoneNmaxHwt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thermal zone: the normal minimum lies above the normal maximum..
        /// </summary>
        internal static string WARN_ThermalZoneNminNmax {
            get {
                return ResourceManager.GetString("WARN_ThermalZoneNminNmax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thermal zone: the range minimum lies above the normal minimum..
        /// </summary>
        internal static string WARN_ThermalZoneRminNmin {
            get {
                return ResourceManager.GetString("WARN_ThermalZoneRminNmin", resourceCulture);
            }
        }
    }
}
