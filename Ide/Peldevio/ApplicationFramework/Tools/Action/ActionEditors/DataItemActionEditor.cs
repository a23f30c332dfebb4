/*
 * Edits a numeric action parameter that is bound to a data item. When a data item is selected,
 * OnItemSelected checks its data type and range before handing over to the base editor. Typed
 * values are checked when the value control loses keyboard focus. ValidateValueChange then calls
 * IsValueInRange, which clamps any out-of-range value to the type's limit and reports it. Valid
 * values are converted to the item's type and stored in parameter 0 of the action. LastValidValue
 * holds the last accepted number, so a failed conversion can restore it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Core.Api.Service;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    public class DataItemActionEditor : DataItemActionEditorBase
    {
        // Fields
        private IMessageBoxServiceIde messageBox = null;
        /// <summary>
        /// Hidden by the constructor and only made visible once SetValue runs, so no number is
        /// shown before a value exists.
        /// </summary>
        private readonly DataItemActionValueControl valueControl;
        /// <summary>
        /// Compared with CurrentValue in ValidateValueChange so that losing focus without a change
        /// does no work.
        /// </summary>
        private double lastValidValue;
        /// <summary>
        /// Set while a validation runs, so a nested focus change that fires during it returns at
        /// once instead of validating twice.
        /// </summary>
        private bool isValidating;

        // Constructors
        public DataItemActionEditor()
        {
            // Create the new control.
            this.valueControl = new DataItemActionValueControl();
            // Add the control and wire up events etc.
            this.RootControl.Children.Add(this.valueControl);
            this.valueControl.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.DataItemActionValueControl_LostKeyboardFocus);
            this.isValidating = false;
            this.valueControl.Visibility = Visibility.Collapsed;
        }

        // Properties
        private IMessageBoxServiceIde MessageBox
        {
            get
            {
                // The service is fetched on first use and then cached; a null result is not
                // cached, so the lookup is tried again on the next access.
                if (this.messageBox == null)
                {
                    this.messageBox = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                }
                return this.messageBox;
            }
        }

        // Methods
        protected override void SetValueRange(BindingSourceDescription bindingSourceDescription)
        {
            BEDATATYPE bedatatype;
            if (!ScreenBindingSourceDescriptionHelper.TryGetBedatatype(bindingSourceDescription, out bedatatype))
            {
                return;
            }

            float minValue = BEDATATYPEConverter.FloatMinValue(bedatatype);
            float maxValue = BEDATATYPEConverter.FloatMaxValue(bedatatype);
            // A type with both float limits defined keeps the current selection; otherwise the
            // selection is cleared so this editor does not keep that item.
            if (!float.IsNaN(minValue) && !float.IsNaN(maxValue))
            {
                return;
            }

            DataSourceSelectorViewModel.SelectedBindingSourceDescription = null;
        }

        protected override void SetValue(object value)
        {
            double newValue;
            // Text that does not parse leaves both values unchanged, but the control is still made
            // visible.
            if (double.TryParse(value.ToString(), out newValue))
            {
                // The value being replaced becomes the fallback that a failed conversion in
                // ValidateValueChange restores.
                this.LastValidValue = this.CurrentValue;
                this.CurrentValue = newValue;
            }

            this.valueControl.Visibility = Visibility.Visible;
        }

        protected override void SetNullValue()
        {
            // A missing value becomes 1, both in the control and in parameter 0, so the two stay
            // in step.
            SetValue(1);
            this.Action.ActionMethodInfo.ActionParameterInfo[0].Value = 1;
        }

        protected override void OnItemSelected(BindingSourceDescription bindingSourceDescription)
        {
            BEDATATYPE bedatatype;
            if (!ScreenBindingSourceDescriptionHelper.TryGetBedatatype(bindingSourceDescription, out bedatatype))
            {
                return;
            }

            // An item with an undefined type is not passed to the base editor.
            if (bedatatype == BEDATATYPE.BEUNDEFINED)
            {
                return;
            }

            SetValueRange();
            SetValue();

            // An out-of-range value has already been clamped and reported by IsValueInRange, and
            // the base selection handling is skipped.
            if (!this.IsValueInRange(bindingSourceDescription, this.CurrentValue))
            {
                return;
            }

            base.OnItemSelected(bindingSourceDescription);
        }

        // Private Properties
        private double LastValidValue
        {
            // Methods
            get { return this.lastValidValue; }
            set { this.lastValidValue = value; }
        }
        
        public double CurrentValue
        {
            // Methods
            get { return  this.valueControl.CurrentValue; }
            set { this.valueControl.CurrentValue = value; }
        }

        private void UpdateActionInfo(BindingSourceDescription description, object value)
        {
            // Exit if the action is not yet initizalised.
            if(this.Action.ActionMethodInfo.ActionParameterInfo.Count == 0)
            {
                // With no parameter yet there is no slot to write to, so the value is dropped.
                return;
            }

            // Get the type of data in the value and convert the value as such.
            BEDATATYPE dataType;
            if (!ScreenBindingSourceDescriptionHelper.TryGetBedatatype(description, out dataType))
            {
                // If the data type cannot be found, the value is stored unconverted.
                this.Action.ActionMethodInfo.ActionParameterInfo[0].Value = value;
                return;
            }

            // This conversion may throw; in ValidateValueChange that is caught, a message is shown
            // and the previous value is restored.
            object convertedValue = BEDATATYPEConverter.ConvertValueByBEDATATYPE(value, dataType);
            this.Action.ActionMethodInfo.ActionParameterInfo[0].Value = convertedValue;
        }

        private void DataItemActionValueControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.ValidateValueChange();
        }

        private bool IsValidating
        {
            // Methods
            get { return this.isValidating; }
            set { this.isValidating = value; }
        }
        
        // Private Methods
        private void ValidateValueChange()
        {
            // Check not validating and the current value is different.
            if (this.IsValidating || this.LastValidValue == this.CurrentValue)
            {
                return;
            }
            // The flag is cleared after the try/catch, so it is reset both when conversion
            // succeeds and when it fails.
            this.IsValidating = true;

            BindingSourceDescription description =  this.GetSelectedBindingSourceDescription();
            try
            {
                // When the value is out of range it has been clamped and saved already, but
                // LastValidValue is not updated here.
                if (this.IsValueInRange(description, this.CurrentValue))
                {
                    // Save the value in the Action parameter.
                    this.UpdateActionInfo(description, this.CurrentValue);
                    this.LastValidValue = this.CurrentValue;
                }
            }
            catch (Exception ex)
            {
                this.MessageBox.Show(ex.Message, TextsIde.ConvertFailed, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
                this.CurrentValue = this.LastValidValue;
            }
            this.IsValidating = false;
        }

        private bool IsValueInRange(BindingSourceDescription description, double value)
        {
            // A variable reference is not bounded by a data type, so every value is accepted.
            if (this.Action.ActionMethodInfo.ReferenceType == ReferenceType.Variable)
            {// don't cange value when reference type is variable
                return true;
            }

            BEDATATYPE bedatatype;
            if (!ScreenBindingSourceDescriptionHelper.TryGetBedatatype(description, out bedatatype))
            {
                // An item without a known type counts as out of range, and no message is shown.
                return false;
            }
            
            double minValue = double.MinValue;
            double maxValue = double.MaxValue;
            // If the type's limits cannot be read, "Double" is the name used in the message.
            String typeName = minValue.GetType().Name;
            try
            {
                // If a limit cannot be converted, that side stays at the double extreme and so
                // imposes no bound.
                minValue = Convert.ToDouble(BEDATATYPEConverter.MinValue(bedatatype));
                typeName = BEDATATYPENameConverter.DataTypeToFriendlyName(bedatatype);
            }
            catch (Exception)
            {
            }

            try
            {
                maxValue = Convert.ToDouble(BEDATATYPEConverter.MaxValue(bedatatype));
            }
            catch (Exception)
            {
            }

            // For example, with limits 0 to 100 and a value of 150, newValue becomes 100. The
            // max-value message is then chosen, and 100 is saved and shown.
            if (value < minValue || value > maxValue)
            {
                // set the bad value back to the lower or upper limit.
                double newValue = value < minValue ? minValue : maxValue;
                String message = string.Format(value > maxValue ? TextsIde.DataItemActionEditorMaxValueError : TextsIde.DataItemActionEditorMinValueError, value, newValue, typeName);
                // The object is flagged as changed before the clamped value is written into the
                // action.
                this.SaveAction();
                this.UpdateActionInfo(description, newValue);
                this.CurrentValue = newValue;
                MessageBox.Show(message, TextsIde.ValueOutOfRange, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private void SaveAction()
        {
            // It is not the end of the world if this doesn't work so if the service is not 
            // available just carry on regardeless.
            IObjectNotificationService service = ServiceContainerCF.GetServiceSafe<IObjectNotificationService>();
            // A missing notification service is skipped silently.
            if(service != null)
            {
                service.NotifyObjectChanged(false);
            }
        }
    }
}
