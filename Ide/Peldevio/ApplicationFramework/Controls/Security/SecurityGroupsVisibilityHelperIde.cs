using System.Linq;
using System.Windows;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Security
{
    /// <summary>
    /// The security groups and the access-denied visibility of the designer's selected elements
    /// (SecurityProperties): read from the primary selection, written to every selected element.
    /// </summary>
    public class SecurityGroupsVisibilityHelperIde
    {
        public SecurityGroups SecurityGroupsRequired
        {
            get
            {
                var element = PrimarySelection;
                return element != null ? SecurityProperties.GetSecurityGroupsRequired(element) : SecurityGroups.None;
            }
            set
            {
                foreach (var element in SelectedElements)
                    SecurityProperties.SetSecurityGroupsRequired(element, value);
            }
        }

        public VisibilityModes VisibilityOnAccessDenied
        {
            get
            {
                var element = PrimarySelection;
                return element != null ? SecurityProperties.GetVisibilityOnAccessDenied(element) : VisibilityModes.Default;
            }
            set
            {
                foreach (var element in SelectedElements)
                    SecurityProperties.SetVisibilityOnAccessDenied(element, value);
            }
        }

        private static System.ComponentModel.Design.ISelectionService SelectionService
        {
            get { return (System.ComponentModel.Design.ISelectionService)ServiceContainerCF.GetService<IGlobalSelectionService>(); }
        }

        private static FrameworkElement PrimarySelection
        {
            get { return SelectionService.PrimarySelection as FrameworkElement; }
        }

        private static FrameworkElement[] SelectedElements
        {
            get { return SelectionService.GetSelectedComponents().OfType<FrameworkElement>().ToArray(); }
        }
    }
}
