namespace MacroExtensions.Model
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;

    using Core.Component.Api.CodeGeneration;
    using Core.Component.Api.ComponentModel;
    using Core.Component.Api.Instantiation;

    using MacroExtensions.Feature;
    using MacroExtensions.Interface;

    using Peldevio.ApplicationFramework.Common.Designer;

    

    /// <summary>
    /// Instances of this class appear as top items in the Macro Explorer design tool. 
    /// All user Macros appear as children of this tree item.
    /// </summary>
    [DesignerMetadata(
        typeof(Component),
        typeof(MacroRootComponent),
        LoadOnStartup = false,
        AllowMultiple = false,
        AlwaysHidden = false,
        Deletable = false,
        AllowImport = false,
        Scriptable = false,
        FeatureType = typeof(MacroFeature))]
    [PeldevioDesigner(DESIGNER, "System.ComponentModel.Design.IRootDesigner")]
    [DesignerPresentation(
        "Functions",
        MacroConstantsCF.GlobalMacroFunctionDisplayName,
        "pack://application:,,,/MacroExtensionsIde;component/Images/Macro_32x32.png", "pack://application:,,,/MacroExtensionsIde;component/Images/Macro_32x32.png")]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true, generateAccessor: true, defaultInstanceName: "GlobalMacro")]
    public class MacroRootComponent : DesignerItemBase    
    {
        /// <summary>
        /// The name of the designer to use when editing MacroRootComponents.
        /// </summary>
        private const string DESIGNER = "MacroExtensions.ModelSupport.MacroRootDesigner, MacroExtensionsIde";

        /// <summary>
        /// Initializes a new instance of the <see cref="MacroRootComponent" /> class.
        /// </summary>
        public MacroRootComponent()
        {
        }
    }
}
