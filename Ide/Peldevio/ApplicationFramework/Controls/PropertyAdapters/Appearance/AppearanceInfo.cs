/*
 * Holds a snapshot of one dependency property on one object, together with where its base value
 * came from, for subclasses that edit the value and later write it back. Each constructor chains
 * to the parameterless one, which asks the service container for a lazy handle to the property
 * binder factory; the handle is read only in HasDynamicsBinding. Subclasses implement Apply,
 * Clear, Clone and SetAllPropertiesChanged. The interface members here only forward to the
 * protected virtual members, so overriding those changes what callers of IAppearanceInfo see.
 */
namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    #region usings
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Data;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    #endregion

    /// <summary>
    /// Base class for implementors of IAppearanceInfo interface
    /// </summary>
    public abstract class AppearanceInfo : IAppearanceInfo
    {
        #region instance fields
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;
        /// <summary>
        /// Fixed at construction; it is not refreshed if the property's source changes later.
        /// </summary>
        private readonly BaseValueSource baseValueSource;
        private readonly DependencyObject dependencyObject;
        private readonly DependencyProperty dependencyProperty;
        #endregion

        /// <summary>
        /// Initializes a new instance of the AppearanceInfo class.
        /// </summary>
        protected AppearanceInfo()
        {
            // Only this line runs for the parameterless constructor. The object and property stay
            // null unless a subclass overrides the virtual DependencyObject and DependencyProperty
            // getters.
            this.propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
        }
        
        /// <summary>
        /// Initializes a new instance of the AppearanceInfo class.
        /// </summary>
        protected AppearanceInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
            : this(dependencyObject, dependencyProperty, dependencyProperty != null ? DependencyPropertyHelper.GetValueSource(dependencyObject, dependencyProperty).BaseValueSource : BaseValueSource.Unknown)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AppearanceInfo class.
        /// </summary>
        protected AppearanceInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty, BaseValueSource baseValueSource): this()
        {
            // The base value source is taken as given, not recomputed from the object, so a clone
            // can carry over its original's source.
            this.dependencyObject = dependencyObject;
            this.dependencyProperty = dependencyProperty;
            this.baseValueSource = baseValueSource;
        }

        #region public methods
        /// <summary>
        /// With the two-argument constructor this is read from DependencyPropertyHelper at
        /// construction, or is Unknown when no property was given.
        /// </summary>
        public BaseValueSource BaseValueSource
        {
            get { return this.baseValueSource; }
        }

        /// <summary>
        /// True when the value comes from property inheritance, a style, the theme style or the property
        /// default, meaning nothing was set locally.
        /// </summary>
        public virtual bool BaseValueWasInherited
        {
            get { return BaseValueSource == BaseValueSource.Inherited || BaseValueSource == BaseValueSource.Style || BaseValueSource == BaseValueSource.DefaultStyle || BaseValueSource == BaseValueSource.Default; }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Checks if the 'type' property is bound
        /// </summary>
        protected bool IsDataBound
        {
            // True when a binding is set on the property. BrushInfo checks it so that SetValue or
            // ClearValue does not replace or remove that binding.
            get { return BindingOperations.IsDataBound(this.DependencyObject, this.DependencyProperty); }
        }

        /// <summary>
        /// Checks whether anything was changed
        /// </summary>
        protected virtual bool IsChanged
        {
            // The base records no edits; subclasses combine this with their own per-value flags.
            get { return false; }
        }

        protected virtual bool SupportsDynamics
        {
            get
            {
                // Without an object property service, every property counts as bindable. Otherwise
                // the service decides by property name, which needs a non-null DependencyProperty.
                IObjectPropertyService objectPropertyService = ServiceContainerCF.GetServiceSafe<IObjectPropertyService>();
                if (objectPropertyService == null)
                    return true;

                return objectPropertyService.IsBindable(this.DependencyObject, this.DependencyProperty.Name);
            }
        }

        protected virtual DependencyObject DependencyObject
        {
            get
            {
                return this.dependencyObject;
            }
        }

        protected virtual DependencyProperty DependencyProperty
        {
            get
            {
                return this.dependencyProperty;
            }
        }

        /// <summary>
        /// Creates an IAppearanceInfo which will apply to the DependencyObject and DependencyProperty specified.
        /// </summary>
        /// <param name="setAllPropertiesChanged">True if all properties are changed</param>
        /// <returns>Clone of this IAppearanceInfo</returns>
        protected virtual IAppearanceInfo Clone(bool setAllPropertiesChanged)
        {
            // Clones onto the same object and property. Passing true marks every value changed, so
            // a later Apply writes all of them, not just the edited ones.
            IAppearanceInfo appearanceInfo = this.Clone(this.DependencyObject, this.DependencyProperty);

            if (setAllPropertiesChanged)
                appearanceInfo.SetAllPropertiesChanged();

            return appearanceInfo;
        }
        
        /// <summary>
        /// Checks if the 'propertyName' from 'target' has a dynamics binding
        /// </summary>
        protected bool HasDynamicsBinding(string propertyName, object target)
        {
            // Reading Value resolves the factory on first use; a binder that is not an
            // IPropertyBinderWpf means no dynamics binding is reported.
            IPropertyBinderWpf propertyBinderWpf = this.propertyBinderFactory.Value.GetPropertyBinder(target) as IPropertyBinderWpf;
            if (propertyBinderWpf == null)
                return false;

            // A binding exists only if the binder returns one for this exact property name on the
            // target.
            return propertyBinderWpf.GetBinding(target, propertyName) != null;
        }
        #endregion

        #region IAppearanceInfo
        /// <summary>
        /// The explicit members below let the debugger step over the forwarding calls.
        /// </summary>
        DependencyObject IAppearanceInfo.DependencyObject
        {
            [DebuggerStepThrough]
            get { return this.DependencyObject; }
        }

        DependencyProperty IAppearanceInfo.DependencyProperty
        {
            [DebuggerStepThrough]
            get { return this.DependencyProperty; }
        }

        bool IAppearanceInfo.IsChanged
        {
            [DebuggerStepThrough]
            get { return this.IsChanged; }
        }

        bool IAppearanceInfo.SupportsDynamics
        {
            [DebuggerStepThrough]
            get { return this.SupportsDynamics; }
        }

        BaseValueSource IAppearanceInfo.BaseValueSource
        {
            [DebuggerStepThrough]
            get { return this.BaseValueSource; }
        }

        [DebuggerStepThrough]
        void IAppearanceInfo.Apply()
        {
            this.Apply();
        }

        [DebuggerStepThrough]
        void IAppearanceInfo.Clear()
        {
            this.Clear();
        }

        [DebuggerStepThrough]
        IAppearanceInfo IAppearanceInfo.Clone(bool setAllPropertiesChanged)
        {
            return this.Clone(setAllPropertiesChanged);
        }

        [DebuggerStepThrough]
        IAppearanceInfo IAppearanceInfo.Clone(DependencyObject newOwner, DependencyProperty dependencyProperty)
        {
            return this.Clone(newOwner, dependencyProperty);
        }

        [DebuggerStepThrough]
        void IAppearanceInfo.SetAllPropertiesChanged()
        {
            this.SetAllPropertiesChanged();
        }
        #endregion

        #region abstract methods
        /// <summary>
        /// In the subclasses here, Apply and Clear act only when a change flag is set.
        /// </summary>
        protected abstract void Apply();
        protected abstract void Clear();
        protected abstract IAppearanceInfo Clone(DependencyObject newOwner, DependencyProperty dependencyProperty);
        protected abstract void SetAllPropertiesChanged();
        #endregion
    }
}
