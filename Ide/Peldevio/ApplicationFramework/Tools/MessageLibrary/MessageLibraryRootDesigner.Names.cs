namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
    public partial class MessageLibraryRootDesigner
    {
        /// <summary>
        /// A text group's new name must be valid and unused in the designer's container; when it
        /// is not, the name service's message replaces the error text.
        /// </summary>
        internal bool IsValidName(string oldName, string newName, ref string errorText)
        {
            return this.NameCreationService.IsUniqueAndValidName(newName, this.DesignerHost.Container, ref errorText);
        }
    }
}
