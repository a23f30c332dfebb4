/*
 * Edits a string action parameter through a ribbon text box. The typed text is saved to parameter
 * 0 when Enter is pressed or when the box loses keyboard focus. Selecting a data item limits the
 * text length to the item's string size. Text already in the box that is too long is cut to fit.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Core.Api.Service;
using Core.Controls.Api.Bindings.DataSources;
using Microsoft.Xaml.Behaviors;
using Peldevio.ApplicationFramework.Common.Behaviors;
using Peldevio.ApplicationFramework.Controls.Ribbon.Controls;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    public class StringDataItemActionEditor : DataItemActionEditorBase
    {
        // Fields
        private readonly RibbonTextBoxAdjustableWidth valueControl;

        // Constructors
        public StringDataItemActionEditor()
        {
            // Create the new control.
            this.valueControl = new RibbonTextBoxAdjustableWidth();
            this.RootControl.Children.Add(this.valueControl);

            this.valueControl.KeyDown += new KeyEventHandler(this.ValueControl_KeyDown);
            this.valueControl.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.TextBoxLostFocus);
            // Attaches SelectTextOnFocusBehavior to the box.
            new SelectTextOnFocusBehavior().Attach(this.valueControl);
        }

        // Methods
        // EventsHandling
        private void TextBoxLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.SaveValue();
        }

        // Private Methods
        private void SaveValue()
        {
            // Before an action is attached, or while it has no parameters, saving is skipped.
            if (!this.HasAction)
            {
                return;
            }

            if (this.Action.ActionMethodInfo.ActionParameterInfo.Count <= 0)
            {
                return;
            }

            this.Action.ActionMethodInfo.ActionParameterInfo[0].Value = this.valueControl.Text;
        }

        private void ValueControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter confirms the typed text and saves it.
            if (e.Key == Key.Enter)
            {
                this.SaveValue();
            }
        }

        protected override void SetValue(object value)
        {
            // A value that is not a string, such as the number 5, gives a null Text.
            this.valueControl.Text = value as string;
        }

        protected override void SetNullValue()
        {
            this.valueControl.Text = string.Empty;
            // The control and parameter 0 are both cleared, so they agree.
            this.Action.ActionMethodInfo.ActionParameterInfo[0].Value = string.Empty;
        }

        protected override void OnItemSelected(BindingSourceDescription bindingSourceDescription)
        {
            BEDATATYPE bedatatype;
            // An item whose type cannot be found skips the base selection handling.
            if (!ScreenBindingSourceDescriptionHelper.TryGetBedatatype(bindingSourceDescription, out bedatatype))
            {
                return;
            }

            SetValueRange();
            base.OnItemSelected(bindingSourceDescription);
        }

        protected override void SetValueRangeForThisTag()
        {
            // This case uses the fixed length limit in ScreenValuesLimits.MaxLengthTag.
            this.valueControl.MaxLength = ScreenValuesLimits.MaxLengthTag;
        }

        protected override void SetValueRange(BindingSourceDescription bindingSourceDescription)
        {
            BEDATATYPE bedatatype;
            if (!ScreenBindingSourceDescriptionHelper.TryGetBedatatype(bindingSourceDescription, out bedatatype))
            {
                return;
            }

            // Only string items change the limit; any other type leaves the current MaxLength
            // unchanged.
            if (bedatatype != BEDATATYPE.BESTRING)
            {
                return;
            }

            var globalItem = ScreenBindingSourceDescriptionHelper.GetAlias(bindingSourceDescription.FullName);
            if (globalItem == null)
            {
                return;
            }
            if (globalItem.GlobalDataTypeOrDataTypeIfDefault != BEDATATYPE.BESTRING)
            {
                return;
            }

            int maxLength = 0;
            // The size is only used when the alias's own type is a string. Otherwise maxLength
            // stays 0.
            if(globalItem.DataType == BEDATATYPE.BESTRING)
            {
                maxLength = globalItem.Size;
            }
            this.valueControl.MaxLength = maxLength;

            // For example, with a size of 4 the text "abcdef" becomes "abcd". It is stored only
            // when SaveValue next runs.
            if (maxLength > 0 && this.valueControl.Text.Length > maxLength)
            {
                this.valueControl.Text = this.valueControl.Text.Substring(0, maxLength);
            }
        }
    }
}
