#region Using directives

using Core.Api.DataSource;
using Core.Api.Service;
using Core.Component.Api;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Storage.Common;
using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Peldevio.ApplicationFramework.Common.Designer
{
    /// <summary>
    /// Provides a <see cref="ValueConnectionDesignerItemBase"/> base implementation that is using
    /// <see cref="Value"/> and <see cref="DataConnection"/>.
    /// </summary>
    /// <remarks>
    /// When the Bindings collection is changed, this instance fires the PropertyChanged event,
    /// if and only if the binding is set to the <see cref="BindableDesignerItemBase.BindableValuePropertyName"/>
    /// property name.
    /// This means it handles all events on updating the <see cref="Value"/> property therefore a
    /// descendible implementation can safely handle updating the <see cref="Value"/> without the
    /// need to notify bindings, delegates and so on.
    /// </remarks>
    public abstract class ValueConnectionDesignerItemBase : BindableDesignerItemBase, IValue, IDataConnection, IExpressionConverter, IExpressionName
    {
        /// <summary>
        /// Internal representation of the <see cref="Value"/>.
        /// </summary>
        protected object m_Value;

        /// <summary>
        /// The container holding the components of this instance.
        /// </summary>
        private IContainer components;

        #region event (eager)

        /// <summary>
        /// Invoked every time the <see cref="Value"/> has been changed.
        /// </summary>
        protected event EventHandler<ValueChangedEventArgs> m_ValueChange;

        #endregion

        /// <summary>
        /// Gets a value indicating whether the <see cref="VariantValue "/>
        /// instance is assigned to the value of this instance.
        /// </summary>
        private bool IsPersisting
        {
            get
            {
                return (this.m_Value is VariantValue); 
            }
        }

        /// <summary>
        /// The locker object used for the 'unlocked' property event on ValueChange.
        /// </summary>
        private readonly object locker = new object();

        #region Ctor's

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueConnectionDesignerItemBase"/> class.
        /// </summary>
        protected ValueConnectionDesignerItemBase()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueConnectionDesignerItemBase"/> class.
		/// </summary>
		/// <param name="listenToTagChangedNotifications">Indicates if the designer item should
		/// listen to tag changed notifications. These are: TagAdded, TagDeleting and
		/// TagPropertyChanged.</param>
		protected ValueConnectionDesignerItemBase(bool listenToTagChangedNotifications)
			: this()
		{
			if (PeldevioDesignerProperties.IsInDesignMode == false)
			{
				return;
			}

			if (listenToTagChangedNotifications == false)
			{
				return;
			}

			this.tagChangeNotificationService = ServiceContainerCF.GetServiceSafe<ITagChangedNotificationServiceCF>();
			this.RegisterTagChangeNotifications();
		}
		#endregion

        #region Properties

        /// <summary>
        /// Gets or sets the variable tag name or tag name expression.
        /// </summary>
        [DefaultValue("")]
        [PeldevioDisplayName("Property_TagName")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual string DataConnection
        {
            get
            {
                return this.GetBinding(BindableValuePropertyName);
            }

            set
            {
                if (this.DataConnection == value)
                {
                    return;
                }

                this.SetBinding(value, BindableValuePropertyName);
                this.FirePropertyChanged("DataConnection");
            }
        }

        /// <summary>
        /// Gets or sets the value of this instance.
        /// </summary>
        [PeldevioDisplayName("Property_TagName")]
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [StoragePersist]
        public virtual object Value
        {
            get { return this.m_Value; }
            set
            {
                if (this.ShouldValueBeUpdated(value) == false)
                {
                    return;
                }

                try
                {
                    object oldValue = this.m_Value;
                    this.m_Value = value;

                    if (oldValue != null)
                    {
                        this.FireValueChanged();
                    }
                }
                catch (ArgumentException)
                {
                }
            }
        }

        #endregion

        /// <summary>
        /// Called when the bindings collection has changed.
        /// </summary>
        /// <param name="changedEventArgs">The collection change event data.</param>
        protected override void ControlBindingsCollectionChanged(CollectionChangeEventArgs changedEventArgs)
        {
            if (this.IsValuePropertyChanged(changedEventArgs.Element as Binding))
            {
                this.FirePropertyChanged("DataConnection");
            }

            base.ControlBindingsCollectionChanged(changedEventArgs);
        }

        /// <summary>
        /// Gets a value indicating whether the binding is set to the value property.
        /// </summary>
        /// <param name="binding">The binding to check.</param>
        /// <returns>True if the binding targets the value property; otherwise false.</returns>
        protected bool IsValuePropertyChanged(Binding binding)
        {
            if (binding == null)
            {
                return false;
            }

            return binding.PropertyName == BindableValuePropertyName;
        }

        /// <summary>
        /// Gets a value indicating whether the value should be updated.
        /// </summary>
        /// <param name="value">The updated value.</param>
        /// <returns>A value indicating whether the value should be updated.</returns>
        /// <remarks>
        /// This method is called whenever a value is ready to be changed.<br />
        /// It is used to determining if the new value has changed (may have different bhaviour).
        /// </remarks>
        protected virtual bool ShouldValueBeUpdated(object value)
        {
            if (this.IsPersisting)
            {
                var variantValue = value as VariantValue;

                if (variantValue != null)
                {
                    return !((VariantValue)this.m_Value).EqualsWithQuality(value);
                }
            }

            if (this.m_Value != null && this.m_Value.Equals(value))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Notifies that the value was changed.
        /// </summary>
        protected virtual void FireValueChanged()
        {
            try
            {
                if(m_ValueChange != null)
                    m_ValueChange(this, new ValueChangedEventArgs(this.m_Value));
            }
            catch (Exception)
            {
            }

            this.FirePropertyChanged("Value");
        }

        #region lock-access event

        /// <summary>
        /// Invoked every time the <see cref="Value"/> has been changed.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            add
            {
                this.ValueChange += value;
            }
            remove
            {
                this.ValueChange -= value;
            }
        }

        /// <summary>
        /// Invoked every time the <see cref="Value"/> has been changed.
        /// </summary>
        protected virtual event EventHandler<ValueChangedEventArgs> ValueChange
        {
            add
            {
                lock (locker)
                {
                    this.m_ValueChange += value;
                }
            }
            remove
            {
                lock (locker)
                {
                    this.m_ValueChange -= value;
                }
            }
        }

        #endregion

        #region Explicit interface members

        object IValue.Value
        {
            get { return this.Value; }
            set { this.Value = value; }
        }

        string IDataConnection.DataItem
        {
            get { return this.DataConnection; }
            set { this.DataConnection = value; }
        }

        string IExpressionName.ExpressionName
        {
            get { return this.ValueExpressionName; }
            set { this.ValueExpressionName = value; }
        }

        IValueConverterCF IExpressionConverter.Converter
        {
            get { return this.ValueExpressionConverter as IValueConverterCF; }
        }

        #endregion

        #region Receiving tag change events

        private readonly ITagChangedNotificationServiceCF tagChangeNotificationService;

        protected override bool IsSubItemValid(IComponent component)
        {
            return false;
        }

        private void RegisterTagChangeNotifications()
        {
            if (this.tagChangeNotificationService == null)
            {
                return;
            }

            this.tagChangeNotificationService.TagAdded += this.OnTagAdded;
            this.tagChangeNotificationService.TagDeleting += this.OnTagDeleting;
            this.tagChangeNotificationService.TagPropertyChanged += this.OnTagPropertyChanged;
        }

        private void UnregisterTagChangeNotifications()
        {
            if (this.tagChangeNotificationService == null)
            {
                return;
            }

            this.tagChangeNotificationService.TagDeleting -= this.OnTagDeleting;
            this.tagChangeNotificationService.TagAdded -= this.OnTagAdded;
            this.tagChangeNotificationService.TagPropertyChanged -= this.OnTagPropertyChanged;
        }

        private void OnTagPropertyChanged(object sender, TagPropertyChangedEventArgs e)
        {
            this.TagPropertyChanged(e.GlobalDataItem, e.PropertyName);
        }

        /// <summary>
        /// Called when a property of a tag has changed.
        /// </summary>
        /// <param name="globalDataItem">The tag which has changed.</param>
        /// <param name="propertyName">The name of the property which was changed.</param>
        protected virtual void TagPropertyChanged(IGlobalDataItem globalDataItem, string propertyName)
        {
        }

        private void OnTagDeleting(object sender, TagChangedEventArgs e)
        {
            this.TagDeleting(e.GlobalDataItem);
        }

        /// <summary>
        /// Called when a tag is about to be deleted.
        /// </summary>
        /// <param name="globalDataItem">The tag which will be deleted.</param>
        protected virtual void TagDeleting(IGlobalDataItem globalDataItem)
        {
        }

        private void OnTagAdded(object sender, TagChangedEventArgs e)
        {
            this.TagAdded(e.GlobalDataItem);
        }

        /// <summary>
        /// Called when a tag was added.
        /// </summary>
        /// <param name="globalDataItem">The tag which was added.</param>
        protected virtual void TagAdded(IGlobalDataItem globalDataItem)
        {
        }

        #endregion

        /// <summary>
        /// Releases the resources used by this instance.
        /// </summary>
        /// <param name="disposing">Indicates whether this is
        /// called from the Dispose method.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.UnregisterTagChangeNotifications();
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
