// The library's user settings (the designer form of Settings.settings): each property is one
// user-scoped setting, saved in the user's configuration file with its default given here.
namespace Valbeza.Controls.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The printer that prints to PDF; empty for none.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(DefaultPdfDriverNames.MicrosoftPrintToPdf)]
        public string MicrosoftPdfDriverName {
            get {
                return ((string)(this["MicrosoftPdfDriverName"]));
            }
            set {
                this["MicrosoftPdfDriverName"] = value;
            }
        }
    }
}
