/*
 * A WPF user control that binds its inner view to itself, so the view can show an InfoText message
 * and a list of resource items, each with a check box. The view's DataContext is set when the
 * template is applied, and changes to either property are reported through the explicitly
 * implemented PropertyChanged event. CheckableResourceItem wraps one IResourceItem with display
 * text taken once from its current value and a checked flag the user can toggle.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public partial class DuplicateResourceItemsHandlerControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public DuplicateResourceItemsHandlerControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The view's bindings resolve InfoText and ResourceItems on this control; if the view
        /// field is still null, no DataContext is set and the bindings stay unresolved.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (this.m_DuplicateResourceItemsHandlerView != null)
            {
                this.m_DuplicateResourceItemsHandlerView.DataContext = this;
            }

            base.OnApplyTemplate();
        }

        public string InfoText
        {
            get { return this.m_InfoText; }
            set
            {
                // Assigning an equal string returns early, so no notification is raised.
                if (this.m_InfoText == value)
                {
                    return;
                }

                this.m_InfoText = value;
                this.NotifyPropertyChanged(nameof(DuplicateResourceItemsHandlerControl.InfoText));
            }
        }

        public ObservableCollection<CheckableResourceItem> ResourceItems
        {
            // The collection is created on first read, so bindings never see null; this lazy
            // creation raises no notification.
            get { return this.m_ResourceItems ?? (this.m_ResourceItems = new ObservableCollection<CheckableResourceItem>()); }
            set
            {
                // Replacing the collection compares references, while adding or removing items is
                // reported by ObservableCollection itself.
                if (this.m_ResourceItems == value)
                {
                    return;
                }

                this.m_ResourceItems = value;
                this.NotifyPropertyChanged(nameof(DuplicateResourceItemsHandlerControl.ResourceItems));
            }
        }

        private void NotifyPropertyChanged(String info)
        {
            // The handler is copied to a local so it cannot become null between the check and the
            // call.
            System.ComponentModel.PropertyChangedEventHandler handler = this.m_PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }

        private event System.ComponentModel.PropertyChangedEventHandler m_PropertyChanged;

        /// <summary>
        /// Explicit implementation means listeners can subscribe only through the
        /// INotifyPropertyChanged interface.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { this.m_PropertyChanged += value; }
            remove { this.m_PropertyChanged -= value; }
        }

        private String m_InfoText;
        private ObservableCollection<CheckableResourceItem> m_ResourceItems;
    }

    public class CheckableResourceItem
    {
        public CheckableResourceItem(IResourceItem designerResourceItem)
        {
            this.m_DesignerResourceItem = designerResourceItem;
            // Text is a snapshot, so later changes to CurrentValue are not reflected; a null item
            // or a null CurrentValue throws NullReferenceException.
            this.Text = designerResourceItem.CurrentValue.ToString();
        }

        public String Text
        {
            get { return this.m_Text; }
            private set { this.m_Text = value; }
        }

        /// <summary>
        /// Setting IsChecked raises no change notification.
        /// </summary>
        public bool IsChecked
        {
            get { return this.m_IsChecked; }
            set { this.m_IsChecked = value; }
        }

        public IResourceItem Item
        {
            get { return this.m_DesignerResourceItem; }
        }

        private readonly IResourceItem m_DesignerResourceItem;
        private string                 m_Text;
        private bool                   m_IsChecked;
    }
}
