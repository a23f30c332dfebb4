/*
 * Hosts a property page that lets the user edit the actions of whatever object it is shown for.
 * Show builds a fresh PropertyActionControl bound to that object, puts it into the page's scroll
 * viewer and takes a help id from the object by reflection. Changes made in the control are held
 * until Apply forwards them, and disposing the page disposes the control.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Controls.PropertyGrid.Controls;

namespace Peldevio.ApplicationFramework.Tools.Actions.PropertyPages
{
    public partial class ActionsPropertyPage : PropertyPage
    {
        #region Members

        private PropertyActionControl m_ActionControl;

        #endregion

        #region Construction and Destruction

        public ActionsPropertyPage()
        {
            this.InitializeComponent();
        }

        #endregion

        #region PropertyPage Members

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);

            if (propertyObject != null)
            {
                this.HelpId = this.GetHelpId(propertyObject);
            }

            // A new control is built on every Show and replaces any earlier one in the scroll
            // viewer. Automatic applying is turned off so edits wait for the page's Apply call.
            m_ActionControl = 
                new PropertyActionControl() 
                                           { 
                                               IsAppliedAutomatically = false, 
                                               Component = propertyObject 
                                           };

            m_ScrollViewer.Content = m_ActionControl;
        }

        /// <summary>
        /// Show must have run first, because the control is only created there.
        /// </summary>
        public override void Apply()
        {
            m_ActionControl.Apply();
        }

        #endregion

        #region Utility

        /// <summary>
        /// DeclaredOnly limits the lookup to a HelpId property declared on the object's runtime
        /// type itself, so one that is only inherited is not found. A missing property, or one
        /// whose type is not string, gives null.
        /// </summary>
        private string GetHelpId(object component)
        {
            PropertyInfo helpIDProperty =
                    component.GetType().GetProperty("HelpId",
                      BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            if (helpIDProperty != null && helpIDProperty.PropertyType == typeof(string))
            {
                return (string)helpIDProperty.GetValue(component, null);
            }

            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_ActionControl.DisposeDisposable();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
