#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Dynamics;

#endregion

namespace Peldevio.ApplicationFramework.Common.Designer
{
	/// <summary>
	/// Base class for all designer items that also have bindings (like value-lists, sets and expression).
	/// </summary>
	public abstract class BindableDesignerItemBase : DesignerItemBase, IBindableComponent
	{



        #region Variables

        private BindingContext m_BindingContext;
        private ControlBindingsCollection m_DataBindings;

        /// <summary>
        /// Stores value expressions, althow they are not used as well.
        /// </summary>
        private Dictionary<string, IExpressionConverter> ValueExpressions;

		private IContainer components;
		protected string m_BindableValuePropertyName = "";

        #endregion

        /// <summary>
        /// Default constructor that initializes this instance.
        /// </summary>
        protected BindableDesignerItemBase()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #region Data binding methods

        /// <summary>
        /// Method that allows to bind this item to another source.
        /// Will always bind this item (source) as source to other item (target).
        /// </summary>
        /// <param name="source">Source property.</param>
        /// <param name="property">Target (this) property.</param>
        /// <returns>True if binding was created, false otherwise.</returns>
        protected bool SetBinding(string source, string property)
        {
            IPropertyBinder propertyBinder = PropertyBinderFactoryCF.GetPropertyBinder(this);

            // Check if property binder is there
            if (propertyBinder == null)
            {
                return false;
            }

            // Get converter for target item
            IExpressionConverter converter = GetValueConverter(property);

            // If there is no converter, check if in design mode
            if (converter == null && PeldevioDesignerProperties.IsInDesignMode)
            {
                // Use stored converter
                converter = GetStoredValueConverter(property);
            }
            
            // Create binding
            return propertyBinder.BindToRealtimeDataItem(this, source, property, converter);
        }

        /// <summary>
        /// Returns name of bound data item field.
        /// </summary>
        /// <remarks>
        /// Will return: "{MyDynamicsDataItem.InitialValue}"
        /// </remarks>
        /// <param name="property">Property to get binding information for.</param>
        /// <returns>String contianing the name of the item bound to this item.</returns>
        protected virtual string GetBinding(string property)
        {
            IPropertyBinder propertyBinder = PropertyBinderFactoryCF.GetPropertyBinder(this);

            // Check if property binder is there
            if (propertyBinder == null)
            {
                return string.Empty;
            }

            // Get name from property binder
            return propertyBinder.GetBoundDataItemName(this, property);
        }

        /// <summary>
        /// A bindingContext to hold BindingsCollection.
        /// </summary>
        /// <remarks>
        /// Always use DataBindingCollection instead!
        /// </remarks>
        protected System.Windows.Forms.BindingContext BindingContext
        {
            get
            {
                if (m_BindingContext == null)
				{
					m_BindingContext = new BindingContext();
				}

                return m_BindingContext;
            }
            set
            {
                m_BindingContext = value;
            }
        }

        /// <summary>
        /// Gets or sets the collection of all data bindings for the control.
        /// </summary>
        /// <value>A<see cref="T:System.Windows.Forms.ControlBindingsCollection"/> representing all the data bindings for the control.</value>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public virtual ControlBindingsCollection DataBindings
        {
            get
            {
                if (m_DataBindings == null)
                {
                    m_DataBindings = new DynamicControlBindingsCollection(this);
                    (m_DataBindings as BindingsCollection).CollectionChanged +=
                            ControlBindingsCollection_CollectionChanged;
                }
                return m_DataBindings;
            }
        }

		/// <summary>
		/// Called after a data binding is added or removed from the DataBindings collection.
		/// </summary>
		/// <param name="sender">Sender of this event.</param>
		/// <param name="e">Event arguments.</param>
		private void ControlBindingsCollection_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			ControlBindingsCollectionChanged(e);
		}

		/// <summary>
		/// Called after a data binding is added or removed from the DataBindings collection.
		/// </summary>
		/// <param name="changedEventArgs">Event arguments.</param>
		protected virtual void ControlBindingsCollectionChanged(CollectionChangeEventArgs changedEventArgs)
		{
			// Don't register additions of elements that are marked to be ignored by serialization.
			if (changedEventArgs.Action != CollectionChangeAction.Add
				|| !IsSerializationIgnored(changedEventArgs.Element))
			{
				FirePropertyChanged("DataBindings.Binding");
			}
		}

