namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    #region References

    using Peldevio.ApplicationFramework.Common.Data;

    #endregion
    
    /// <summary>
    /// Base class of each project item
    /// </summary>
    public abstract class ProjectItemBase : NotifyPropertyChanged
    {
        #region Methods

        /// <summary>
        /// Loads the context menu.
        /// </summary>
        public abstract void LoadContextualMenu();

        #endregion
    }
}
