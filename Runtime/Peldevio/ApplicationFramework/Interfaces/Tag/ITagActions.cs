
/*
 * Declares the tag operations the action system can offer. Each method carries an Action attribute
 * whose strings say how the action is identified, labelled, pictured, edited and grouped. All
 * seven actions share one group name and the same key-panel and headless support flags. Six name
 * the same editor type, and SetString names a string-specific one.
 */
namespace Peldevio.ApplicationFramework.Interfaces.Tag
{
    /// <summary>
    /// Used by the Tools project and the ActionTypeFactory, which is interface driven, to create an manage tag actions.  
    /// </summary>
    public interface ITagActions
    {
        /// <summary>
        /// Name is the identifier string and ActionName the shown text. EditorTypeName is an
        /// assembly-qualified type name held as a string, so the compiler does not check it, and
        /// renaming or moving the editor class is not caught at build time.
        /// </summary>
        [Action(
            Name = "IncrementAnalog",
            ActionName = "Increment Analog",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Tag_increment.png",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataItemActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
            GroupName = "TagActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]
        void IncrementAnalog(VariantValue deltaValue);

        /// <summary>
        /// Mirrors IncrementAnalog with its own name and image. deltaValue is a VariantValue, so
        /// the signature does not fix the amount's type.
        /// </summary>
        [Action(
            Name = "DecrementAnalog",
            ActionName = "Decrement Analog",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Tag_decrement.png",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataItemActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
            GroupName = "TagActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]
        void DecrementAnalog(VariantValue deltaValue);

        /// <summary>
        /// Unlike the increment and decrement actions, this takes the value to set rather than a
        /// change amount.
        /// </summary>
        [Action(
            Name = "SetAnalog",
            ActionName = "Set Analog",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Tag_setvalue.png",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataItemActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
            GroupName = "TagActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]
        void SetAnalog(VariantValue newValue);

        /// <summary>
        /// SetTag, ResetTag and ToggleTag take no arguments, so all they act on must come from the
        /// tag itself. They still name the same editor type as the analog actions.
        /// </summary>
        [Action(Name = "SetTag",
            ActionName = "Set Tag",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Tag_set.png",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataItemActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
            GroupName = "TagActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]        
        void SetTag();

        /// <summary>
        /// Name and ActionName differ only by spacing, and both are written out explicitly rather
        /// than derived from each other.
        /// </summary>
        [Action(Name = "ResetTag",
            ActionName = "Reset Tag",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Tag_reset.png",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataItemActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
            GroupName = "TagActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]       
        void ResetTag();
        
        /// <summary>
        /// KeyPanelIsSupported and HeadlessIsSupported take enum values. Every action here uses
        /// Supported and HeadlessAndDisplaysSupported.
        /// </summary>
        [Action(Name = "ToggleTag",
            ActionName = "Toggle Tag",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Tag_toggle.png",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataItemActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
            GroupName = "TagActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]  
        void ToggleTag();

        /// <summary>
        /// This is the only action whose EditorTypeName points at the string editor type and whose
        /// parameter is a plain string instead of a VariantValue.
        /// </summary>
        [Action(Name = "SetString",
            ActionName = "Set String",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Tag_setstring.png",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.StringDataItemActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
            GroupName = "TagActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)] 
        void SetString(string value);
    }
}
