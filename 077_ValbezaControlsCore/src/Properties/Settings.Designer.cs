namespace Valbeza.Controls.Core.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.10.3")]
    internal sealed class Settings : ApplicationSettingsSafe {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.SettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool HandleFocusForIme {
            get {
                return ((bool)(this["HandleFocusForIme"]));
            }
            set {
                this["HandleFocusForIme"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableFontCaching {
            get {
                return ((bool)(this["EnableFontCaching"]));
            }
            set {
                this["EnableFontCaching"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000000")]
        public int MaxNumberOf2dPoints {
            get {
                return ((int)(this["MaxNumberOf2dPoints"]));
            }
            set {
                this["MaxNumberOf2dPoints"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("40000")]
        public int MaxNumberOf3dPoints {
            get {
                return ((int)(this["MaxNumberOf3dPoints"]));
            }
            set {
                this["MaxNumberOf3dPoints"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        public int MinPointsForDensity {
            get {
                return ((int)(this["MinPointsForDensity"]));
            }
            set {
                this["MinPointsForDensity"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50000")]
        public int MinPointsForForceDensity {
            get {
                return ((int)(this["MinPointsForForceDensity"]));
            }
            set {
                this["MinPointsForForceDensity"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        public int DensityPointsPrintDPI {
            get {
                return ((int)(this["DensityPointsPrintDPI"]));
            }
            set {
                this["DensityPointsPrintDPI"] = value;
            }
        }
    }
}
