namespace Poof.TEXTS {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TITLE_TXT {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TITLE_TXT() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Poof.TEXTS.TITLE_TXT", typeof(TITLE_TXT).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string TITLE_EXIT {
            get {
                return ResourceManager.GetString("TITLE_EXIT", resourceCulture);
            }
        }
        
        internal static string TITLE_NEW_GAME {
            get {
                return ResourceManager.GetString("TITLE_NEW_GAME", resourceCulture);
            }
        }
        
        internal static string TITLE_OPTION_GRAPH {
            get {
                return ResourceManager.GetString("TITLE_OPTION_GRAPH", resourceCulture);
            }
        }
        
        internal static string TITLE_OPTION_INPUT {
            get {
                return ResourceManager.GetString("TITLE_OPTION_INPUT", resourceCulture);
            }
        }
        
        internal static string TITLE_OPTIONS {
            get {
                return ResourceManager.GetString("TITLE_OPTIONS", resourceCulture);
            }
        }
    }
}
