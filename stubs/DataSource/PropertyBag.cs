// Stand-in for the native property bag (COM interop Peldevio.ApplicationFramework.Interop.PropertyBag): stores a driver's settings in a file.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Peldevio.ApplicationFramework.Interop.PropertyBag
{
    /// <summary>
    /// Saves and loads the settings of a driver object: its public read/write properties, one
    /// "Name=Value" line each (invariant culture).
    /// </summary>
    public abstract class BEPropertyBag
    {
        /// <summary>
        /// Extension of a driver settings file.
        /// </summary>
        public const string DriverPropertiesFileExtension = ".settings";

        public abstract void LoadObjectFromFile(string fileName, object target);

        public abstract void SaveObjectToFile(string fileName, object source, string name);
    }

    public class BEPropertyBagClass : BEPropertyBag
    {
        /// <summary>
        /// Sets the properties the file names; lines that are empty, start with '#' or name no
        /// property of the object are passed over. A value of the wrong form throws ArgumentException.
        /// </summary>
        public override void LoadObjectFromFile(string fileName, object target)
        {
            foreach (var line in File.ReadAllLines(fileName))
            {
                var separator = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#", StringComparison.Ordinal) || separator <= 0)
                {
                    continue;
                }

                var property = TypeDescriptor.GetProperties(target)[line.Substring(0, separator).Trim()];
                if (property == null || property.IsReadOnly)
                {
                    continue;
                }

                try
                {
                    property.SetValue(target, property.Converter.ConvertFromInvariantString(line.Substring(separator + 1).Trim()));
                }
                catch (Exception exception)
                {
                    throw new ArgumentException("Setting " + property.Name + " in " + fileName + ": " + exception.Message, exception);
                }
            }
        }

        public override void SaveObjectToFile(string fileName, object source, string name)
        {
            var text = new StringBuilder();
            text.AppendLine("# " + name);
            foreach (var property in TypeDescriptor.GetProperties(source).Cast<PropertyDescriptor>().Where(p => !p.IsReadOnly))
            {
                text.AppendLine(property.Name + "=" + property.Converter.ConvertToInvariantString(property.GetValue(source)));
            }

            File.WriteAllText(fileName, text.ToString());
        }
    }
}
