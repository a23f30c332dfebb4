using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Dynamics;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// This is a base class that represents a text output element and is always used in combination with the text interval mapper. 
    /// This element outputs texts that are mapped to tags by means of the text interval mapper.
    /// </summary>
    public class MultiTextBaseCF : TextBase, INotifyPropertyChanged
    {
        private StringIntervalMapperCF textIntervalMapper;
        protected IntervalsSynchronizerCF<IInterval<string>> m_StringIntervalsSynchronizer;
        protected double m_Value;
        PropertyChangedEventHandler m_propertyChanged;

        /// <summary>
        /// Copies the element's own text into the mapper as the fallback shown when no interval
        /// matches; does nothing until a mapper has been assigned.
        /// </summary>
        private void SetDefaultText(string text)
        {
            if (TextIntervalMapper == null) return;
            TextIntervalMapper.DefaultValue = text;
        }

        /// <summary>
        /// Gets the current text that has to be displayed.
        /// </summary>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <returns>
        /// The current text.
        /// </returns>
        protected string GetCurrentText(object value)
        {
            // The mapper is used only when it holds at least one interval; with no mapper or an
            // empty mapper the element falls back to its plain Text.
            if (TextIntervalMapper != null)
                if (TextIntervalMapper.Intervals.Count > 0)
                    return ValueToString(value);
            return TagValueToString(value);
        }

        /// <summary>
        /// Converts the real tag value to a double and looks up the text mapped to it.
        /// </summary>
        private string ValueToString(object value)
        {
            // A null tag value shows the mapper's default text instead of being converted.
            if (value == null) return TextIntervalMapper.DefaultValue;

            try
            {
                string text;
                double doubleValue = Convert.ToDouble(value);
                // A value that lies in no interval also yields the default text.
                if (TextIntervalMapper.GetValue(doubleValue, out text) == false)
                    return TextIntervalMapper.DefaultValue;

                return text;
            }
            catch (InvalidCastException)
            {
                return TextIntervalMapper.DefaultValue;
            }
        }
     
        /// <summary>
        /// Converts the specified value (tag value) to a string.
        /// </summary>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <returns>
        /// The converted value.
        /// </returns>
        protected virtual string TagValueToString(object value)
        {
            // Null Text is reported as an empty string so the displayed text is never null.
            if (Text !=null )
            {
               return Text;
            }
            else 
            {
                return string.Empty; 
            }          
        }

        protected void RefreshText()
        {
            // While the element is initializing no text is computed, so partly loaded properties
            // cannot produce a wrong intermediate display.
            if (IsInitializing == false)
                CurrentText = GetCurrentText(m_Value);
        }

        /// <summary>
        /// Gets or sets the text that should be displayed if a specific interval has been occupied by a specific tag value.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public BindingList<string> Texts
        {
            set
            {
                // The synchronizer owns the text list; the displayed text is recomputed at once so
                // the new texts take effect.
                m_StringIntervalsSynchronizer.Texts = value;
                RefreshText();
            }
            get
            {
                return m_StringIntervalsSynchronizer.Texts;
            }
        }
        /// <summary>
        /// Gets or sets the text of this element.
        /// </summary>
        [PeldevioLocalizable(true)]
        public override String Text
        {
            set
            {
                // The mapper's default text is set before the base text so the refresh that
                // follows already sees the new fallback.
                SetDefaultText(value);
                base.Text = value;
                RefreshText();
            }
            get
            {
                return base.Text;
            }
        }

        /// <summary>
        /// Gets or sets the text where the text interval is to be analyzed.
        /// </summary>
        [ComplexDefaultValue()]
        public StringIntervalMapperCF TextIntervalMapper
        {
            set
            {
                // Once a mapper is set, assigning null is ignored, so the element keeps its mapper
                // and its event subscription.
                if (textIntervalMapper != null && value == null)
                    return;

                textIntervalMapper = value;                
                if (value != null)
                {
                    // Each mapper assigned here gains a handler; the previous mapper is not
                    // unsubscribed at this point.
                    value.IntervalsChanged += TextIntervalMapperIntervalsChanged;
                    // Keeps the synchronizer working on the same interval collection as the
                    // mapper.
                    m_StringIntervalsSynchronizer.Intervals = value.Intervals;
                }

                RefreshText();
            }
            get
            {
                return textIntervalMapper;
            }
        }

        public bool ShouldSerializeTextIntervalMapper()
        {
            // The mapper is serialized only when it has intervals; an empty or missing mapper
            // counts as the default.
            if (TextIntervalMapper != null && TextIntervalMapper.Intervals != null)
                return TextIntervalMapper.Intervals.Count != 0;
            return false;
        }

        public void ResetTextIntervalMapper()
        {
            // Only a mapper already at its default state is replaced with a fresh empty one.
            if (!ShouldSerializeTextIntervalMapper())
            {
                TextIntervalMapper = new StringIntervalMapperCF();
                return;
            }
        }

        /// <summary>
        /// Gets the current text for the text to be displayed
        /// </summary>
        protected string m_CurrentText = string.Empty;
        protected virtual string CurrentText
        {
            get
            {
                return m_CurrentText;
            }
            set
            {
                // Null is stored as an empty string so drawing code can rely on a non-null text.
                if (value == null)
                    value = string.Empty;
                
                m_CurrentText = value;
                
                // Any change of the displayed text forces a repaint.
                Invalidate();
            }
        }

        private void TextIntervalMapperIntervalsChanged(object sender, EventArgs e)
        {
            RefreshText();
        }

        protected void FirePropertyChanged(string propertyName)
        {
            if (m_propertyChanged == null)
                return;
            m_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the handler before disposing the mapper so it no longer calls back into
            // this element.
            if (TextIntervalMapper != null)
            {
                TextIntervalMapper.IntervalsChanged -= TextIntervalMapperIntervalsChanged;
                TextIntervalMapper.Dispose();
            }
            base.Dispose(disposing);
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The interface event is routed through this virtual event so derived classes can change
        /// how handlers are stored.
        /// </summary>
        protected virtual event PropertyChangedEventHandler PropertyChanged
        {
            add { m_propertyChanged += value; }
            remove { m_propertyChanged -= value; }
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        #endregion
    }
}
