/*
 * Abstract tree node holding a Name whose setter raises a change notification through the
 * inherited helper; each subclass decides how its Children collection is produced.
 */
using Peldevio.ApplicationFramework.Common.Data;
using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    internal abstract class StructuredTypeViewModelBase : NotifyPropertyChanged
    {
        #region Fields

        private string m_Name;

        #endregion

        #region Properties

        public string Name
        {
            get { return m_Name; }
            set { SetAndFirePropertyChanged(() => Name, ref m_Name, value); }
        }

        public abstract ObservableCollection<StructuredTypeViewModelBase> Children { get; }

        #endregion
    }
}
