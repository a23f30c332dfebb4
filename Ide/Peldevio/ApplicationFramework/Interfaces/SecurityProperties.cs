using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides security properties for the application framework.
    /// </summary>
    public static class SecurityProperties
    {
        #region DependencyProperties

        #region SecurityGroupsRequired

        /// <summary>
        /// Gets the SecurityGroupsRequired DependencyProperty.
        /// </summary>
        /// <param name="element">Any element that has this property set.</param>
        /// <returns></returns>
        [Category("PropertyCategory_Security")]
        [Description("The security groups that have access to the control.")]
        [DisplayName("Property_SecurityGroupsRequired")]
        [PeldevioPropertyOrderAttribute(70)]
        [DefaultValue(typeof(SecurityGroups), "None")]
        [Editor("Peldevio.ApplicationFramework.Tools.Security.SecurityGroupEditor, ToolsIde", typeof(UITypeEditor))]
        [TypeConverter("Peldevio.ApplicationFramework.Tools.Security.SecurityGroupsConverter, Tools, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioPropertyEditorAttribute("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.SecurityGroupsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public static SecurityGroups GetSecurityGroupsRequired(FrameworkElement element)
        {
            // The cast assumes the stored value is always a SecurityGroups; the registered default
            // of None meets this.
            return (SecurityGroups)element.GetValue(SecurityGroupsRequiredProperty);
        }

        /// <summary>
        /// Sets the SecurityGroupsRequired DependencyProperty.
        /// </summary>
        /// <param name="element">Any element that has to have this property set.</param>
        /// <param name="value">The SecurityGroups that should be set to this property.</param>
        public static void SetSecurityGroupsRequired(FrameworkElement element, SecurityGroups value)
        {
            // The value is stored as given; the groups are not checked against any list here.
            element.SetValue(SecurityGroupsRequiredProperty, value);
        }

        /// <summary>
        /// Backing store for the SecurityGroupsRequired DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty SecurityGroupsRequiredProperty = DependencyProperty.RegisterAttached("SecurityGroupsRequired", typeof(SecurityGroups), typeof(SecurityProperties), new PropertyMetadata(SecurityGroups.None));

        #endregion

        #region VisibilityOnAccessDenied

        /// <summary>
        /// Gets the VisibilityOnAccessDenied DependencyProperty.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [Category("PropertyCategory_Security")]
        [Description("The visibility mode for the control when access is denied.")]
        [DisplayName("Property_VisibilityOnAccessDenied")]
        [PeldevioPropertyOrderAttribute(71)]
        [DefaultValue(typeof(VisibilityModes), "Default")]
        public static VisibilityModes GetVisibilityOnAccessDenied(FrameworkElement element)
        {
            // The stored value is unboxed straight to VisibilityModes; the registered default
            // Default keeps this valid on elements where it was never set.
            return (VisibilityModes)element.GetValue(VisibilityOnAccessDeniedProperty);
        }

        /// <summary>
        /// Sets the VisibilityOnAccessDenied DependencyProperty.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetVisibilityOnAccessDenied(FrameworkElement element, VisibilityModes value)
        {
            // The mode is stored as given, with no check that it is a defined enum member.
            element.SetValue(VisibilityOnAccessDeniedProperty, value);
        }

        /// <summary>
        /// Backing store for the VisibilityOnAccessDenied DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty VisibilityOnAccessDeniedProperty = DependencyProperty.RegisterAttached("VisibilityOnAccessDenied", typeof(VisibilityModes), typeof(SecurityProperties), new PropertyMetadata(VisibilityModes.Default));

        #endregion

        #endregion
    }
}
