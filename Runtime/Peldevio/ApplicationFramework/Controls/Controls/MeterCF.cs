namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Core.Api.DataSource;
    using Core.Component.Api.ComponentModel;
    using Interfaces;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Controls.Script;

    /// <summary>
    /// Base class for meter controls.
    /// </summary>
    [ScriptAdapter(typeof(MeterCFAdapter))]
    public abstract class MeterCF : RenderableControlCF, IInternalValue
    {
        private BrushCF brush;
        private double minimum;
        private double maximum;
        private event EventHandler<ValueChangedEventArgs> internalValueChanged;

        /// <summary>
        /// Occurs when the display value changes.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeterCF"/> class.
        /// </summary>
        protected MeterCF()
        {
            // Assigned through the properties so the clamping logic runs; the default range is 0
            // to 100.
            this.Minimum = 0;
            this.Maximum = 100;
            this.InvalidateAtValueChanged = true;
            this.IndicatorColor = new BrushCF(Color.Black, Color.Black, Interfaces.FillDirection.HorizontalCenter);
        }

        /// <summary>
        /// Gets or sets the indicator brush of the control.
        /// </summary>
        public virtual BrushCF IndicatorColor
        {
            get
            {
                return this.brush;
            }

            set
            {
                // Reference comparison; assigning the same brush instance again skips the redraw.
                if (this.brush == value)
                    return;

                this.brush = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the minimum value of the control.
        /// </summary>
        public virtual double Minimum
        {
            get
            {
                return this.minimum;
            }

            set
            {
                this.minimum = value;
                // Narrowing the range pulls the stored value onto the new bound, but this path
                // raises no change events and does not redraw.
                if (this.Value < this.Minimum)
                    this.m_Value = this.Minimum;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of the control.
        /// </summary>
        public virtual double Maximum
        {
            get
            {
                return this.maximum;
            }

            set
            {
                this.maximum = value;
                // If Maximum is set below Minimum, the value follows Maximum here even though it
                // then lies under Minimum.
                if (this.Value > this.Maximum)
                    this.m_Value = this.Maximum;
            }
        }

        /// <summary>
        /// Gets or sets the number of the major ticks.
        /// </summary>
        public int MajorTickCount { get; set; }

        /// <summary>
        /// Gets or sets the number of the minor ticks.
        /// </summary>
        public int MinorTickCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether invalidate automatically or not.
        /// </summary>
        public bool InvalidateAtValueChanged { get; set; }

        /// <summary>
        /// Sets the current value of the control.
        /// <para>Range of Min~Max.</para>
        /// </summary>
        protected double ProtectedValue
        {
            set
            {
                // Values above Maximum or below Minimum are stored as the nearest bound, so with
                // range 0..100 a request of 150 stores 100 and -5 stores 0.
                if (value > this.Maximum)
                    this.m_Value = this.Maximum;
                else if (value < this.Minimum)
                    this.m_Value = this.Minimum;
                else
                    this.m_Value = value;

                // The property notification fires before ValueChanged, and both fire even when
                // clamping leaves the stored value unchanged, such as repeated requests above
                // Maximum.
                this.FirePropertyChanged("Value");
                this.OnValueChanged();

                // When InvalidateAtValueChanged is false, callers must redraw themselves after
                // changing the value.
                if (this.InvalidateAtValueChanged)
                    this.RefreshScreen();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the slider is being dragged.
        /// </summary>
        protected virtual bool SliderIsDragging
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the current value of the control. <para>Range of Min~Max</para>
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override double Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                // Both the equality check and the drag check run before clamping, so a request
                // equal to the stored value raises no events, and while a slider drag is in
                // progress external assignments are dropped rather than queued.
                if (this.m_Value == value || this.SliderIsDragging)
                    return;

                this.ProtectedValue = value;
            }
        }

        /// <summary>
        /// Invalidate the edit area.
        /// </summary>
        protected virtual void RefreshScreen()
        {
            // Invalidation is skipped until the control has an owner form.
            if (this.OwnerForm != null)
                this.Invalidate();
        }

        /// <summary>
        /// Raises the <see cref="E:ValueChanged"/> event.
        /// </summary>
        private void OnValueChanged()
        {
            // The delegate is copied to a local so a handler removed between the null check and
            // the call cannot cause a null invocation.
            var eventHandler = this.internalValueChanged;
            if (eventHandler != null)
                eventHandler(this, new ValueChangedEventArgs(this.m_Value));

            if (this.ValueChanged != null)
                this.ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Explicit implementation keeps this event reachable only through IInternalValue.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> IInternalValue.InternalValueChanged
        {
            add
            {
                this.internalValueChanged += value;
            }

            remove
            {
                this.internalValueChanged -= value;
            }
        }
    }
}
