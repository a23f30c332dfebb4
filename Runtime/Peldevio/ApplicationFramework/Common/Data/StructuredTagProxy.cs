/*
 * Holds the full name of a structured tag and sets it through a notify helper that is the source
 * of PropertyChanged. The PropertyChanged event is implemented explicitly and forwards
 * subscriptions to the helper, so handlers are stored and invoked there rather than on this
 * object. The explicit IStructuredTagProxy.FullName simply returns the public property.
 */
using System.ComponentModel;
using System.Diagnostics;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Proxies;

namespace Peldevio.ApplicationFramework.Common.Data
{
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.OpcClient.Converters.StructuredTagProxyTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class StructuredTagProxy : IStructuredTagProxy, INotifyPropertyChanged
    {
        private readonly NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;
        private string m_FullName;

        public StructuredTagProxy()
        {
            m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
        }

        public string FullName
        {
            get { return m_FullName; }
            set { m_NotifyPropertyChangedHelper.SetAndFirePropertyChanged("FullName", ref m_FullName, value); }
        }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this forwarding getter.
        /// </summary>
        string IStructuredTagProxy.FullName { [DebuggerStepThrough] get { return FullName; } }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_NotifyPropertyChangedHelper.PropertyChanged += value; }
            remove { m_NotifyPropertyChangedHelper.PropertyChanged -= value; }
        }
    }
}
