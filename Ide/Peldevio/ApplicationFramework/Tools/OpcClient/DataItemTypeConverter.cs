namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Reflection;

    using Peldevio.ApplicationFramework.Interop.DataSource;

    /// <summary>
    ///     The DataItemTypeConverter
    /// </summary>
    public class DataItemTypeConverter : TypeConverter
    {
        /// <summary>
        ///     CanConvertTo method - Returns whether this converter can convert the object to the specified type
        /// </summary>
        /// <param name="context"> ComponentModel class which controls the context of the type conversion </param>
        /// <param name="destinationType"> destination type is the type which is to be converted.</param>
        /// <returns>
        ///     return a value indicating whether this converter can convert an object to the given destination
        ///     type using the context.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Always return true so that input data from user will be converted to InstanceDescriptor
            // to generate code .
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        ///     GetCreateInstanceSupported method - used to check whether changes has been done to the dataItem properties
        /// </summary>
        /// <param name="context"> ComponentModel class which controls the context of the type conversion </param>
        /// <returns> Return true if the changes has been done to the dataItem properties</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        ///     ConvertTo method - converts a DataItem to a DataItem object
        /// </summary>
        /// <param name="context"> ComponentModel class which controls the context of the type conversion </param>
        /// <param name="culture"> culture is the specified culture which is to be converted  </param>
        /// <param name="value"> value is the value to be checked whether it is of type DataItem  </param>
        /// <param name="destinationType"> destination type is the type which is to be converted</param>
        /// <returns> object the value converted into a particular type</returns>
        public override object ConvertTo(
            ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Could not get property as object
            if (destinationType == null)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }

            // Converts DataItem to InstanceDescriptor
            if (destinationType == typeof(InstanceDescriptor))
            {
                if (value is DataItem dataItem)
                {
                    return ConvertTo(dataItem);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        ///     method links InstanceDescriptor to the Type
        /// </summary>
        /// <param name="value">value is the DataItem member values in DataItem.Designer.cs file</param>
        /// <returns>instance descriptor for the DataItem Type</returns>
        private static InstanceDescriptor ConvertTo(DataItem value)
        {
            // These types are in parameter order for the eight-argument DataItem constructor, and
            // must match the values below position for position. For example, the second string is
            // ItemID.
            Type[] constructorArgumentTypes =
                new Type[]
                    {
                        typeof(string), typeof(string), typeof(BEDATATYPE), typeof(short), typeof(double), typeof(double),
                        typeof(short), typeof(bool)
                    };

            // The values are read from the item in the same order as the types above.
            object[] constructorArgumentValues =
                new object[]
                    {
                        value.Name, value.ItemID, value.DataType, value.Size, value.Offset, value.Gain, value.IndexRegisterNumber, value.LogToAuditTrail
                    };

            // The constructor is taken from DataItem itself, not from the value's runtime type, so
            // derived types are serialized as a plain DataItem construction.
            ConstructorInfo constructorInfo = typeof(DataItem).GetConstructor(constructorArgumentTypes);

            // The two-argument InstanceDescriptor constructor marks the description as complete,
            // so only the constructor call is emitted.
            return new InstanceDescriptor(constructorInfo, constructorArgumentValues);
        }

        /// <summary>
        ///     The CreateInstance method
        /// </summary>
        /// <param name="context">The Component Model Class</param>
        /// <param name="propertyValues">
        ///     The value of the DataItem property which is used to create an instance of the
        ///     DataItem Type
        /// </param>
        /// <returns>The value of the data item type</returns>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            DataItem dataItem = null;

            try
            {
                // Unlike the global converter, the text is cast rather than passed to
                // Convert.ToString. A null value therefore reaches Enum.Parse as null, and a
                // non-string value throws InvalidCastException.
                var dataType = propertyValues[dgk.aair(56737)] is BEDATATYPE
                    ? (BEDATATYPE)propertyValues[dgk.aair(56737)]
                    : (BEDATATYPE)System.Enum.Parse(typeof(BEDATATYPE), (string)propertyValues[dgk.aair(56737)]);
                var name = (string)propertyValues[dgk.aair(56726)];
                var itemID = (string)propertyValues[dgk.aair(56706)];
                var size = propertyValues[dgk.aair(57300)] is short ? (short)propertyValues[dgk.aair(57300)] : short.Parse((string)propertyValues[dgk.aair(57300)]);
                // The text is parsed directly with the current culture, with no
                // NumberStringConverter step.
                var offset = propertyValues[dgk.aair(57245)] is double
                    ? (double)propertyValues[dgk.aair(57245)]
                    : double.Parse((string)propertyValues[dgk.aair(57245)]);
                var gain = propertyValues[dgk.aair(53254)] is double
                    ? (double)propertyValues[dgk.aair(53254)]
                    : double.Parse((string)propertyValues[dgk.aair(53254)]);
                // The index register number defaults to 0 when its key is absent.
                short irn = 0;

                if (propertyValues.Contains(dgk.aair(53750)))
                {
                    irn = propertyValues[dgk.aair(53750)] is short
                        ? (short)propertyValues[dgk.aair(53750)]
                        : short.Parse((string)propertyValues[dgk.aair(53750)]);
                }

                // Logging to the audit trail defaults to false when its key is absent.
                var logToAuditTrail = false;

                if (propertyValues.Contains(dgk.aair(53667)))
                {
                    var rawLogToAuditTrail = propertyValues[dgk.aair(53667)];
                    logToAuditTrail = rawLogToAuditTrail is bool b ? b : bool.Parse((string)rawLogToAuditTrail);
                }

                dataItem = new DataItem(name, itemID, dataType, size, offset, gain, irn, logToAuditTrail);
            }
            catch (InvalidCastException ice)
            {
                throw new ArgumentException(dgk.aair(53631), dgk.aair(53530), ice);
            }
            catch (NullReferenceException nre)
            {
                throw new ArgumentException(dgk.aair(53631), dgk.aair(53530), nre);
            }

            return dataItem;
        }
    }
}
