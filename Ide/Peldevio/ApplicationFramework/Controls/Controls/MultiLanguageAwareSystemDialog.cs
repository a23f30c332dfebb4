/*
 * Sets a system dialog's fonts to match the current language when the dialog is constructed. The
 * parameterless constructor resolves the language service from the service container, and the
 * other takes the service directly and wraps it in a FontHelperCF. SetCurrentLanguage runs only
 * when both font templates and system-dialog font templates are enabled. It then scales the body,
 * title and button font sizes by the language's font offset. Where the language names a font, it
 * also applies that font family to the body, title and button.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class MultiLanguageAwareSystemDialog : Dialog
    {
        private readonly IMultiLanguageServiceCF m_MultiLanguageServiceCF;
        private readonly FontHelperCF m_FontHelperCF;
        private ILanguageInfo m_CurrentLanguageInfo;

        public MultiLanguageAwareSystemDialog() : this(ServiceContainerCF.GetService<IMultiLanguageServiceCF>())
        {
        }


        public MultiLanguageAwareSystemDialog(IMultiLanguageServiceCF multiLanguageServiceCF)
        {
            m_MultiLanguageServiceCF = multiLanguageServiceCF;
            m_FontHelperCF = new FontHelperCF(m_MultiLanguageServiceCF);
            // SetCurrentLanguage has no other caller in this class, so fonts reflect the language
            // current at construction.
            SetCurrentLanguage();
        }

        private void SetCurrentLanguage()
        {
            if (m_FontHelperCF.FontTemplatesEnabled()
             && m_FontHelperCF.SystemDialogFontTemplatesEnabled())
            {
                m_CurrentLanguageInfo = m_FontHelperCF.GetCurrentLanguage();
                // A null language info leaves every font size and family at its existing value.
                if (m_CurrentLanguageInfo != null)
                {
                    // The body size scales the dialog's existing FontSize, while the title and
                    // button sizes below start from the ProjectUISettings values.
                    this.FontSize = FontHelperCF.GetScaledFontSize(this.FontSize,
                        m_CurrentLanguageInfo.FontOffset);

                    // A null or empty FontName keeps the current family, and only the size offset
                    // applies; the same check guards the title and button families.
                    if (!string.IsNullOrEmpty(m_CurrentLanguageInfo.FontName))
                    {
                        FontFamily = new FontFamily(m_CurrentLanguageInfo.FontName);
                    }

                    this.SetValue(TitleFontSizeProperty,
                        FontHelperCF.GetScaledFontSize(ProjectUISettings.TitleFontSize,
                        m_CurrentLanguageInfo.FontOffset));

                    if (!string.IsNullOrEmpty(m_CurrentLanguageInfo.FontName))
                    {
                        this.SetValue(TitleFontProperty, new FontFamily(m_CurrentLanguageInfo.FontName));
                    }

                    this.SetValue(ButtonFontSizeProperty,
                        FontHelperCF.GetScaledFontSize(ProjectUISettings.FontSize,
                        m_CurrentLanguageInfo.FontOffset));

                    if (!string.IsNullOrEmpty(m_CurrentLanguageInfo.FontName))
                    {
                        this.SetValue(ButtonFontProperty, new FontFamily(m_CurrentLanguageInfo.FontName));
                    }
                }
            }
        }
    }
}
