using System;
using System.ComponentModel;
using System.Reflection;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;

namespace Peldevio.ApplicationFramework.Common.Features
{
    /// <summary>
    /// This is the base class for all features.Features are mostly used as 
    /// flags for enabling or disabling various aspects of the runtime or 
    /// framework.It can be used with Security on creator or without.
    /// Features are defined as classes.The class name acts as featurename.
    /// The feature description is defined in the class description attribute.
    /// Features are discoverable at runtime and at design time.To discover 
    /// features at runtime, the feature assemblies need to be discovered by 
    /// Reflection and instances of these features need to be obtained through 
    /// reflection.
    /// </summary>
    public abstract class Feature : IFeature, INotifyPropertyChanged
    {
        private bool isEnabled;
        private readonly bool isRuntimeFeature;
        private readonly bool isBrandedFeature;
        private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelper;

        protected Feature(bool isRuntimeFeature, bool isEnabled)
        {
            this.isRuntimeFeature = isRuntimeFeature;
            this.isEnabled = isEnabled;

            var brandedFeatureAttributes = (BrandedFeatureAttribute[])GetType().GetCustomAttributes(typeof(BrandedFeatureAttribute), true);

            notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);

            isBrandedFeature = brandedFeatureAttributes.Length > 0;
        }

        /// <summary> Name of the feature. Actually, it is the class name of the feature. </summary>
        private string Name
        {
            get { return GetType().Name; }
        }

        private bool IsBrandedFeature
        {
            get { return isBrandedFeature; }
        }

        /// <summary>
        /// Some features may be enabled or disabled.This property indicates
        /// whether a given instance of a feature is enabled.
        /// </summary>
        protected virtual bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                OnIsEnabledChanged("IsEnabled");
            }
        }

        private void OnIsEnabledChanged(string propertyName)
        {
            notifyPropertyChangedHelper.FirePropertyChanged(propertyName);
        }

        /// <summary>
        /// Need to distinguish between runtime and designtime feature instances. 
        /// For runtime features, we do not need an instance of a class.
        /// For Designtime features, we need an instance of a class directly.
        /// This property indicates whether all the instance objects are of type 
        ///  feature class or the actual runtime class object if this feature 
        ///  represents a runtime concept.
        /// Features can represent properties or aspects of a runtime entity or 
        /// they can be objects by themselves.If they are objects, there need to
        /// be instances present to show and manage features.If they are only 
        /// properties of runtime entities, features can be represented by the 
        /// class itself
        /// </summary>
        protected virtual bool IsRuntimeFeature
        {
            get { return isRuntimeFeature; }
        }

        protected virtual System.Type RuntimeFeatureType
        {
            get { return GetType(); }
        }

        protected event PropertyChangedEventHandler PropertyChanged
        {
            add { notifyPropertyChangedHelper.PropertyChanged += value; }
            remove { notifyPropertyChangedHelper.PropertyChanged -= value; }
        }

        #region IFeature Members...

        string IFeature.Name
        {
            get { return Name; }
        }

        bool IFeature.IsEnabled
        {
            get { return IsEnabled; }
        }

        bool IFeature.IsRuntimeFeature
        {
            get { return IsRuntimeFeature; }
        }

        bool IFeature.IsBrandedFeature
        {
            get { return IsBrandedFeature; }
        }

        Type IFeature.RuntimeFeatureType
        {
            get { return RuntimeFeatureType; }
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        #endregion
    }
}
