namespace OsaSimulator.UI {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class HTTPErrorCodes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal HTTPErrorCodes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OsaSimulator.UI.HTTPErrorCodes", typeof(HTTPErrorCodes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string HTTP400 {
            get {
                return ResourceManager.GetString("HTTP400", resourceCulture);
            }
        }
        
        internal static string HTTP401 {
            get {
                return ResourceManager.GetString("HTTP401", resourceCulture);
            }
        }
        
        internal static string HTTP403 {
            get {
                return ResourceManager.GetString("HTTP403", resourceCulture);
            }
        }
        
        internal static string HTTP404 {
            get {
                return ResourceManager.GetString("HTTP404", resourceCulture);
            }
        }
        
        internal static string HTTP405 {
            get {
                return ResourceManager.GetString("HTTP405", resourceCulture);
            }
        }
        
        internal static string HTTP406 {
            get {
                return ResourceManager.GetString("HTTP406", resourceCulture);
            }
        }
        
        internal static string HTTP407 {
            get {
                return ResourceManager.GetString("HTTP407", resourceCulture);
            }
        }
        
        internal static string HTTP408 {
            get {
                return ResourceManager.GetString("HTTP408", resourceCulture);
            }
        }
        
        internal static string HTTP409 {
            get {
                return ResourceManager.GetString("HTTP409", resourceCulture);
            }
        }
        
        internal static string HTTP410 {
            get {
                return ResourceManager.GetString("HTTP410", resourceCulture);
            }
        }
        
        internal static string HTTP412 {
            get {
                return ResourceManager.GetString("HTTP412", resourceCulture);
            }
        }

        internal static string HTTP413 {
            get {
                return ResourceManager.GetString("HTTP413", resourceCulture);
            }
        }
        
        internal static string HTTP414 {
            get {
                return ResourceManager.GetString("HTTP414", resourceCulture);
            }
        }
        
        internal static string HTTP415 {
            get {
                return ResourceManager.GetString("HTTP415", resourceCulture);
            }
        }
        
        internal static string HTTP500 {
            get {
                return ResourceManager.GetString("HTTP500", resourceCulture);
            }
        }
        
        internal static string HTTP501 {
            get {
                return ResourceManager.GetString("HTTP501", resourceCulture);
            }
        }
        
        internal static string HTTP502 {
            get {
                return ResourceManager.GetString("HTTP502", resourceCulture);
            }
        }
        
        internal static string HTTP503 {
            get {
                return ResourceManager.GetString("HTTP503", resourceCulture);
            }
        }
        
        internal static string HTTP504 {
            get {
                return ResourceManager.GetString("HTTP504", resourceCulture);
            }
        }
        
        internal static string HTTP505 {
            get {
                return ResourceManager.GetString("HTTP505", resourceCulture);
            }
        }
    }
}
