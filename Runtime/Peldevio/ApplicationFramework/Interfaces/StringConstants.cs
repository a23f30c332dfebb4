/*
 * Shared string literals for generated code and object naming: a generated namespace, class name
 * prefix and names, a manifest resource name, path roots such as Tags and Globals with their dot
 * separator, generated method and field names, a node-ID addressing token and the default HMI
 * style name. Const values are copied into calling assemblies at compile time, so changing one
 * needs those callers rebuilt. ObjectNameSeparatorChar is a static readonly field set in the
 * static constructor, so it is read at run time instead.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public static class StringConstants
    {
        public const string PeldevioApplicationFrameworkGenerated = "Peldevio.ApplicationFramework.Generated";

        public const string AuditTrailDescriptionsClassNamePrefix = "AuditTrailDescriptionsFor";

        public const string GlobalDataItemExposureClassName = "GlobalDataItemExposure";

        public const string PeldevioManifestResourceName = "Peldevio.ApplicationFramework.PeldevioIDE.GeneratedManifests.PeldevioIDE.exe.manifest";

        public const string Tags = "Tags";
        public const string Interval = "Interval";
        /// <summary>
        /// The separator is written out here rather than built from Tags and ObjectNameSeparator,
        /// so the three must be kept in step by hand.
        /// </summary>
        public const string TagsRoot = "Tags.";
        public const string Globals = "Globals";
        public static readonly char ObjectNameSeparatorChar;
        public const string ObjectNameSeparator = ".";
        /// <summary>
        /// Built at compile time from the two constants, giving "Globals.".
        /// </summary>
        public const string GlobalsPrefix = Globals + ObjectNameSeparator;
        public const string Screens = "Screens";
        public const string EmptyString = "";

        public const string ScreenFormTypeName = "Peldevio.ApplicationFramework.Controls.Controls.Form";

        public const string InitializeObjectsMethodName = "InitializeObjects";
        public const string InitializeComponentName = "InitializeComponent";
        public const string InitializeObjectCreationsMethodName = "InitializeObjectCreations";
        /// <summary>
        /// Holds a {0} placeholder for a composite-format call; formatting it with Main gives
        /// m_Initialized_Main.
        /// </summary>
        public const string ScreenIsInitializedFieldName = "m_Initialized_{0}";
        public const string NodeIdAddressingToken = "*";

        /// <summary>
        /// The style name an HMI control has when no style of its own was chosen.
        /// </summary>
        public const string DefaultStyleNameOfHmiControl = "DefaultStyle";

        static StringConstants()
        {
            // Matches ObjectNameSeparator, the string form of the same separator.
            ObjectNameSeparatorChar = '.';
        }
    }
}
