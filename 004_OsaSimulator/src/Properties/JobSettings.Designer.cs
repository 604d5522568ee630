namespace OsaSimulator.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class JobSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static JobSettings defaultInstance = ((JobSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new JobSettings())));
        
        public static JobSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\"\"")]
        public string scanColorMode {
            get {
                return ((string)(this["scanColorMode"]));
            }
            set {
                this["scanColorMode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool paperNotDetectState {
            get {
                return ((bool)(this["paperNotDetectState"]));
            }
            set {
                this["paperNotDetectState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool sizeNotSelectedState {
            get {
                return ((bool)(this["sizeNotSelectedState"]));
            }
            set {
                this["sizeNotSelectedState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\"\"")]
        public string prnColorMode {
            get {
                return ((string)(this["prnColorMode"]));
            }
            set {
                this["prnColorMode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\"\"")]
        public string scanJobError {
            get {
                return ((string)(this["scanJobError"]));
            }
            set {
                this["scanJobError"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\"\"")]
        public string prnJobError {
            get {
                return ((string)(this["prnJobError"]));
            }
            set {
                this["prnJobError"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int prnjobStatus {
            get {
                return ((int)(this["prnjobStatus"]));
            }
            set {
                this["prnjobStatus"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int scanjobStatus {
            get {
                return ((int)(this["scanjobStatus"]));
            }
            set {
                this["scanjobStatus"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int scanResult {
            get {
                return ((int)(this["scanResult"]));
            }
            set {
                this["scanResult"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int prnResult {
            get {
                return ((int)(this["prnResult"]));
            }
            set {
                this["prnResult"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        public decimal scanMSbwnStateChng {
            get {
                return ((decimal)(this["scanMSbwnStateChng"]));
            }
            set {
                this["scanMSbwnStateChng"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        public decimal prnMSbwnStateChng {
            get {
                return ((decimal)(this["prnMSbwnStateChng"]));
            }
            set {
                this["prnMSbwnStateChng"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OSA_SYSTEM_TROUBLE")]
        public global::OSARemotableTypes.E_OSA_ERROR_MAINCODE_TYPE jobMainErrorCode {
            get {
                return ((global::OSARemotableTypes.E_OSA_ERROR_MAINCODE_TYPE)(this["jobMainErrorCode"]));
            }
            set {
                this["jobMainErrorCode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SCAN")]
        public string JobMode {
            get {
                return ((string)(this["JobMode"]));
            }
            set {
                this["JobMode"] = value;
            }
        }
    }
}
