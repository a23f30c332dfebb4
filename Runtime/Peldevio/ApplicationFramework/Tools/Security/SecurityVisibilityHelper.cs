using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// This class implements the visibility behavior for visual controls.
    /// </summary>
    public class SecurityVisibilityHelper
    {
        #region Constant

        private const string EnabledProperty = "Enabled";
        private const string VisibleProperty = "Visible";

        #endregion

        #region Instance Variable

        private readonly ISecurityUser user;

        /// <summary>
        /// This variable stores the visibility behavior used when the user does not have
        /// the appropriate security rights. This value will be used if the control's 
        /// visibility mode is set to use the mask visibility.
        /// </summary>        
        private VisibilityModes visibilityOnAccessDenied;       

        #endregion

        #region Constructors
        
        public SecurityVisibilityHelper(
            ISecurityUser user, 
            VisibilityModes visibilityOnAccessDenied)
        {
            this.user = user;            
            this.visibilityOnAccessDenied = visibilityOnAccessDenied;
        }

        #endregion

        #region Public Methods.

        public static void RemoveBinding(IBindableComponent bindableComponent, string propertyName)
        {
            for (int index = 0; index < bindableComponent.DataBindings.Count; index++)
            {
                // Remove the binding, if its property corresponds to the given property.
                if (bindableComponent.DataBindings[index].PropertyName == propertyName)
                {
                    bindableComponent.DataBindings.RemoveAt(index);

                    break;
                }
            }
        }

        private static void SetEnabled(object theObject, bool value)
        {
            // Check to see if the control implements the interface, then change the 
            // dynamic states based on the new enabled state
            IEnabledBasedDynamicsSupport enabSupport = theObject as IEnabledBasedDynamicsSupport;

            if (enabSupport != null)
            {
                // Call the method to update the dynamics
                enabSupport.ReevaluateEnabled();

                return;
            }

            // Update the value of is enabled.
            Control control = theObject as Control;
            if (control != null)
            {
                // If exists any binding to the Enabled property, it must be removed,
                // because this property cannot be overwritten througth a binding.
                RemoveBinding(control, EnabledProperty);

                control.Enabled = value;
            }
        }

        private static void SetVisible(object theObject, bool value)
        {
            // Check to see if the control implements the interface, then change the 
            // dynamic states based on the new visible state
            IVisibilityBasedDynamicsSupport visibilitySupport = 
                theObject as IVisibilityBasedDynamicsSupport;

            if (visibilitySupport != null)
            {
                // Call the method to update the dynamics
                visibilitySupport.ReevaluateVisibility();

                return;
            }

            // Update the value of is visible.
            Control control = theObject as Control;
            if (control != null)
            {
                // If exists any binding to the Visible property, it must be removed,
                // because this property cannot be overwritten througth a binding.
                RemoveBinding(control, VisibleProperty);

                control.Visible = value;
            }
        }

        public void UpdateControlsVisibility(IEnumerable components, ISecurityExtenderCF securityExtender)
        {
            bool isEnabled = true;
            bool isVisible = true;
            VisibilityModes visibilityMode;

            foreach (IComponent component in components)
            {
                // Get the control's security groups.
                SecurityGroups controlSecurityGroups = securityExtender.GetSecurityGroups(component);

                // If the current component does not have security restrictions ...
                if (!DoesComponentHasSecurityGroups(component, securityExtender))
                {
                    continue;
                }

                isEnabled = true;
                isVisible = true;

                // Determine the visibility mode that will used when the user does not 
                // have the appet security rights ...
                //
                // If the control's set to use the mask visibility, the behavior
                // defined for the mask will be applied.
                visibilityMode = securityExtender.GetVisibilityMode(component);
                if (visibilityMode == VisibilityModes.UseMaskVisiblility)
                {
                    visibilityMode = visibilityOnAccessDenied;
                }

                // Check if the current user has the security rights to access this control.
                if (!IsAccessGranted(controlSecurityGroups))
                {
                    // The current user does not have security rights to access this control.
                    // 
                    // Update the control visibility...
                    switch (visibilityMode)
                    {
                        case VisibilityModes.UseDefaultVisibility:

                            // Nothing to do here
                            break;

                        case VisibilityModes.Enabled:

                            isEnabled = false;

                            break;

                        case VisibilityModes.Visible:

                            isVisible = false;

                            break;
                    }
                }

                // Update the visibility of the current control, based on user rights
                SetEnabled(component, isEnabled);
                SetVisible(component, isVisible);
            }
        }

        private bool DoesComponentHasSecurityGroups(IComponent component, ISecurityExtenderCF securityExtender)
        {
            SecurityGroups securityGroups = securityExtender.GetSecurityGroups(component);

            // If there is not security groups associated to this control ... do not update its visibility.
            int numberOfGroups = (int) securityGroups;

            return 0 != numberOfGroups;
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// This method will determine whether the current user has the appropriate secutiry rights to use
        /// the control.
        /// </summary>
        protected bool IsAccessGranted(SecurityGroups securityGroups)
        {
            // If the object doesn't have any security group ...
            if (securityGroups == SecurityGroups.NoGroups)
            {
                // Always display it the control.
                return true;
            }

            // Check if the current user belongs to one of these security groups.
            if (user != null && user.BelongsToGroup(securityGroups))
            {
                return true;
            }

            // The user does not belong to any of the control's security groups.
            return false;
        }

        #endregion
    }
}
