using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

using log4net;

using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;

using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// Converts a state value (data value comparison and mapping to state value text intervals) 
    /// into the text of the text.
    /// </summary>
    [MappedCFType(typeof(MessageLibraryDynamicsConverterCF))]
    [DynamicsConverter("Text Library Group Converter", TypeName = "Peldevio.ApplicationFramework.Controls.Dynamics.MessageLibraryDynamicsEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Description = "Converts a value to a text.")]
    public class MessageLibraryDynamicsConverter : MessageLibraryDynamicsConverterCF, IValueConverter, ICloneable
    {
        #region Fields
        /// <summary>
        /// One logger for the class, used when a conversion is refused.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(MessageLibraryDynamicsConverter));
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public MessageLibraryDynamicsConverter()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="messageLibraryGroupName">Text library group name.</param>
        public MessageLibraryDynamicsConverter(string messageLibraryGroupName)
            : base(messageLibraryGroupName)
        {
        }
        #endregion

        #region IValueConverter Members

        /// <summary>
        /// This method does not do anything in this implementation.
        /// </summary>
        /// <param name="value">The data value to convert.</param>
        /// <param name="targetType">The state interval type.</param>
        /// <param name="parameter">An optional converter parameter.</param>
        /// <param name="culture">The current culture info.</param>
        /// <returns>The converted state interval value.</returns>
        protected virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The exception is returned, not thrown, so the binding gets an exception object as
            // its value.
            return new NotImplementedException();
        }
        #endregion //IValueConverter Members

        #region ICloneable
        /// <summary>
        /// Returns a clone
        /// </summary>
        /// <returns>A clone.</returns>
        protected virtual object Clone()
        {
            // A shallow copy: reference fields such as interval collections are shared between the
            // clone and this instance.
            return this.MemberwiseClone();
        }
        #endregion

        #region Explicit Interface Implementations

        object System.Windows.Data.IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only NotSupportedException is caught; any other exception from Convert reaches the
            // binding.
            try
            {
                return Convert(value, targetType, parameter, culture);
            }
            catch (NotSupportedException ex)
            {
                // The failure is logged, and UnsetValue makes WPF use the fallback or default
                // value instead of failing the binding.
                m_log.Warn(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        object System.Windows.Data.IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.ConvertBack(value, targetType, parameter, culture);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion //Explicit Interface Implementations
    }
}
