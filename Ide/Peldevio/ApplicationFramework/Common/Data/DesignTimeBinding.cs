/*
 * Keeps a Windows Forms binding and its data source in step in both directions by reflection, on
 * top of the standard Binding machinery. When the base class reports the binding complete, it
 * subscribes to PropertyChanged on the data source and on the bound component, for whichever of
 * them implement INotifyPropertyChanged. A change of the bound data member is copied into the
 * component property, and a change of the bound component property is copied back into the data
 * member. Disposing removes both subscriptions, so dispose the binding once it is no longer in
 * use.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Data
{
    [PeldevioTypeConverter("")]        
    [IgnoreSerialization]
    public class DesignTimeBinding : Binding, IDisposable
    {
        #region Fields
        /// <summary>
        /// When true, OnBindingComplete copies the data member into the component once, without
        /// waiting for a change notification.
        /// </summary>
        private readonly bool forceRead;        
        #endregion

        #region Constructors
        public DesignTimeBinding(string propertyName, object dataSource, string dataMember, bool forceRead = false) : base(propertyName, dataSource, dataMember)
        {
            FormattingEnabled = true;
            this.forceRead = forceRead;
        }
        #endregion
        
        #region Methods        
        protected override void OnBindingComplete(BindingCompleteEventArgs e)
        {
            // Detaching before attaching keeps a repeated completion event from adding the same
            // handler to a source a second time.
            detachDataSourceChanges();
            detachComponentChanges();
            attachDataSourceChanges();
            attachComponentChanges();

            base.OnBindingComplete(e);
            // The forced read runs after the base handler and takes the member name from the
            // completed binding's BindingMemberInfo.
            if (forceRead)
            {
                BindingMemberInfo bindingMemberInfo = e.Binding.BindingMemberInfo;
                readDataSourceProperty(bindingMemberInfo.BindingMember);
            }
        }

        private void attachDataSourceChanges()
        {
            if (DataSource is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += notifyPropertyChanged_PropertyChanged;
            }
        }
        
        private void detachDataSourceChanges()
        {
            if (DataSource is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= notifyPropertyChanged_PropertyChanged;
            }
        }

        private void attachComponentChanges()
        {
            if (BindableComponent is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += bindableComponent_PropertyChanged;
            }
        }
        
        private void detachComponentChanges()
        {
            if (BindableComponent is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= bindableComponent_PropertyChanged;
            }
        }

        private void writeProperty(string propertyName)
        {
            // Both properties are found by name through reflection on the runtime types. If either
            // name matches no public property, the method returns without copying. The caller
            // passes PropertyName, because it has already filtered on it.
            var dataSourceProperty = DataSource.GetType().GetProperty(BindingMemberInfo.BindingMember);
            if (dataSourceProperty == null)
            {
                return;
            }
            var bindableComponentProperty = BindableComponent.GetType().GetProperty(propertyName);
            if (bindableComponentProperty == null)
            {
                return;
            }
            var value = bindableComponentProperty.GetValue(BindableComponent, null);
            dataSourceProperty.SetValue(DataSource, value, null);
        }

        /// <summary>
        /// This is the reverse of writeProperty: it reads the data-source property named dataMember
        /// and assigns its value to the component property named PropertyName.
        /// </summary>
        private void readDataSourceProperty(string dataMember)
        {
            var dataSourceProperty = DataSource.GetType().GetProperty(dataMember);
            if (dataSourceProperty == null)
            {
                return;
            }
            var bindableComponentProperty = BindableComponent.GetType().GetProperty(PropertyName);
            if (bindableComponentProperty == null)
            {
                return;
            }
            var value = dataSourceProperty.GetValue(DataSource, null);
            bindableComponentProperty.SetValue(BindableComponent, value, null);
        }
        #endregion

        #region Event handlers
        private void notifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifications for other members of the data source are ignored; only the member this
            // binding is attached to triggers a read.
            if (e.PropertyName != BindingMemberInfo.BindingMember)
            {
                return;
            }
            readDataSourceProperty(e.PropertyName);
        }

        private void bindableComponent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the bound component property is pushed back to the data source.
            if (e.PropertyName != PropertyName)
            {
                return;
            }
            writeProperty(e.PropertyName);
        }
        #endregion
        
        #region IDisposable members
        
        /// <summary>
        /// Removes both PropertyChanged subscriptions, so the data source and the component no
        /// longer call back into this binding.
        /// </summary>
        protected virtual void Dispose()
        {
            detachDataSourceChanges();
            detachComponentChanges();
        }
        
        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion
    }
}
