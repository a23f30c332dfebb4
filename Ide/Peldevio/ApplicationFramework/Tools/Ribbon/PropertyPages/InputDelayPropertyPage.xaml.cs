/*
 * Lets a property page edit a project's input delay, with the page itself as its binding source.
 * Show takes the project from the object it is given and copies its InputDelay into
 * InputDelayValue. That setter raises any value below 160 to 160 and raises PropertyChanged so
 * bound controls refresh. Apply writes the value back to the project, so Show has to run first,
 * since m_Project is only set there.
 */
extern alias JetBrainsPackage;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
// the attribute also stands in Runtime (its JetBrains.Annotations copy): take the package's
using NotifyPropertyChangedInvocatorAttribute = JetBrainsPackage::JetBrains.Annotations.NotifyPropertyChangedInvocatorAttribute;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.PropertyPages
{
    /// <summary>
    /// InputDelayPropertyPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InputDelayPropertyPage : PropertyPage, INotifyPropertyChanged
    {
        IProject m_Project;
        int m_Value;

        public InputDelayPropertyPage()
        {
            // DataContext is set before InitializeComponent so the XAML bindings resolve against
            // this page's own properties.
            DataContext = this;
            InitializeComponent();
        }

        public int InputDelayValue
        {
            get => m_Value;
            set
            {
                // The value is clamped before it is stored, so 100 becomes 160 while 200 stays
                // 200; a project value below 160 therefore comes back as 160 on the next Apply.
                if (value < 160)
                    value = 160;

                m_Value = value;
                OnPropertyChanged("InputDelayValue");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);

            m_Project = propertyObject as IProject;
            InputDelayValue = m_Project.InputDelay;
        }

        public override void Apply()
        {
            base.Apply();
            // The project is written only after the base class has done its own Apply.
            Apply_Internal();
        }

        void Apply_Internal()
        {
            m_Project.InputDelay = InputDelayValue;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot turn the invocation into a null call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
