/*
 * Renderable control that keeps sub-controls in a lazily created list and places them on the
 * owning form. `BaseObject` children go into the form's drawing primitives right after the
 * container. Other `Control` children go into the form's `Controls`. `LayoutControl` converts
 * container-relative bounds to form coordinates through the chain of `BaseObject` parents.
 * `ISupportInitialize` calls are forwarded to the virtual `BeginInit`/`EndInit` hooks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class RenderableContainerControlCF : RenderableControlCF, ISupportInitialize
    {
        /// <summary>
        /// `Color.Empty` means unset: the getter replaces it with black on first read, so assigning
        /// `Color.Empty` makes the next read return black.
        /// </summary>
        private Color mForeground = Color.Empty;
        private List<object> mSubControls;        
        
        protected override void DrawIndicator(OffscreenGraphics g)
        {            
        }

        public virtual Color Foreground
        {
            get
            {
                if(mForeground == Color.Empty)
                {
                    mForeground = Color.Black;
                }
                return mForeground;
            }
            set { mForeground = value; }
        }

        protected virtual List<object> SubControls
        {
            // Created on first access, including the access from `Dispose`.
            get { return mSubControls ?? (mSubControls = new List<object>()); }
        }           

        protected void AddSubControls()
        {
            // Nothing is placed until `OwnerForm` is set.
            if(OwnerForm == null)
            {
                return;
            }

            // Children are inserted starting right after this container, and `z++` keeps them in
            // list order.
            int z = OwnerForm.DrawingPrimitives.IndexOf(this) + 1;

            foreach(var control in SubControls)
            {
                var baseObject = control as BaseObject;

                if(baseObject == null)
                {
                    // Items that are neither `BaseObject` nor `Control` are ignored.
                    var c = control as Control;
                    if(c == null)
                    {
                        continue;
                    }
                    OwnerForm.Controls.Add(c);
                    continue;
                }

                // Objects that already have an owner or are already listed are skipped, so
                // repeated calls add nothing twice.
                if(baseObject.OwnerForm != null || OwnerForm.DrawingPrimitives.Contains(baseObject))
                {
                    continue;                                                                      
                }

                OwnerForm.DrawingPrimitives.Insert(z++, baseObject);

                // Setting `Parent` lets `OffsetByParent` on the child walk up through this
                // container.
                baseObject.OwnerForm = OwnerForm;
                baseObject.ScreenOwnerName = OwnerForm.Name;
                baseObject.Parent = this;
            }
        }

        /// <summary>
        /// Example: container at Left 10, Top 5, with a `BaseObject` parent at (100,40). Bounds
        /// (2,3,20,10) are offset by (110,45), giving (112,48,20,10). The walk stops at the first
        /// parent that is not a `BaseObject`.
        /// </summary>
        protected Rectangle OffsetByParent(Rectangle bounds)
        {
            int x = Left;
            int y = Top;

            var parent = Parent as BaseObject;

            while(parent != null)
            {
                x += parent.Left;
                y += parent.Top;

                parent = parent.Parent as BaseObject;
            }
               
            bounds.Offset(x, y);

            return bounds;
        }

        protected void LayoutControl(object controlToLayout, Rectangle bounds)
        {
            //move enclosed controls relative to parent.
            bounds = OffsetByParent(bounds);

            var baseObject = controlToLayout as BaseObject;

            // The same converted bounds are applied to a `BaseObject` or a `Control`; other types
            // are left untouched.
            if(baseObject != null)
            {
                baseObject.Left = bounds.Left;
                baseObject.Top = bounds.Top;
                baseObject.Width = bounds.Width;
                baseObject.Height = bounds.Height;
                return;
            }            
   
            var control = controlToLayout as Control;
            if(control == null)
            {
                return;
            }

            control.Left = bounds.Left;
            control.Top = bounds.Top;
            control.Width = bounds.Width;
            control.Height = bounds.Height;
        }

        protected virtual void EndInit()
        {
            
        }

        protected virtual void BeginInit()
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            // Only the list is emptied before base disposal.
            SubControls.Clear();

            base.Dispose(disposing);
        }

        #region Implementation of ISupportInitialize

        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }        

        #endregion
    }
}
