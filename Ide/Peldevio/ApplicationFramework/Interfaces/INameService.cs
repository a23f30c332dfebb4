using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This service provides functionality to the name of object as well as the objects of the acutal project. 
    /// Renaming of the model is handled here as well.
    /// </summary>
    public interface INameService
    {
        /// <summary>
        /// Raised after an object has been renamed.
        /// </summary>
        event EventHandler<RenameEventArgs> AfterRename;

        /// <summary>
        /// This Method is a <para>Kind of internal constructor</para>
        /// as constructor cant be used due to lazy loading/ service loading
        /// </summary>
        void Init();

        /// <summary>
        /// Gets the name of the current project
        /// </summary>
        /// <returns>name of the current project</returns>
        string GetProjectName();

        /// <summary>
        /// This Method Returns the name of the object to get
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>the name of the object to get, <para>NULL</para> if the object is not found</returns>
        string GetObjectName(object obj);

        /// <summary>
        /// Do a check of the object if renaming is allowed. Used to 
        /// disable rename.
        /// </summary>
        /// <param name="objectToCheck">Object to check if this object needs to be renamed.</param>
        /// <returns>A boolean value, true if renaming is allowed.</returns>
        bool IsRenameAllowed(object objectToCheck);
        /// <summary>
        /// renames the passed object if the passed name is valid
        /// </summary>
        /// <param name="objectToRename">the object to rename</param>
        /// <param name="newName">the new name of the object</param>
        /// <param name="oldName"></param>
        void RenameObject(object objectToRename,string newName,string oldName = null);

        /// <summary>
        /// renames the passed object with the ability to verify the new name
        /// </summary>
        /// <param name="objectToRename"></param>
        /// <param name="existingName"></param>
        void RenameObjectWithMessageBox(object objectToRename, string existingName);

        /// <summary>
        /// Renames the current project.
        /// </summary>
        void RenameProject(string newName);

        /// <summary>
        /// Returns the name entered in the dialog.
        /// </summary>
        string ShowRenameDialog(string currentName);
    }
}