        /// <summary>
        /// Returns the name of the "value" property of the inheriting items.
        /// </summary>
        protected string BindableValuePropertyName
        {
            get
            {
                return m_BindableValuePropertyName;
            }
        }

        /// <summary>
        /// Gets or sets the ExpressionName for the "Value" Property of the inheriting class.
        /// </summary>
        protected string ValueExpressionName
        {
            get
            {
                return GetExpressionName(BindableValuePropertyName).ExpressionName;
            }

            set
            {
                SetExpressionName(BindableValuePropertyName, value);
            }
        }

        /// <summary>
        /// Gets or sets the ValueExpression object containing the ExpressionName for the "Value" Property 
        /// of the inheriting class.
        /// </summary>
        protected IExpressionName ValueExpression
        {
            get
            {
                return GetExpressionName(BindableValuePropertyName);
            }

            set
            {
                SetExpressionName(BindableValuePropertyName, value);
            }
        }

        /// <summary>
        /// Gets or sets the ValueExpression object containing the ExpressionName for the "Value" Property 
        /// of the inheriting class.
        /// </summary>
        protected IExpressionConverter ValueExpressionConverter
        {
            get
            {
                return GetValueConverter(BindableValuePropertyName);
            }

            set
            {
                SetValueConverter(BindableValuePropertyName, value);
            }
        }

        /// <summary>
        /// Returns the value converter that is associated with a description.
        /// </summary>
        /// <param name="propertyName">Descriptor to lookup.</param>
        /// <returns>Value converter.</returns>
        private IExpressionConverter GetValueConverter(string propertyName)
        {
            return PropertyBinderFactoryCF.GetPropertyBinder(this).GetValueConverter(this, propertyName) as IExpressionConverter;
        }

        /// <summary>
        /// Sets the value converter for a descriptor.
        /// </summary>
        /// <param name="propertyName">Descriptor name.</param>
        /// <param name="converter">Converter to set.</param>
        /// <returns>Returns the converter.</returns>
        private IExpressionConverter SetValueConverter(string propertyName, IExpressionConverter converter)
        {
            // Get binding
            DynamicBinding binding = PropertyBinderFactoryCF.GetPropertyBinder(this).GetBinding(this, propertyName) as DynamicBinding;

            // Is there a binding?
            if (binding != null)
            {
                // Set converter
                binding.Converter = converter as IValueConverterCF;
            }

            // Return converter
            return converter;
        }

        /// <summary>
        /// Gets the ExpressionName with the given name.
        /// </summary>
        /// <param name="propertyName">Name of the expression name to get.</param>
        /// <returns>The IExpressionName.</returns>
        protected IExpressionName GetExpressionName(string propertyName)
        {
            IExpressionConverter converter = GetValueConverter(propertyName);
            if(converter != null)
            {
                return converter;
            }

            // Create converter on demand
            return GetOrCreateValueConverter(propertyName);
        }

        /// <summary>
        /// Sets the ExpressionName with the given name.
        /// </summary>
        /// <param name="propertyName">Name of the expression name to set.</param>
        /// <param name="name">New name.</param>
        protected void SetExpressionName(string propertyName, string name)
        {
            SetExpressionName(propertyName, new ExpressionName
            {
                Name = name
            });
        }

