namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Container that supports property inheritance.
    /// </summary>
    public class PropertyInheritanceContainerCanvas : System.Windows.Controls.Canvas
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyInheritanceContainerCanvas"/> class.
        /// </summary>
        public PropertyInheritanceContainerCanvas()
            : base()
        {
            // SkipToAppNow makes inherited property lookups skip the surrounding element tree and
            // go straight to application level. Values set on editor ancestors therefore do not
            // flow into the designed elements.
            this.InheritanceBehavior = InheritanceBehavior.SkipToAppNow;
        }
    }
}
