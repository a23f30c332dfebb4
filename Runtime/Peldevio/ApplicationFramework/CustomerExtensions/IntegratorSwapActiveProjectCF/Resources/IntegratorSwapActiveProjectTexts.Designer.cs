namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class IntegratorSwapActiveProjectTexts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal IntegratorSwapActiveProjectTexts() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF.Resources.IntegratorSwapActiveProjectTexts", typeof(IntegratorSwapActiveProjectTexts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension project is already running..
        /// </summary>
        public static string ExtensionProjectAlreadyRunning {
            get {
                return ResourceManager.GetString("ExtensionProjectAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no template project to replace the active project with..
        /// </summary>
        public static string NoTemplateProjectToReplaceWith {
            get {
                return ResourceManager.GetString("NoTemplateProjectToReplaceWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not available in simulation mode..
        /// </summary>
        public static string NotAvailableInSimulationMode {
            get {
                return ResourceManager.GetString("NotAvailableInSimulationMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replacing the active project with the extension project....
        /// </summary>
        public static string ReplacingWithExtensionProject {
            get {
                return ResourceManager.GetString("ReplacingWithExtensionProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replacing the active project with the template project....
        /// </summary>
        public static string ReplacingWithTemplateProject {
            get {
                return ResourceManager.GetString("ReplacingWithTemplateProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unpacking the template project....
        /// </summary>
        public static string UnzipTemplateProjects {
            get {
                return ResourceManager.GetString("UnzipTemplateProjects", resourceCulture);
            }
        }
    }
}
