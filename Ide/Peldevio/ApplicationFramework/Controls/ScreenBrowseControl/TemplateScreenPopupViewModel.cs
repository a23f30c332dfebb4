using System;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Controls.TextIdBrowser;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ScreenBrowseControl
{
    /// <summary>
    /// View model of the drop-down that picks a template project's template screen: it holds the
    /// screen being edited and tells its owner when the drop-down is to close.
    /// </summary>
    public class TemplateScreenPopupViewModel : NotifyPropertyChanged
    {
        private ITemplateScreen m_TemplateScreen;

        /// <summary>
        /// Raised when the popup closes; the arguments tell whether the chosen screen was committed.
        /// </summary>
        public event EventHandler<ChangesCommittedEventArgs> RequestClose;

        public ITemplateScreen TemplateScreen
        {
            get { return m_TemplateScreen; }
            set { SetAndFirePropertyChanged(() => TemplateScreen, ref m_TemplateScreen, value); }
        }
    }
}
