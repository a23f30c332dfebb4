/*
 * Holds one immutable validation outcome: a pass or fail flag with its message text, set once
 * through the constructor.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.ViewModels
{
    internal sealed class ConfigurationValidationResultViewModel
    {
        private readonly bool m_IsValid;
        private readonly string m_Text;

        public ConfigurationValidationResultViewModel(bool isValid, string text)
        {
            m_IsValid = isValid;
            m_Text = text;
        }

        public bool IsValid => m_IsValid;

        public string Text => m_Text;
    }
}
