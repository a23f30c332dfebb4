using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Core.Api.Service;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using IOPath = System.IO.Path;
using Binding = System.Windows.Data.Binding;
using Peldevio.ApplicationFramework.Common;
using CoreApi = Core.Api;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// This service is responsible for managing and creating <see cref="IObjectCFAdapter"/> objects. It acts as a 
    /// central factory for the creation of ObjectAdapter objects and provides several methods for working with
    /// the adapters.
    /// <para>
    /// NOTE : This class is not part of the Peldevio script API but is provided with the open source code.
    /// </para>
    /// </summary>
    public class ElementAdapterService : ObjectCFAdapterServiceBase, IElementAdapterService, IDisposable
    {
        #region Fields

        #region Services

        private readonly ILazy<IPropertyBinderFactory> m_PropertyBinderFactory;

        #endregion Services

        private bool m_IsDisposed;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementAdapterService"/> class. 
        /// </summary>
        public ElementAdapterService()
        {
            m_PropertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementAdapterService"/> class for the given serviceProvider. 
        /// </summary>
        public ElementAdapterService(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            m_PropertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
        }

        #endregion Constructors
        #region ObjectCFAdapterServiceBase Members

        /// <summary>
        /// Tries to create a <see cref="ElementAdapter"/> for the given <paramref name="adaptedObject"/>.
        /// </summary>
        /// <param name="adaptedObject">The object for which an <see cref="IObjectCFAdapter"/> should be created.</param>
        /// <param name="objectAdapter">The created ObjectAdapter or null if no factory for the <paramref name="adaptedObject"/> could be found.</param>
        /// <returns>A boolean indicating if an ObjectAdapter object was returned.</returns>
        protected override bool TryCreateAdapter(object adaptedObject, out IObjectCFAdapter objectAdapter)
        {

            // NullAdapter is assigned first so every early false return still hands back a
            // non-null adapter rather than an unassigned out value.
            objectAdapter = NullAdapter;

            // Objects that need no adapter are rejected before any factory runs, so the base
            // factories, script attributes and the fallbacks below never see them.
            if (IsAdapterRequired(adaptedObject) == false)
                return false;

            //Create the adapter from the derived classes.
            if ((base.TryCreateAdapter(adaptedObject, out objectAdapter)))
                return true;

            //Create adapter from scriptbinding attributes.
            objectAdapter = GetAdapterFromAttribute(adaptedObject);
            // A script adapter attribute takes precedence over the generic ElementAdapter
            // fallback, but only after the base factories declined.
            if (objectAdapter != null)
                return true;

            //Then create an ElementAdapter for FrameworkElements.
            if (IsAdapterRequired(adaptedObject))
            {
                // Any object reaching this point is given an adapter: a FrameworkElement gets an
                // ElementAdapter, and anything else gets a NullAdapter.
                if (adaptedObject is FrameworkElement)
                    objectAdapter = GetObjectAdapter<ElementAdapter>(adaptedObject);
                else
                    objectAdapter = GetObjectAdapter<NullAdapter>(adaptedObject);
                // The object only returns false if GetObjectAdapter itself yields null.
                if (objectAdapter != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if an ObjectAdapter should be created for the given object.
        /// </summary>
        /// <param name="adaptedObject">The object for which an <see cref="ElementAdapter"/> should be created.</param>
        /// <returns>true if an <see cref="IObjectCFAdapter"/> is needed for <paramref name="adaptedObject"/>, false otherwise.</returns>
        protected override bool IsAdapterRequired(object adaptedObject)
        {

            // Whatever the base class accepts is accepted here, and the exclusions below cannot
            // override it.
            if (base.IsAdapterRequired(adaptedObject))
                return true;

            // avoid hosted Windows Forms controls
            if (adaptedObject is PeldevioWindowsFormsHost.PeldevioWindowsFormsHost)
            {
                // Hosted Windows Forms controls never get an adapter unless the base class already
                // required one.
                return false;
            }

            // avoid custom WPF DataGrid : System.Windows.Controls.DataGrid:System.Windows.Controls.Control
            if (adaptedObject.GetType().BaseType.Name == "DataGrid")
            {
                // The match is on the simple name of the direct base type only, so a type two
                // levels below DataGrid, or an unrelated base class that is also named DataGrid,
                // falls through to the attribute check.
                return false;
            }

            //adaptedobj is of custom cf or wpf type.
            var adapterAttr = ((MappedCFTypeAttribute[])adaptedObject.GetType().GetCustomAttributes(typeof(MappedCFTypeAttribute), false)).FirstOrDefault();
            // An attribute whose MappedCFType is null is treated the same as having no attribute.
            if (adapterAttr != null && adapterAttr.MappedCFType != null)
                return true;
            return false;

        }
        
        /// <summary>
        /// Returns the attribute that is used to create the <see cref="IObjectCFAdapter"/> for a given type.
        /// </summary>
        /// <param name="type">The type to evaluate.</param>
        /// <returns>The attribute or null if none is found.</returns>
        protected override ScriptAdapterAttribute GetScriptAdapterAttribute(Type type)
        {
            // TypeDescriptor is used rather than plain reflection, so attributes added through
            // type descriptor providers are also seen.
            return TypeDescriptor.GetAttributes(type).OfType<ScriptAdapterAttribute>().FirstOrDefault();
        }

        /// <summary>
        /// Check if a dependency property supports dynamics.
        /// </summary>
        /// <param name="frameworkElement">The frameworkElemnt to check.</param>
        /// <param name="dependencyProperty">The dependency property to check.</param>
        /// <returns>True if <paramref name="dependencyProperty"/> exists on <paramref name="frameworkElement"/> and supports dynamics.</returns>
        protected virtual bool SupportsDynamics(FrameworkElement frameworkElement, DependencyProperty dependencyProperty)
        {
            if(dependencyProperty == null)
            {
                return false;
            }

            // The descriptor is resolved against the runtime type of the element, so attached or
            // unregistered properties can yield null here and are reported as not supporting
            // dynamics.
            var propertyDescriptor = DependencyPropertyDescriptor.FromProperty(dependencyProperty, frameworkElement.GetType());

            if(propertyDescriptor == null)
            {
                return false;
            }

            // The check continues by property name, so dependency and CLR properties go through
            // the same rules in the property service.
            return SupportsDynamics(frameworkElement, propertyDescriptor.Name);
        }

        /// <summary>
        /// Check if a property supports dynamics.
        /// </summary>
        /// <param name="frameworkElement">The frameworkElemnt to check.</param>
        /// <param name="propertyName">The property (<see cref="DependencyProperty"/> or CLR property) to check.</param>
        /// <returns>True if <paramref name="propertyName"/> exists on <paramref name="frameworkElement"/> and supports dynamics.</returns>
        protected virtual bool SupportsDynamics(FrameworkElement frameworkElement, string propertyName)
        {
            var objectPropertyService = ServiceContainerCF.GetServiceSafe<IObjectPropertyService>();
            if(objectPropertyService == null)
            {
                // If no property service is registered, every property is reported as supporting
                // dynamics.
                return true;
            }
            return objectPropertyService.SupportsDynamics(frameworkElement, propertyName);
        }

        /// <summary>
        /// Check if a property supports dynamics.
        /// </summary>
        /// <param name="frameworkElements">The frameworkElemnts to check.</param>
        /// <param name="propertyName">The property (<see cref="DependencyProperty"/> or CLR property) to check.</param>
        /// <returns>True if <paramref name="propertyName"/> exists on all <paramref name="frameworkElements"/> and supports dynamics.</returns>
        protected virtual bool SupportsDynamics(IEnumerable<FrameworkElement> frameworkElements, string propertyName)
        {
            // An empty sequence returns false here, while the HasDynamics overloads for sequences
            // return true when the sequence is empty.
            if(frameworkElements.Any() == false)
            {
                return false;
            }
            // Any() followed by GetEnumerator enumerates the sequence twice, so a lazy or
            // single-pass source is evaluated again here.
            using(var enumerator = frameworkElements.GetEnumerator())
            {
                while(enumerator.MoveNext())
                {
                    FrameworkElement frameworkElement = enumerator.Current;
                    if(SupportsDynamics(frameworkElement, propertyName) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion ObjectCFAdapterServiceBase Members

        #region HasDynamics Methods

        /// <summary>
        /// Returns whether the given <see cref="FrameworkElement"/> has dynamics on its position or size.
        /// </summary>
        /// <param name="frameworkElement"><see cref="FrameworkElement"/> to check for.</param>
        /// <returns>true if the <see cref="FrameworkElement"/> has dynamics on its position or size, otherwise false.</returns>
        protected virtual bool HasMoveOrSizeDynamics(FrameworkElement frameworkElement)
        {
            // Only Width, Height, Canvas.Left, Canvas.Top and Canvas.Right are checked; bindings on
            // Canvas.Bottom do not count toward this result.
            return HasDynamics(frameworkElement, FrameworkElement.WidthProperty)
                || HasDynamics(frameworkElement, FrameworkElement.HeightProperty)
                || HasDynamics(frameworkElement, Canvas.LeftProperty)
                || HasDynamics(frameworkElement, Canvas.TopProperty)
                || HasDynamics(frameworkElement, Canvas.RightProperty);

        }

        /// <summary>
        /// Returns whether the given dependency property has dynamics.
        /// </summary>
        /// <param name="frameworkElement"><see cref="FrameworkElement"/> to check for.</param>
        /// <param name="dependencyProperty">Property to check.</param>
        /// <returns>true if the dependency property has dynamics, otherwise false.</returns>
        protected virtual bool HasDynamics(FrameworkElement frameworkElement, DependencyProperty dependencyProperty)
        {
            // Only WPF property binders can report bindings; any other binder type makes the
            // result false.
            var propertyBinder = m_PropertyBinderFactory.Value.GetPropertyBinder(frameworkElement) as IPropertyBinderWpf;
            if(propertyBinder == null)
            {
                return false;
            }
            if(propertyBinder.GetBinding(frameworkElement, dependencyProperty) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whether all of the given dependency properties have dynamics.
        /// </summary>
        /// <param name="frameworkElements">Objects to check.</param>
        /// <param name="dependencyProperty">Property to check.</param>
        /// <returns>true if the dependency property of every given element has dynamics, otherwise false.</returns>
        protected virtual bool HasDynamics(IEnumerable<FrameworkElement> frameworkElements, DependencyProperty dependencyProperty)
        {
            // An empty sequence returns true. Enumeration stops at the first element without a
            // binding.
            using(var enumerator = frameworkElements.GetEnumerator())
            {
                while(enumerator.MoveNext())
                {
                    FrameworkElement frameworkElement = enumerator.Current;
                    if(HasDynamics(frameworkElement, dependencyProperty) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns whether the given property has dynamics.
        /// </summary>
        /// <param name="frameworkElement"><see cref="FrameworkElement"/> to check for.</param>
        /// <param name="propertyName">Property to check.</param>
        /// <returns>true if the property has dynamics, otherwise false.</returns>
        protected virtual bool HasDynamics(FrameworkElement frameworkElement, string propertyName)
        {
            var propertyBinder = m_PropertyBinderFactory.Value.GetPropertyBinder(frameworkElement) as IPropertyBinderWpf;
            if(propertyBinder == null)
            {
                return false;
            }
            if(propertyBinder.GetBinding(frameworkElement, propertyName) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whether all of the given properties have dynamics.
        /// </summary>
        /// <param name="frameworkElements">Objects to check.</param>
        /// <param name="propertyName">Property to check.</param>
        /// <returns>true if the property of every given element has dynamics, otherwise false.</returns>
        protected virtual bool HasDynamics(IEnumerable<FrameworkElement> frameworkElements, string propertyName)
        {
            // An empty sequence returns true. Enumeration stops at the first element without a
            // binding.
            using(var enumerator = frameworkElements.GetEnumerator())
            {
                while(enumerator.MoveNext())
                {
                    FrameworkElement frameworkElement = enumerator.Current;
                    if(HasDynamics(frameworkElement, propertyName) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region Overrides of ObjectCFAdapterServiceBase

        /// <summary>
        /// Removes a given object from the list of adapters.
        /// </summary>
        /// <param name="adaptedObject">The object for which to remove the <see cref="IObjectCFAdapter"/>.</param>
        protected override void RemoveAdapter(object adaptedObject)
        {

            if (adaptedObject == null)
                return;

            base.RemoveAdapter(adaptedObject);
        }

        #endregion

        #region IElementAdapterService Members

        [DebuggerStepThrough]
        bool IElementAdapterService.SupportsDynamics(FrameworkElement frameworkElement, DependencyProperty dependencyProperty)
        {
            return SupportsDynamics(frameworkElement, dependencyProperty);
        }

        [DebuggerStepThrough]
        bool IElementAdapterService.SupportsDynamics(FrameworkElement frameworkElement, string propertyName)
        {
            return SupportsDynamics(frameworkElement, propertyName);
        }

        [DebuggerStepThrough]
        bool IElementAdapterService.SupportsDynamics(IEnumerable<FrameworkElement> frameworkElements, string propertyName)
        {
            return SupportsDynamics(frameworkElements, propertyName);
        }

        [DebuggerStepThrough]
        bool IElementAdapterService.HasMoveOrSizeDynamics(FrameworkElement frameworkElement)
        {
            return HasMoveOrSizeDynamics(frameworkElement);
        }

        [DebuggerStepThrough]
        bool IElementAdapterService.HasDynamics(FrameworkElement frameworkElement, DependencyProperty dependencyProperty)
        {
            return HasDynamics(frameworkElement, dependencyProperty);
        }

        [DebuggerStepThrough]
        bool IElementAdapterService.HasDynamics(FrameworkElement frameworkElement, string propertyName)
        {
            return HasDynamics(frameworkElement, propertyName);
        }

        [DebuggerStepThrough]
        bool IElementAdapterService.HasDynamics(IEnumerable<FrameworkElement> frameworkElements, DependencyProperty dependencyProperty)
        {
            return HasDynamics(frameworkElements, dependencyProperty);
        }

        [DebuggerStepThrough]
        bool IElementAdapterService.HasDynamics(IEnumerable<FrameworkElement> frameworkElements, string propertyName)
        {
            return HasDynamics(frameworkElements, propertyName);
        }

        #endregion

        #region IAdapterService Members

        [DebuggerStepThrough]
        T IAdapterService.CreateAdapter<T>(object adaptedObject)
        {
            return CreateAdapter<T>(adaptedObject);
        }

        [DebuggerStepThrough]
        void IAdapterService.RemoveAdapter(object adaptedObject)
        {
            RemoveAdapter(adaptedObject);
        }

        [DebuggerStepThrough]
        bool IAdapterService.TryCreateAdapter(object adaptedObject, out IObjectCFAdapter objectAdapter)
        {
            return TryCreateAdapter(adaptedObject, out objectAdapter);
        }

        [DebuggerStepThrough]
        bool IAdapterService.IsAdapterRequired(object adaptedObject)
        {
            return IsAdapterRequired(adaptedObject);
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls return early; no resources are released here apart from
            // suppressing finalization.
            if (m_IsDisposed)
                return;

            if (disposing)
                GC.SuppressFinalize(this);

            m_IsDisposed = true;
        }

        #endregion
    }
}
