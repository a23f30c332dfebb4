/*
 * Reads position, size, visibility, enablement and a combined access-and-selectability flag from
 * any IComponent by checking its runtime type. Framework BaseObject instances are checked first
 * and answered from their own members. WinForms Controls are answered from the standard Control
 * properties. Any other component, including null (for which every `is` test is false), gets a
 * neutral default: 0, Rectangle.Empty or false. Maneuverable also consults a security service and
 * the screen manager's active screen for components that are not BaseObject.
 */
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Holds no state, so the helpers can be called in any order and from any caller.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// BaseObject is tested before Control, so if a component matched both, the BaseObject
        /// value would win; every helper below uses the same order.
        /// </summary>
        public static int Left(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Left;
            }
            if (component is System.Windows.Forms.Control)
            {
                return ((System.Windows.Forms.Control)component).Left;
            }

            // Unrecognised components report 0, which callers cannot tell apart from a real
            // coordinate of 0.
            return 0;
        }

        public static int Top(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Top;
            }
            if (component is System.Windows.Forms.Control)
            {
                return ((System.Windows.Forms.Control)component).Top;
            }

            return 0;
        }

        /// <summary>
        /// For a Control, Right is Left plus Width; for example, Left 10 and Width 100 give 110.
        /// </summary>
        public static int Right(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Right;
            }
            if (component is System.Windows.Forms.Control)
            {
                return ((System.Windows.Forms.Control)component).Right;
            }

            // An unknown component gives 0 here even though its Left is also 0, so Right minus
            // Left yields a zero width.
            return 0;
        }

        public static int Bottom(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Bottom;
            }
            if (component is System.Windows.Forms.Control)
            {
                return ((System.Windows.Forms.Control)component).Bottom;
            }

            return 0;
        }

        public static int Width(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Width;
            }
            if (component is System.Windows.Forms.Control)
            {
                return ((System.Windows.Forms.Control)component).Width;
            }

            return 0;
        }

        public static int Height(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Height;
            }
            if (component is System.Windows.Forms.Control)
            {
                return ((System.Windows.Forms.Control)component).Height;
            }

            return 0;
        }

        /// <summary>
        /// A Control answers with Bounds, so Left 10, Top 20, Width 100 and Height 30 give the
        /// rectangle (10, 20, 100, 30).
        /// </summary>
        public static Rectangle Rectangle(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Rectangle;
            }
            if (component is System.Windows.Forms.Control)
            {
                return ((System.Windows.Forms.Control)component).Bounds;
            }

            return System.Drawing.Rectangle.Empty;
        }

        public static bool Visible(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                // Unlike the other BaseObject branches, this one calls GetVisibility with false
                // rather than reading a property.
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).GetVisibility(false);
            }
            if (component is System.Windows.Forms.Control)
            {
                // Control.Visible also reads false while a parent control is hidden, not only when
                // this control's own flag is off.
                return ((System.Windows.Forms.Control)component).Visible;
            }

            return false;
        }
        public static bool Enabled(System.ComponentModel.IComponent component)
        {
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Enabled;
            }
            if (component is System.Windows.Forms.Control)
            {
                return ((System.Windows.Forms.Control)component).Enabled;
            }

            // Unknown components count as disabled rather than enabled.
            return false;
        }

        /// <summary>
        /// Decides whether a component may be worked with: a BaseObject decides for itself, while
        /// other components must first be granted access on the active screen and then pass the
        /// selectability and type checks below.
        /// </summary>
        public static bool Maneuverable(System.ComponentModel.IComponent component,
            Peldevio.ApplicationFramework.Interfaces.ISecurityServiceCF securityServiceCF,
            Peldevio.ApplicationFramework.Interfaces.IScreenManager screenManager)
        {
            // Authorize right for this control
            if (component is Peldevio.ApplicationFramework.Controls.Controls.BaseObject)
            {
                // The security service is not consulted for BaseObject; its own Maneuverable value
                // is returned as is.
                return ((Peldevio.ApplicationFramework.Controls.Controls.BaseObject)component).Maneuverable;
            }
            else if (securityServiceCF.IsAccessGranted(component, screenManager.ActiveScreen, false))
            {
                // This test precedes the Control test, so a control that implements
                // IKeyPanelEditControl is judged only by IsSelectable, even when it is not one of
                // the listed types.
                if (component is IKeyPanelEditControl) return ((IKeyPanelEditControl)component).IsSelectable;

                if (component is System.Windows.Forms.Control)
                {
                    //on runtime, we still want to show the tab controls and radio buttons
                    if (component is System.Windows.Forms.RadioButton
                        || component is System.Windows.Forms.CheckBox
                        || component is System.Windows.Forms.ComboBox
                        || component is System.Windows.Forms.ListBox
                        || component is System.Windows.Forms.TextBox
                        || component is System.Windows.Forms.Button
                        || component is System.Windows.Forms.TabControl
                        || component is Peldevio.ApplicationFramework.Controls.Alarm.AlarmViewer)
                        return true;
                    // Other controls, such as labels or panels, are refused even with access
                    // granted; subclasses of the listed types pass, because `is` matches derived
                    // types.
                    return false;
                }
            }
            // Reached when access is denied, or when a granted component is neither a key panel
            // edit control nor a Control.
            return false;
        }
    }
}
