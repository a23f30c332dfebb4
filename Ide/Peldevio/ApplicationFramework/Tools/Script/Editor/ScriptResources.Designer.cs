using System.Globalization;
using System.Resources;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ScriptResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScriptResources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Peldevio.ApplicationFramework.Tools.Script.Editor.ScriptEditorHolder", typeof(ScriptResources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Script Editor.
        /// </summary>
        internal static string ResultsPaneTitle
        {
            get
            {
                return ResourceManager.GetString("ResultsPaneTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string for the script editor caption.
        /// </summary>
        internal static string ScriptEditorCaption
        {
            get
            {
                return ResourceManager.GetString("ScriptEditorCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string for the warning logged when a member's binding markers cannot be read ({0} type, {1} member, {2} error).
        /// </summary>
        internal static string BindingMarkersFailed
        {
            get
            {
                return ResourceManager.GetString("BindingMarkersFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up the namespaces offered to scripts on targets other than the PC, separated by semicolons or line breaks.
        /// </summary>
        internal static string NamespacesNonLaptopAssemblies
        {
            get
            {
                return ResourceManager.GetString("NamespacesNonLaptopAssemblies", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up the namespaces offered to scripts on every target, separated by semicolons or line breaks.
        /// </summary>
        internal static string NamespacesBaseAssemblies
        {
            get
            {
                return ResourceManager.GetString("NamespacesBaseAssemblies", resourceCulture);
            }
        }
    }
}
