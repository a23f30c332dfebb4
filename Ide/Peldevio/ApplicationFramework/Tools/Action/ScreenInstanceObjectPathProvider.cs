using System.CodeDom;
using System.ComponentModel.Design;
using System.Linq;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.Screen.Utilities;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// Builds code access to a screen instance or alias named in an object path.
    /// </summary>
    public class ScreenInstanceObjectPathProvider : IActionObjectPathProvider
    {       
        /// <summary>
        /// Determines whether the specified object should be handled by the provider.
        /// </summary>
        /// <param name="objectName">The object name.</param>
        /// <param name="objectPath">The object path.</param>
        /// <returns>True if the provider should handle the object, false otherwise.</returns>
        public bool UsePathProvider(string objectName, string objectPath)
        {
            // Handles the object only when the instance or alias name taken from the path equals
            // the given object name.
            if (ScreenUtilities.GetInstanceOrAliasNameFromObjectPath(objectPath) != objectName)
            {
                return false;
            }

            return true;
        }       

        /// <summary>
        /// Generates a code expression for the object path.
        /// </summary>
        /// <param name="targetObject">The target object.</param>
        /// <param name="objectName">The object name.</param>
        /// <param name="objectPath">The object path.</param>
        /// <returns>The generated code expression.</returns>
        public CodeExpression CreateExpression(CodeExpression targetObject, string objectName, string objectPath)
        {
            // Produces a property reference on the target named after the instance or alias; the
            // object name is not used here.
            return new CodePropertyReferenceExpression(targetObject, GetInstanceName(objectPath));
        }

        #region Private Methods
        private static string GetInstanceName(string objectPath)
        {
            return ScreenUtilities.GetInstanceOrAliasNameFromObjectPath(objectPath);
        }

        private static IProjectManager GetProjectService()
        {
            return ServiceContainerCF.Instance.GetService(typeof(IProjectManager)) as IProjectManager;
        }
        /// <summary>
        /// Searches screens only one level down inside group project items and returns the first
        /// match by exact name, or null.
        /// </summary>
        private static IScreenRootComponent GetScreen(string screenName)
        {
            IProjectManager projectManager = GetProjectService();

            foreach (GroupProjectItem groupProjectItem in projectManager.Project.ProjectItems.OfType<GroupProjectItem>())
            {
                ScreenDesignerProjectItem screenDesignerProjectItem =
                    groupProjectItem.ProjectItems.OfType<ScreenDesignerProjectItem>().Where(item => item.Name == screenName).FirstOrDefault();

                if (screenDesignerProjectItem != null)
                {
                    // Gives null when the designer root is not a screen root component.
                    return ((IDesignerHost)((IDesignerProjectItem)screenDesignerProjectItem).DesignerHost).RootComponent as IScreenRootComponent;
                }
            }

            return null;
        }
        #endregion
    }
}
