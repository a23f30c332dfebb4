/*
 * Finds the form that owns a screen object, using one shared instance that is created on first
 * access.
 */
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// This class is a helper class for Form discovery.
    /// </summary>
    public class FormHelper
    {
        /// <summary>
        /// Gets an instance of the <see cref="FormHelper"/> class.
        /// </summary>
        public static FormHelper Instance
        {
            get { return instance == null ? instance = new FormHelper() : instance; }
        }

        private FormHelper()
        {
        }

        /// <summary>
        /// A BaseObject reports its owner form directly. Anything else is treated as a Control, and
        /// a value that is not a control yields null, because the as cast gives null and the loop
        /// never runs.
        /// </summary>
        public IForm GetOwnerForm(object screenObject)
        {
            if (screenObject is BaseObject)
                return ((BaseObject)screenObject).OwnerForm;
            return FindOwnerForm(screenObject as Control);
        }

        /// <summary>
        /// The walk starts at the control's parent, so the given control is never returned even if
        /// it is an IForm itself. Returns null when no ancestor is one.
        /// </summary>
        private IForm FindOwnerForm(Control control)
        {
            while (control != null)
            {
                if (control.Parent is IForm)
                    return control.Parent as IForm;

                control = control.Parent;
            }
            return null;
        }

        private static FormHelper instance;
    }
}
