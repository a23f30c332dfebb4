namespace MacroExtensions.Interface
{
    /// <summary>
    /// Type-Names für Action Editor und Service
    /// </summary>
    public class TypeNames
    {
        /// <summary>
        /// The Action Editor Type name.
        /// </summary>
        public const string MacroActionEditor = "MacroExtensions.Action.MacroActionEditor, MacroExtensionsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
    }
}
