using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// This class adapts a Line object for use with the Peldevio InSight scripting system.
    /// </summary>
    public class LineAdapter : ColorElementAdapter, ILineAdapter
    {
        #region Fields

        /// <summary>
        /// Holds the same object as base.AdaptedObject, typed as a Line so the coordinate
        /// properties need no cast.
        /// </summary>
        private System.Windows.Shapes.Line m_Line;

        #endregion Fields

        #region Properties

        /// <summary>
		/// The underlying native windows control.
		/// </summary>
        public override object AdaptedObject
        {
            get
            {
                return m_Line;
            }
            set
            {
                // The cast throws InvalidCastException for a value that is not a Line. It runs
                // before the base setter, so the base is never updated with a foreign object.
                m_Line = (System.Windows.Shapes.Line)value;
                base.AdaptedObject = value;
            }
        }

        /// <summary>
        /// Sets or gets the X1 value of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual int X1
        {
            get
            {
                // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so a
                // line end at 10.5 reads as 10 and one at 11.5 reads as 12.
                return System.Convert.ToInt32(m_Line.X1);
            }
            set
            {
                // Setting this from an int keeps the coordinate whole, and Convert.ToInt32 on an
                // int returns it unchanged.
                m_Line.X1 = System.Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Sets or gets the Y1 value of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual int Y1
        {
            get
            {
                return System.Convert.ToInt32(m_Line.Y1);
            }
            set
            {
                m_Line.Y1 = System.Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Sets or gets the X2 value of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual int X2
        {
            get
            {
                return System.Convert.ToInt32(m_Line.X2);
            }
            set
            {
                m_Line.X2 = System.Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Sets or gets the Y2 value of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual int Y2
        {
            get
            {
                return System.Convert.ToInt32(m_Line.Y2);
            }
            set
            {
                m_Line.Y2 = System.Convert.ToInt32(value);
            }
        }


        /// <summary>
        /// Sets or retrieves the background fill color of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override BrushCF Fill
        {
            // Overridden only to hide Fill from script editors; its behavior is inherited
            // unchanged.
            get { return base.Fill; }
            set { base.Fill = value; }
        }

        /// <summary>
        /// Sets or retrieves the height of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Height
        {
            // The size and position members below are hidden from script editors because the line
            // is placed through X1, Y1, X2 and Y2.
            get { return base.Height; }
            set { base.Height = value; }
        }

        /// <summary>
        /// Sets or retrieves the width of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        /// <summary>
        /// Sets or gets the left location of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        /// <summary>
        /// The top position of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        /// <summary>
        /// The explicit interface members forward to the virtual properties, so overrides in
        /// subclasses also apply through ILineAdapter.
        /// </summary>
        int ILineAdapter.X1
        {
            get { return X1; }
            set { X1 = value; }
        }

        int ILineAdapter.Y1
        {
            get { return Y1; }
            set { Y1 = value; }
        }

        int ILineAdapter.X2
        {
            get { return X2; }
            set { X2 = value; }
        }

        int ILineAdapter.Y2
        {
            get { return Y2; }
            set { Y2 = value; }
        }

        #endregion Properties
    }
}