        /// <summary>
        /// Sets the ExpressionName with the given name.
        /// </summary>
        /// <param name="propertyName">Name of the expression name to set.</param>
        /// <param name="expressionName">New expression name.</param>
        protected void SetExpressionName(string propertyName, IExpressionName expressionName)
        {
            string expressionText = string.Empty;
            if (expressionName != null)
            {
                expressionText = expressionName.ExpressionName;
            }

            IExpressionConverter valueExpression = GetValueConverter(propertyName);

            if (!string.IsNullOrEmpty(expressionText))
            {
                if (valueExpression == null)
                {
                    // Create new value expression for this since we have code for it
                    valueExpression = SetValueConverter(propertyName, new ExpressionConverter());
                }
                valueExpression.ExpressionName = expressionText;
            }
            else if (valueExpression != null)
            {
                // No expression text and there is a value? Clear!
                SetValueConverter(propertyName, null);
            }

            //now set it
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            IExpressionConverter storedExpression = GetOrCreateValueConverter(propertyName);
            if (storedExpression.ExpressionName != expressionText)
            {
                storedExpression.ExpressionName = expressionText;
                //force designtime code regeneration without user action
                FirePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Returns stored expression converter.
        /// </summary>
        /// <param name="propertyName">Property to get binding for.</param>
        /// <returns>Expression converter.</returns>
        private IExpressionConverter GetOrCreateValueConverter(string propertyName)
        {
            //this method doensnt have a property binding address so we use the inmemory expressions, these aren't used for binding
            //none the less, we need to emulate it.
            if (ValueExpressions == null)
            {
                ValueExpressions = new Dictionary<string, IExpressionConverter>();
            }

            IExpressionConverter storedExpression;
            if (!ValueExpressions.TryGetValue(propertyName, out storedExpression))
            {
                ValueExpressions.Add(
                    propertyName, new ExpressionConverter());
                storedExpression = ValueExpressions[propertyName];
            }
            return storedExpression;
        }

        /// <summary>
        /// Returns stored expression converter.
        /// </summary>
        /// <param name="propertyName">Property to get binding for.</param>
        /// <returns>Expression converter.</returns>
        private IExpressionConverter GetStoredValueConverter(string propertyName)
        {
            //this method doensnt have a property binding address so we use the inmemory expressions, these aren't used for binding
            //none the less, we need to emulate it.
            IExpressionConverter storedExpression = GetOrCreateValueConverter(propertyName);
            if (string.IsNullOrEmpty(storedExpression.ExpressionName))
            {
                return null;    //can't return anything else since we want to clear any stored control
            }

            return storedExpression;
        }

        #endregion

        /// <summary>
        /// Checks whether the type of an object is marked to be ignored by serialization.
        /// </summary>
        /// <param name="objectToSerialize">Object to check.</param>
        /// <returns>True if the object is marked to be ignored by serialization.</returns>
		private static bool IsSerializationIgnored(object objectToSerialize)
		{
			//ignoreSerializationAttributes marks ParentLookupCollections that are empty
			return Attribute.IsDefined(objectToSerialize.GetType(), typeof(IgnoreSerializationAttribute), false);
		}

        /// <summary>
        /// Accepts all components as sub items.
        /// </summary>
        /// <param name="component">Component to check.</param>
        /// <returns>True.</returns>
        protected override bool IsSubItemValid(IComponent component)
        {
            return true;
        }

        #region Dispose handling

        /// <summary>
        /// Implementation of <see cref="T:IDisposable.Dispose"/>.
        /// </summary>
        /// <param name="disposing">Disposing flag.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_DataBindings != null)
                {
                    (m_DataBindings as BindingsCollection).CollectionChanged -= ControlBindingsCollection_CollectionChanged;
					m_DataBindings.DisposeDisposable();
                    m_DataBindings.Clear();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region IBindableComponent Members

        /// <summary>
        /// Gets or sets the <see cref="T:System.Windows.Forms.BindingContext"/> for the <see cref="T:System.ComponentModel.IBindableComponent"/>.
        /// </summary>
        /// <value></value>
        /// <returns>The <see cref="T:System.Windows.Forms.BindingContext"/> for the <see cref="T:System.ComponentModel.IBindableComponent"/>.</returns>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="value"/> is null.</exception>
        BindingContext IBindableComponent.BindingContext
        {
            get
            {
                return BindingContext;
            }
            set
            {
                BindingContext = value;
            }
        }

        /// <summary>
        /// Gets the collection of data-binding objects for this <see cref="T:System.ComponentModel.IBindableComponent"/>. 
        /// </summary>
        /// <value></value>
        /// <returns>The <see cref="T:System.Windows.Forms.ControlBindingsCollection"/> for this <see cref="T:System.Windows.Forms.IBindableComponent"/>.</returns>
        ControlBindingsCollection IBindableComponent.DataBindings
        {
            get
            {
                return DataBindings;
            }
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
