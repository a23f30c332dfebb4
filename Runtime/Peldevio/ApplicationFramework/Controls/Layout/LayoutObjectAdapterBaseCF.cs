/*
 * Exposes the position and size of layout objects as doubles through one interface. The base class
 * implements the interface explicitly and forwards each value to a protected abstract property.
 * One subclass wraps a BaseObject and one a Windows Forms Control, and both cast the double to int
 * when setting. The cast truncates toward zero, so setting 12.9 stores 12 and reading it back
 * returns 12.
 */
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Layout
{
    /// <summary>
    /// Callers go through ILayoutObjectAdapterCF, while subclasses provide only the protected
    /// properties below.
    /// </summary>
    public abstract class LayoutObjectAdapterBaseCF : ILayoutObjectAdapterCF
    {
        #region ILayoutObjectAdapter Members

        double ILayoutObjectAdapterCF.Left
        {
            get { return Left; }
            set { Left = value; }
        }

        double ILayoutObjectAdapterCF.Top
        {
            get { return Top; }
            set { Top = value; }
        }

        double ILayoutObjectAdapterCF.Width
        {
            get { return Width; }
            set { Width = value; }
        }

        double ILayoutObjectAdapterCF.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        #endregion

        /// <summary>
        /// Each subclass maps these four values onto its wrapped object.
        /// </summary>
        protected abstract double Left { get; set; }
        protected abstract double Top { get; set; }
        protected abstract double Width { get; set; }
        protected abstract double Height { get; set; }
    }

    public class LayoutObjectAdapterBaseObject : LayoutObjectAdapterBaseCF
    {
        /// <summary>
        /// Set once in the constructor and not checked for null, so every property reads or writes
        /// this object.
        /// </summary>
        private readonly BaseObject mb;
        public LayoutObjectAdapterBaseObject(BaseObject baseObject)
        {
            mb = baseObject;
        }

        protected override double Left
        {
            get { return mb.Left; }
            // The cast drops the fraction: setting 10.7 stores 10, and setting -0.5 stores 0.
            set { mb.Left = (int)value; }
        }

        protected override double Top
        {
            get { return mb.Top; }
            set { mb.Top = (int)value; }
        }

        protected override double Width
        {
            get { return mb.Width; }
            set { mb.Width = (int)value; }
        }

        protected override double Height
        {
            get { return mb.Height; }
            set { mb.Height = (int)value; }
        }
    }

    public class LayoutObjectAdapterControl : LayoutObjectAdapterBaseCF
    {
        /// <summary>
        /// Wrapped Windows Forms control whose Left, Top, Width and Height are read and written
        /// directly.
        /// </summary>
        private readonly Control mc;
        public LayoutObjectAdapterControl(Control control)
        {
            mc = control;
        }

        protected override double Left
        {
            get { return mc.Left; }
            // Same truncation as the BaseObject adapter, so values below one pixel are lost on
            // write.
            set { mc.Left = (int)value; }
        }

        protected override double Top
        {
            get { return mc.Top; }
            set { mc.Top = (int)value; }
        }

        protected override double Width
        {
            get { return mc.Width; }
            set { mc.Width = (int)value; }
        }

        protected override double Height
        {
            get { return mc.Height; }
            set { mc.Height = (int)value; }
        }
    }
}
