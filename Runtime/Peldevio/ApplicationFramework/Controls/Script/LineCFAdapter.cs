/*
 * Exposes a framework Line to scripts through its two end points, X1, Y1, X2 and Y2, plus the
 * shape members inherited from ShapeCFAdapter. The AdaptedObject setter stores the line both here
 * and in the base adapter, and each end-point property reads and writes that stored line directly.
 * The overrides of Fill, Height, Width, Left and Top only call the base; what they change is the
 * editor-browsable marking. The ILineAdapter members forward to the virtual end-point properties,
 * so subclass overrides also reach interface callers.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Controls;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Controls.Script
{
	public class LineCFAdapter : ShapeCFAdapter, ILineAdapter
	{
        /// <summary>
        /// Null until AdaptedObject is set; the end-point members dereference it without a check.
        /// </summary>
        Line m_CfObj;

        public LineCFAdapter() { }

        #region IObjectAdapter

        public override object AdaptedObject
        {
            get { return m_CfObj; }
            set
            {
                // Throws for any object that is not a Line; the base adapter then receives the
                // same value.
                m_CfObj = (Line)value;
                base.AdaptedObject = value;
            }
        }

        #endregion

        #region ILineAdapter
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual int X1
        {
            // Values pass straight through with no clamping or ordering, so X1 may be set greater
            // than X2.
            get { return m_CfObj.X1; }
            set { m_CfObj.X1 = value; }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual int Y1
        {
            get { return m_CfObj.Y1; }
            set { m_CfObj.Y1 = value; }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual int X2
        {
            get { return m_CfObj.X2; }
            set { m_CfObj.X2 = value; }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual int Y2
        {
            get { return m_CfObj.Y2; }
            set { m_CfObj.Y2 = value; }
        }
        #endregion

        #region IElementAdapter Members

        /// <summary>
        /// Behaviour is the base's; the only thing added here is the EditorBrowsable attribute
        /// marking the member Advanced.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public override Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF Fill
        {
            get
            {
                return base.Fill;
            }
            set
            {
                base.Fill = value;
            }
        }

        /// <summary>
        /// Same pass-through to the base as Fill, differing only in its Advanced browsable marking.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public override int Left
        {
            get
            {
                return base.Left;
            }
            set
            {
                base.Left = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public override int Top
        {
            get
            {
                return base.Top;
            }
            set
            {
                base.Top = value;
            }
        }

        #endregion

        #region ILineAdapter Members

        /// <summary>
        /// Routed through the virtual X1, so a subclass that overrides X1 is also used by
        /// ILineAdapter callers; the other three end points work the same way.
        /// </summary>
        int ILineAdapter.X1
        {
            get
            {
                return this.X1;
            }
            set
            {
                this.X1 = value;
            }
        }

        int ILineAdapter.Y1
        {
            get
            {
                return this.Y1;
            }
            set
            {
                this.Y1 = value;
            }
        }

        int ILineAdapter.X2
        {
            get
            {
                return this.X2;
            }
            set
            {
                this.X2 = value;
            }
        }

        int ILineAdapter.Y2
        {
            get
            {
                return this.Y2;
            }
            set
            {
                this.Y2 = value;
            }
        }

        #endregion
    }
}
