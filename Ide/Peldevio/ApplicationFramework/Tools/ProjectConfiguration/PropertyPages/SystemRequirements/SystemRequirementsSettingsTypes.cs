/*
 * Defines SystemRequirement, one editable string value tied to a SystemSetting, which raises
 * change events only when the value actually changes. Subclasses supply RequirementText and may
 * react through the OnValueChanged hook. SecondaryDnsServerSystemRequirement builds its text from
 * the value and the network interface text it inherits.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal class SystemRequirement : INotifyPropertyChanged
    {
        private string m_Value;

        public SystemRequirement(SystemSetting setting)
        {
            Setting = setting;
        }

        public event System.EventHandler<System.EventArgs> ValueChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public SystemSetting Setting { get; }

        public string Value
        {
            get => m_Value;

            set
            {
                // Assigning an equal string raises no events, so bindings and listeners are not
                // triggered for no-op writes.
                if (m_Value != value)
                {
                    m_Value = value;
                    // The subclass hook runs first, then ValueChanged listeners, then
                    // PropertyChanged.
                    OnValueChanged();
                    ValueChanged?.Invoke(this, System.EventArgs.Empty);
                    // An empty property name tells WPF bindings that all properties changed, which
                    // also refreshes computed ones such as RequirementText.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }

        /// <summary>
        /// Compares only Setting, so two requirements with different values still count as
        /// identical. A null argument throws NullReferenceException.
        /// </summary>
        public virtual bool IsIdenticalSetting(SystemRequirement other)
        {
            return Setting == other.Setting;
        }

        /// <summary>
        /// The base class never assigns this, so it stays null unless a subclass overrides it.
        /// </summary>
        public virtual string RequirementText { get; }

        protected virtual void OnValueChanged()
        {
        }
    }

    internal class SecondaryDnsServerSystemRequirement : NetworkSystemRequirement
    {
        public SecondaryDnsServerSystemRequirement(int adapterNumber) : base(SystemSetting.SecondaryDnsServer,
            adapterNumber)
        {
        }

        /// <summary>
        /// An empty or null Value gives the no-input text. Otherwise the value and
        /// networkInterfaceTextWithNumber are formatted into the secondary DNS text.
        /// </summary>
        public override string RequirementText =>
            string.IsNullOrEmpty(Value)
                ? TextsIde.NoRequirementInput
                : string.Format(TextsIde.SystemRequirement_SecondaryDnsServer_Text, Value,
                    networkInterfaceTextWithNumber);
    }
}
