// The program's user settings (the designer form of Settings.settings): each property is one
// user-scoped setting, saved in the user's configuration file with its default given here.
namespace Spirit.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// The one instance every caller shares. Synchronized marks it so that reads and writes
        /// through the indexer take a lock, which lets the same settings object be used from
        /// threads other than the UI thread.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Returns the same object on every call, so a value set through one reference is seen
        /// through every other. Values reach the configuration file only when Save is called on
        /// this instance; the setters below only change the copy in memory.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The key string in each getter and setter must equal its property name, because
        /// ApplicationSettingsBase registers each setting under the property's name. A key that
        /// matches no property throws SettingsPropertyNotFoundException on first access.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeSettings {
            get {
                // The indexer returns the stored value already converted from its serialized text
                // to bool. When the user's file has no entry, it returns the attribute's default,
                // "True" parsed to true. The cast here only unboxes.
                return ((bool)(this["UpgradeSettings"]));
            }
            set {
                // Setting through the indexer first raises SettingChanging, which a handler can
                // cancel, then PropertyChanged; nothing is written to disk here.
                this["UpgradeSettings"] = value;
            }
        }
        
        /// <summary>
        /// The default is the literal text "DEFAULT", not null or an empty path, so a reader gets
        /// that text back until another value is set and saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DEFAULT")]
        public string CWD {
            get {
                return ((string)(this["CWD"]));
            }
            set {
                this["CWD"] = value;
            }
        }
        
        /// <summary>
        /// "1" is parsed into the double 1.0 when the user's file holds no value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Zoom {
            get {
                // A double setting unboxes straight from the indexer; a stored value of another
                // type would throw InvalidCastException here.
                return ((double)(this["Zoom"]));
            }
            set {
                this["Zoom"] = value;
            }
        }
        
        /// <summary>
        /// "NaN" is parsed into double.NaN, and the same holds for WinWidth, WinLeft and WinTop
        /// below. Every ordered or equality comparison with NaN is false, so only double.IsNaN
        /// tells the untouched default from a stored number.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double WinHeight {
            get {
                return ((double)(this["WinHeight"]));
            }
            set {
                this["WinHeight"] = value;
            }
        }
        
        /// <summary>
        /// Same NaN default as WinHeight; each of the four sizes and positions is set and saved on
        /// its own, so some can hold numbers while others are still NaN.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double WinWidth {
            get {
                return ((double)(this["WinWidth"]));
            }
            set {
                this["WinWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double WinLeft {
            get {
                return ((double)(this["WinLeft"]));
            }
            set {
                this["WinLeft"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double WinTop {
            get {
                return ((double)(this["WinTop"]));
            }
            set {
                this["WinTop"] = value;
            }
        }
        
        /// <summary>
        /// False until a value is saved; unlike the four doubles above, a bool setting has no unset
        /// marker of its own.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WinMaximized {
            get {
                return ((bool)(this["WinMaximized"]));
            }
            set {
                this["WinMaximized"] = value;
            }
        }
        
        /// <summary>
        /// The string is returned exactly as stored, with no parsing, so the settings layer does no
        /// checking of its contents.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QuickAccessToolbarLayout {
            get {
                return ((string)(this["QuickAccessToolbarLayout"]));
            }
            set {
                this["QuickAccessToolbarLayout"] = value;
            }
        }
        
        /// <summary>
        /// This property carries no DefaultSettingValueAttribute. A new user's file therefore
        /// supplies nothing to deserialize, and for this reference type the indexer yields null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Spirit.Properties.MruObservableCollection MyMRUItems {
            get {
                // The cast lets null through unchanged; only a stored object of another type makes
                // it throw.
                return ((global::Spirit.Properties.MruObservableCollection)(this["MyMRUItems"]));
            }
            set {
                this["MyMRUItems"] = value;
            }
        }
        
        /// <summary>
        /// Kept as the text "All" rather than as an enum, so the indexer parses nothing and any
        /// string can be stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("All")]
        public string DisplayWarningsFilter {
            get {
                return ((string)(this["DisplayWarningsFilter"]));
            }
            set {
                this["DisplayWarningsFilter"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to true; this and the two settings below are independent bools with no check
        /// between them.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsShowWarningsEnabled {
            get {
                return ((bool)(this["IsShowWarningsEnabled"]));
            }
            set {
                this["IsShowWarningsEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableGettingstartedTab {
            get {
                return ((bool)(this["EnableGettingstartedTab"]));
            }
            set {
                this["EnableGettingstartedTab"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableRssFeed {
            get {
                return ((bool)(this["EnableRssFeed"]));
            }
            set {
                this["EnableRssFeed"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false when the user's file holds no value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DocOptionsEnabled {
            get {
                return ((bool)(this["DocOptionsEnabled"]));
            }
            set {
                this["DocOptionsEnabled"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to 1. Under the multithreading converters, 1 reads as the toggle off and any
        /// value above 1 as on. Turning the toggle on stores Math.Max(2, ProcessorCount): 8 on an
        /// eight-processor machine, or 2 on a one-processor one.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int NumberOfThreads {
            get {
                // No range check is made here, so zero or a negative count is returned as it was
                // stored; the converters read every value up to 1 as off.
                return ((int)(this["NumberOfThreads"]));
            }
            set {
                this["NumberOfThreads"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to 600; the setter stores any int, zero and negatives included, with no
        /// clamping.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public int SymbolicResultMaximumSize {
            get {
                return ((int)(this["SymbolicResultMaximumSize"]));
            }
            set {
                this["SymbolicResultMaximumSize"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to 0 milliseconds; as with the other ints, the setter accepts any value without
        /// checking it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DelayRecalculationInMsecAfterCloseExcel {
            get {
                return ((int)(this["DelayRecalculationInMsecAfterCloseExcel"]));
            }
            set {
                this["DelayRecalculationInMsecAfterCloseExcel"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to true; this flag and the one below are stored separately, so both can be true
        /// at once.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowScriptableControlsWarningDialog {
            get {
                return ((bool)(this["ShowScriptableControlsWarningDialog"]));
            }
            set {
                this["ShowScriptableControlsWarningDialog"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false when the user's file holds no value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisableScriptableControls {
            get {
                return ((bool)(this["DisableScriptableControls"]));
            }
            set {
                this["DisableScriptableControls"] = value;
            }
        }
        
        /// <summary>
        /// This flag and IsScriptingRunWorksheetRecalculate both default to false, and each is set
        /// on its own.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsScriptingRunWorksheetOpen {
            get {
                return ((bool)(this["IsScriptingRunWorksheetOpen"]));
            }
            set {
                this["IsScriptingRunWorksheetOpen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsScriptingRunWorksheetRecalculate {
            get {
                return ((bool)(this["IsScriptingRunWorksheetRecalculate"]));
            }
            set {
                this["IsScriptingRunWorksheetRecalculate"] = value;
            }
        }
        
        /// <summary>
        /// An empty default; as with the other strings, the value is returned as stored, with no
        /// parsing or path checks.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PythonDirectoryPath {
            get {
                return ((string)(this["PythonDirectoryPath"]));
            }
            set {
                this["PythonDirectoryPath"] = value;
            }
        }
        
        /// <summary>
        /// Holds the literal "DEFAULT" until set, as do SharedTemplatesLocation and
        /// PathToDefaultTemplateForNewDocument below. Each has a matching Enable… flag that
        /// defaults to false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DEFAULT")]
        public string MyTemplatesLocation {
            get {
                return ((string)(this["MyTemplatesLocation"]));
            }
            set {
                this["MyTemplatesLocation"] = value;
            }
        }
        
        /// <summary>
        /// Paired with EnableCustomSharedTemplatesLocation; the two are saved independently.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DEFAULT")]
        public string SharedTemplatesLocation {
            get {
                return ((string)(this["SharedTemplatesLocation"]));
            }
            set {
                this["SharedTemplatesLocation"] = value;
            }
        }
        
        /// <summary>
        /// Paired with EnableCustomPathToDefaultTemplate. A path can be stored here while that flag
        /// stays false, since neither setter touches the other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DEFAULT")]
        public string PathToDefaultTemplateForNewDocument {
            get {
                return ((string)(this["PathToDefaultTemplateForNewDocument"]));
            }
            set {
                this["PathToDefaultTemplateForNewDocument"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false. The settings layer does not tie this flag to the value of
        /// MyTemplatesLocation.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableCustomMyTemplatesLocation {
            get {
                return ((bool)(this["EnableCustomMyTemplatesLocation"]));
            }
            set {
                this["EnableCustomMyTemplatesLocation"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false and is changed only through its own setter.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableCustomSharedTemplatesLocation {
            get {
                return ((bool)(this["EnableCustomSharedTemplatesLocation"]));
            }
            set {
                this["EnableCustomSharedTemplatesLocation"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false, independently of whatever PathToDefaultTemplateForNewDocument holds.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableCustomPathToDefaultTemplate {
            get {
                return ((bool)(this["EnableCustomPathToDefaultTemplate"]));
            }
            set {
                this["EnableCustomPathToDefaultTemplate"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false when the user's file holds no value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OptOutQualityAgent {
            get {
                return ((bool)(this["OptOutQualityAgent"]));
            }
            set {
                // As with every setter here, the change lives only in memory until Save is called
                // on Settings.Default.
                this["OptOutQualityAgent"] = value;
            }
        }
    }
}
