/*
 * Turns a number into message text from a named message library group. Convert reads the input as
 * a double in the given culture, applies the expression only outside design mode, and requires a
 * string target. GetMessageTextForMessageWithIndex then looks up the number in the group that
 * MessageLibraryGroupResolver finds. At run time it returns the stored message text, or an empty
 * string when nothing matches. In design mode the text is localized through the multi-language
 * service, and the group's first message is shown when nothing matches.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System;
    using System.Globalization;

    using Core.Controls.Api.Bindings.PropertyBinders;
    using Core.Controls.Api.Designer;
    using Core.Api.Service;

    using Serialization;

    using Interfaces;

    public class MessageLibraryDynamicsConverterCF : ConverterBaseCF, IValueConverterCF, IExpressionConverter, IExpressionName
    {
        //// ****************************************************************************
        //// Fields
        private MessageLibraryGroupResolver m_messageLibraryGroupResolver;
        /// <summary>
        /// The property below fetches this on first use and caches it. It is used only to localize
        /// text in design mode.
        /// </summary>
        private IMultiLanguageServiceCF m_multiLanguageServiceCF;

        //// ****************************************************************************
        //// Constructors and Destructors	
        public MessageLibraryDynamicsConverterCF()
        {
        }

        public MessageLibraryDynamicsConverterCF(String messageLibraryGroupName)
        {
            // An empty name throws ArgumentNullException, just as a null name does.
            if (String.IsNullOrEmpty(messageLibraryGroupName))
            {
                throw new ArgumentNullException("messageLibraryGroupName");
            }

            MessageLibraryGroupName = messageLibraryGroupName;
        }

        //// ****************************************************************************
        //// Properties	
        public string MessageLibraryGroupName { get; set; }

        public MessageLibraryGroupResolver MessageLibraryGroupResolver
        {
            get
            {
                // Created on first read, so a resolver set earlier replaces the default. Setting
                // null brings a new default back on the next read.
                if (m_messageLibraryGroupResolver == null)
                {
                    m_messageLibraryGroupResolver = new MessageLibraryGroupResolver();
                }

                return m_messageLibraryGroupResolver;
            }
            set { m_messageLibraryGroupResolver = value; }
        }        

        private IMultiLanguageServiceCF MultiLanguageServiceCF
        {
            get
            {
                if (m_multiLanguageServiceCF == null)
                {
                    // While the lookup returns null, each read tries again; once the service is
                    // found, it is kept.
                    m_multiLanguageServiceCF = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();
                }

                return m_multiLanguageServiceCF;
            }
        }

        //// ****************************************************************************
        //// Methods		

        private String GetMessageTextForMessageWithIndex(Double value)
        {
            IMessageGroup messageGroup = MessageLibraryGroupResolver.GetGroup(MessageLibraryGroupName);
            // A missing group, or a group with no messages, gives an empty string in either mode.
            if (messageGroup == null || messageGroup.Messages.Count <= 0)
            {
                return String.Empty;
            }

            IMessageItem message = messageGroup.GetMessageItem(value);

            if (message == null)
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    return String.Empty;
                }

                // Design-time fallback: when no message exists for the number, the group's first
                // message is shown, localized.
                message = messageGroup.Messages[0];

                return message != null ? GetLocalizedText(message.Message) : String.Empty;
            }

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return GetLocalizedText(message.Message);
            }

            // At run time the message text is returned without localization.
            return message.Message;
        }

        private String GetLocalizedText(String message)
        {
            uint id;

            // Text that is not in text-id form is returned unchanged.
            if (TextIdSerializationHelperCF.TryGetTextIdFromTextIdFormattedString(message, out id))
            {
                return MultiLanguageServiceCF.GetCurrentValueFromTextID(id).ToString();
            }
            else
            {
                return message;
            }
        }

        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            double numberValue;
            try
            {
                // Any conversion failure, such as text that cannot be read as a number in the
                // given culture, becomes an ArgumentException that carries the original error.
                numberValue = System.Convert.ToDouble(value, culture);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Number convert failed", ex);
            }

            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                numberValue = ApplyExpression(new Interfaces.VariantValue(numberValue)).Double;
            }

            // The target type is checked only after the number conversion, so bad input reports
            // ArgumentException even when the target is not a string.
            if (targetType != typeof(string))
            {
                throw new NotSupportedException();
            }

            return GetMessageTextForMessageWithIndex(numberValue);
        }

        object IValueConverterCF.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        IValueConverterCF IExpressionConverter.Converter
        {
            get { return this; }
        }

        string IExpressionName.ExpressionName
        {
            get { return ExpressionName; }
            set { ExpressionName = value; }
        }
    }
}
