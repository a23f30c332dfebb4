/*
 * Base adapter that exposes a Windows Forms control to scripts by passing name, text, position,
 * size, visibility and enabled state through to it. Setting AdaptedObject stores the control and,
 * when it is not null, hooks its MouseDown and MouseUp so they are raised through FireMouseDown
 * and FireMouseUp. Derived adapters reach this setter by assigning base.AdaptedObject. DelayPeriod
 * is not stored on the control but is kept by a DelayInputExtender attached to the control's
 * parent form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.DelayInput;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class WindowsControlCFAdapter : ControlCFAdapterBase
    {
        /// <summary>
        /// Every passthrough member dereferences this field, so AdaptedObject must be set before
        /// any of them is used.
        /// </summary>
        private Control adaptedDescription = null;

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string Text
        {
            get { return adaptedDescription.Text; }
            set { adaptedDescription.Text = value; }
        }

        
        /// <summary>
        /// Read-only here, because the name comes from the control and cannot be changed through
        /// the adapter.
        /// </summary>
        public override string Name
        {
            get { return adaptedDescription.Name; }
        }

        
        public override object AdaptedObject
        {
            get { return adaptedDescription; }
            set
            {
                // A value that is not a Control makes the cast throw, while null is accepted and
                // only skips the event hookup.
                adaptedDescription = (Control)value;

                if (!ReferenceEquals(adaptedDescription, null))
                {
                    adaptedDescription.MouseDown += this.OnAdaptedDescriptionMouseDown;
                    adaptedDescription.MouseUp += this.OnAdaptedDescriptionMouseUp;
                }
            }
        }

        private void OnAdaptedDescriptionMouseDown(object sender, EventArgs e)
        {
            FireMouseDown();
        }

        private void OnAdaptedDescriptionMouseUp(object sender, EventArgs e)
        {
            FireMouseUp();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int Left
        {
            get { return adaptedDescription.Left; }
            set { adaptedDescription.Left = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int Top
        {
            get { return adaptedDescription.Top; }
            set { adaptedDescription.Top = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int Width
        {
            get { return adaptedDescription.Width; }
            set { adaptedDescription.Width = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int Height
        {
            get { return adaptedDescription.Height; }
            set { adaptedDescription.Height = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override bool Visible
        {
            get { return adaptedDescription.Visible; }
            set { adaptedDescription.Visible = value; }
        }

        
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override bool IsEnabled
        {
            get { return adaptedDescription.Enabled; }
            set { adaptedDescription.Enabled = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override int DelayPeriod
        {
            get
            {
                // Only the immediate parent is checked, so a control placed inside a panel on the
                // form finds no form and reports 0.
                Peldevio.ApplicationFramework.Controls.Controls.Form form = adaptedDescription.Parent as Peldevio.ApplicationFramework.Controls.Controls.Form;
                if (!ReferenceEquals(form, null))
                {
                    // If the form has several delay extenders, the first one in Extenders is used.
                    var delayExtender = ((IForm)form).Extenders.OfType<DelayInputExtender>().FirstOrDefault();
                    if (!ReferenceEquals(delayExtender, null))
                    {
                        return delayExtender.GetDelayMouseInputPeriod(adaptedDescription);
                    }
                }
                // 0 is returned when there is no form parent or it has no DelayInputExtender.
                return 0;
            }

            set
            {
                Peldevio.ApplicationFramework.Controls.Controls.Form form = adaptedDescription.Parent as Peldevio.ApplicationFramework.Controls.Controls.Form;
                // The breaks make each loop run at most once, so the setter makes the same checks
                // as the getter and drops the value when no form or extender is found.
                while (!ReferenceEquals(form, null))
                {
                    var delayExtender = ((IForm)form).Extenders.OfType<DelayInputExtender>().FirstOrDefault();
                    while (!ReferenceEquals(delayExtender, null))
                    {
                        delayExtender.SetDelayMouseInputPeriod(adaptedDescription, value);
                        break;
                    }
                    break;
                }
            }
        }
    }
}
