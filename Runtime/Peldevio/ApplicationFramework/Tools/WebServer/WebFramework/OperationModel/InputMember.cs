/*
 * Holds one method parameter's name and type and accepts a value for it, either as an object or as
 * a string converted to the parameter type. It records whether a value has been bound. Operation
 * builds one of these per parameter, and pipeline steps fill them in before the operation can be
 * invoked.
 */
#region

using System;
using System.Globalization;
using System.Reflection;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel {
    public class InputMember : IInputMember {
        private readonly Type inputType;
        private readonly string name;
        /// <summary>
        /// Stays null until TrySet succeeds, so callers check HasBeenSet, not null, to tell whether
        /// a value was supplied.
        /// </summary>
        private object value;
        private bool hasBeenSet;

        public InputMember(ParameterInfo parameterInfo) {
            this.name = parameterInfo.Name;
            this.inputType = parameterInfo.ParameterType;
        }

        public Type InputType {
            get {
                return this.inputType;
            }
        }

        public string Name {
            get {
                return this.name;
            }
        }

        public object Value {
            get {
                return this.value;
            }
            private set {
                this.value = value;
            }
        }

        public bool HasBeenSet {
            get {
                return this.hasBeenSet;
            }
            // The public setter lets callers mark or clear the flag without touching Value.
            set {
                this.hasBeenSet = value;
            }
        }

        public bool TrySet(object value) {
            // The check uses the value's runtime type, so a derived instance is accepted for a
            // base-type parameter, and any value fits an object parameter.
            if (!this.InputType.IsAssignableFrom(value.GetType())) {
                return false;
            }

            this.HasBeenSet = true;
            this.Value = value;
            return true;
        }

        public bool TrySetFromString(string parameterName, string stringValue) {
            // A name mismatch returns false without converting, so one named string can be offered
            // to every input and only the matching one takes it.
            if (parameterName != this.Name) {
                return false;
            }

            try {
                // Parsing uses the server's current culture, so decimal separators in number text
                // depend on that culture. The caught exceptions turn an unsupported type, bad text
                // or an out-of-range number into false; for example, "300" for a byte parameter
                // overflows.
                var convertedValue = Convert.ChangeType(stringValue, this.InputType, CultureInfo.CurrentCulture);
                return this.TrySet(convertedValue);
            } catch (InvalidCastException) {
                return false;
            } catch (FormatException) {
                return false;
            } catch (OverflowException) {
                return false;
            }
        }
    }
}
