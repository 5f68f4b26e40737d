namespace Intel.PerfTune.HardwareAbstraction.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int BlockReadModifyWriteMultiArrayDimension
        {
            get
            {
                return ((int)(this["BlockReadModifyWriteMultiArrayDimension"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BlockReadModifyWriteIndexArrayIndex
        {
            get
            {
                return ((int)(this["BlockReadModifyWriteIndexArrayIndex"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int BlockReadModifyWriteAndMaskArrayIndex
        {
            get
            {
                return ((int)(this["BlockReadModifyWriteAndMaskArrayIndex"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int BlockReadModifyWriteOrMaskArrayIndex
        {
            get
            {
                return ((int)(this["BlockReadModifyWriteOrMaskArrayIndex"]));
            }
        }
    }
}
