using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;

using IFeature = Core.Api.Feature.IFeature;

namespace Peldevio.ApplicationFramework.Features
{
    /// <summary>
    /// Provides functionality which will most likely be used for any feature comparing to <see cref="SecuredFeature"/>.
    /// </summary>
    public abstract class Feature : IFeature, INotifyPropertyChanged
    {
        private bool m_Enabled;
        private readonly bool m_IsRuntimeFeature;
        private readonly bool m_EvaluteIsBrandedFeature;
        private readonly NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="Feature"/> class.
        /// </summary>
        /// <param name="isRuntimeFeature">Specifies whether this feature is a runtime feature.</param>
        /// <param name="isEnabled"> The default value for the <see cref="IsEnabled"/> property.</param>
        protected Feature(bool isRuntimeFeature, bool isEnabled)
        {
            this.m_IsRuntimeFeature = isRuntimeFeature;
            this.m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            this.m_Enabled = isEnabled;

            var brandedFeatureAttributes = (BrandedFeatureAttribute[])GetType().GetCustomAttributes(typeof(BrandedFeatureAttribute), true);
            this.m_EvaluteIsBrandedFeature = brandedFeatureAttributes.Length > 0;
        }

        /// <summary>
        /// Gets the <see cref="Feature"/> name, which equals the type name. 
        /// </summary>
        private string Name
        {
            get { return GetType().Name;  }
        }

        /// <summary>
        /// Gets a value indicating whether [evalutes branded feature].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [evalutes branded feature]; otherwise, <c>false</c>.
        /// </value>
        private bool IsBrandedFeature
        {
            get { return this.m_EvaluteIsBrandedFeature; }
        }

        /// <summary>
        /// Property indicating if this feature is enabled. 
        /// </summary>
        protected virtual bool IsEnabled
        {
            get { return this.m_Enabled; }

            set
            {
                if (this.m_Enabled == value)
                    return;

                this.m_Enabled = value;
                this.OnPropertyChange("IsEnabled");
            }
        }

        /// <summary>
        /// Helper method to update the PropertyChanged event
        /// </summary>
        /// <param name="propertyName">The name of the property which has been changed</param>
        private void OnPropertyChange(string propertyName)
        {
            this.m_NotifyPropertyChangedHelper.FirePropertyChanged(propertyName);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is runtime feature.
        /// </summary>
        /// <value>
        /// true if this instance is runtime feature; otherwise, false.
        /// </value>
        protected virtual bool IsRuntimeFeature
        {
            get { return this.m_IsRuntimeFeature; }
        }

        /// <summary>
        /// Gets the type of the runtime feature.
        /// </summary>
        /// <value>The type of the runtime feature.</value>
        protected virtual Type RuntimeFeatureType
        {
            get { return GetType(); }
        }

        /// <summary>
        /// Event that is fired when a public property in this class is updated.
        /// <P>
        /// The reason why the property is not named PropertyChanged is according to the CA1003 specification.
        /// Use events where appropriate - overide the default event instead of mimicking the styles the Framework < see href="http://msdn.microsoft.com/library/ms229012.aspx"/> </P>
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged
        {
            add { this.m_NotifyPropertyChangedHelper.PropertyChanged += value; }
            remove { this.m_NotifyPropertyChangedHelper.PropertyChanged -= value; }
        }

        #region IFeature & INotifyPropertyChanged Implementation

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        string IFeature.Name
        {
            get { return this.Name; }
        }

        bool IFeature.IsEnabled
        {
            get { return this.IsEnabled; }
        }

        bool IFeature.IsRuntimeFeature
        {
            get { return this.IsRuntimeFeature; }
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        bool IFeature.IsBrandedFeature
        {
            get { return this.IsBrandedFeature; }
        }

        Type IFeature.RuntimeFeatureType
        {
            get { return this.RuntimeFeatureType; }
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { this.PropertyChanged += value; }
            remove { this.PropertyChanged -= value; }
        }

        #endregion IFeature & INotifyPropertyChanged Implementation
    }
}
