using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// Represents a resourceItem.
    /// </summary>
    public class ResourceItem : NotifyPropertyChangedCF, IResourceItem, IProtectableItem, IPublic, IProjectGuid
    {
        #region Constants
        /// <summary>
        /// Name of the property that refers to the current value.
        /// </summary>
        protected const string CurrentValuePropertyName = "CurrentValue";
        /// <summary>
        /// Name of the property that refers to the reference value.
        /// </summary>
        protected const string ReferenceValuePropertyName = "ReferenceValue";

        #endregion
        #region Fields

        /// <summary>
        /// The regular expression filter used in conjunction with the Matches method to return containments of templates in a string.
        /// </summary>
        private static readonly Regex templateFilters = new Regex( @"<T:.*?>", RegexOptions.Compiled);

        /// <summary>
        /// The reference value.
        /// </summary>
        private object referenceValue;

        /// <summary>
        /// The key.
        /// </summary>
        private string key;

        /// <summary>
        /// The service from the multi language system.
        /// </summary>
        private IMultiLanguageServiceCF multiLanguageService;

        /// <summary>
        /// The dictionary containing the key - value pairs for the current resource item.
        /// </summary>
        private IDictionary<string, object> languageValues;

        /// <summary>
        /// The guid from the project.
        /// </summary>
        private Guid projectGuid;

        /// <summary>
        /// Holds a value indicating if the value is a public value or not.
        /// </summary>
        private bool isPublic;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceItem"/> class.
        /// </summary>
        public ResourceItem()
        {
            this.LanguageValues = new Dictionary<string, object>();
            this.IsPublic = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceItem"/> class.<br/>
        /// This constructor is used to ensure AddKey functionality.
        /// </summary>
        /// <param name="key">The key that identifies this resource item.</param>
        public ResourceItem(string key)
            : this()
        {
            this.Key = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceItem"/> class.
        /// </summary>
        /// <param name="key">The key that identifies this resource item.</param>
        /// <param name="referenceValue">The reference value.</param>
        public ResourceItem(string key, object referenceValue)
            : this(key)
        {
            this.referenceValue = referenceValue;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the multi language service.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected IMultiLanguageServiceCF MultiLanguageService
        {
            get { return this.multiLanguageService ?? (this.multiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceCF>()); }
        }

        /// <summary>
        /// Gets or sets the reference value.
        /// </summary>
        [PeldevioBrowsable(false)]
        [SupportMultiEdit(false)]
        public object ReferenceValue
        {
            get
            {
                return this.referenceValue;
            }
                                    
            set
            {
                if (this.referenceValue != null)
                {
                    if (this.referenceValue.Equals(value))
                        return;
                }
                else if (value == null)
                    return;
                this.SetAndFirePropertyChanged("ReferenceValue", ref this.referenceValue, value);
                if (string.IsNullOrEmpty(this.MultiLanguageService.CurrentLanguage))
                    this.FirePropertyChanged(this.MultiLanguageService.CurrentLanguage);
            }
        }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual object CurrentValue
        {
            get
            {
                if (string.IsNullOrEmpty(this.MultiLanguageService.CurrentLanguage))
                    return this.ReferenceValue;
                return !this.LanguageValues.ContainsKey(this.MultiLanguageService.CurrentLanguage)
                    ? null
                    : this.LanguageValues[this.MultiLanguageService.CurrentLanguage];
            }

            set
            {
                if (this.ValidateTemplates(value))
                {
                    if (string.IsNullOrEmpty(this.MultiLanguageService.CurrentLanguage))
                    {
                        if (this.referenceValue != null && this.referenceValue.Equals(value))
                            return;
                        this.SetAndFirePropertyChanged("CurrentValue", ref this.referenceValue, value);
                    }
                    else
                    {
                        if (this.LanguageValues.ContainsKey(this.MultiLanguageService.CurrentLanguage))
                        {
                            object languageValue = this.LanguageValues[this.MultiLanguageService.CurrentLanguage];
                            if (languageValue != null && languageValue.Equals(value))
                                return;
                        }
                        this.LanguageValues[this.MultiLanguageService.CurrentLanguage] = value;
                        this.FirePropertyChanged(this.MultiLanguageService.CurrentLanguage);
                    }
                }
                this.FirePropertyChanged("CurrentValue");
            }
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        protected virtual string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Gets the language values.
        /// </summary>
        protected virtual IDictionary<string, object> LanguageValues
        {
            get { return this.languageValues; }
            set { this.languageValues = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Validates the templates.
        /// </summary>
        /// <param name="value">The value.</param>
        private bool ValidateTemplates(object value)
        {
            if (this.referenceValue == null && value == null)
                return true;
            bool isValid = true;
            if (value == null)
            {
                if (ResourceItem.templateFilters.Matches(this.referenceValue.ToString()).Count > 0)
                {
                    this.SetValue(this.MultiLanguageService.CurrentLanguage, this.GenerateMultiLanguageText(this.referenceValue.ToString()));
                    isValid = false;
                }
                return isValid;
            }
            else if (ResourceItem.templateFilters.Matches(value.ToString()).Count == 0)
                return true;
            if (!string.IsNullOrEmpty(this.MultiLanguageService.CurrentLanguage) && ResourceItem.templateFilters.Matches(Convert.ToString(this.referenceValue)).Count == 0)
                this.SetAndFirePropertyChanged("ReferenceValue", ref this.referenceValue, this.GenerateMultiLanguageText(value.ToString()));
            foreach (ILanguageInfo languageInfo in (IEnumerable<ILanguageInfo>)this.MultiLanguageService.Languages)
            {
                if (!languageInfo.Name.Equals(this.MultiLanguageService.CurrentLanguage))
                {
                    if (this.LanguageValues.ContainsKey(languageInfo.Name))
                    {
                        if (ResourceItem.templateFilters.Matches(this.LanguageValues[languageInfo.Name].ToString()).Count != 0)
                            continue;
                    }
                    this.SetValue(languageInfo.Name, this.GenerateMultiLanguageText(value.ToString()));
                }
            }
            return true;
        }

        /// <summary>
        /// Generates the multi language text.
        /// </summary>
        /// <param name="text">The text.</param>
        private string GenerateMultiLanguageText(string text)
        {
            MatchCollection matchCollection = ResourceItem.templateFilters.Matches(text);
            string str = string.Empty;
            foreach (object obj in matchCollection)
            {
                str = str + "\n" + (obj != null ? obj.ToString() : (string)null);
            }
            return "<<0;ML:<L>" + str;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="languageName">Name of the language.</param>
        /// <param name="value">The value.</param>
        protected virtual void SetValue(string languageName, object value)
        {
            if (!this.LanguageValues.ContainsKey(languageName) || !object.Equals(this.LanguageValues[languageName], value))
            {
                this.LanguageValues[languageName] = value;
                this.FirePropertyChanged(languageName);
            }
            if (!(this.MultiLanguageService.CurrentLanguage == languageName))
                return;
            this.FirePropertyChanged("CurrentValue");
        }

        /// <summary>
        /// Updates the resource item.
        /// </summary>
        protected virtual void Update()
        {
            this.ValidateTemplates(this.CurrentValue);
            this.FirePropertyChanged("Update");
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        string IResourceItem.Key
        {
            get { return this.Key; }
            set { this.Key = value; }
        }

        /// <summary>
        /// Gets or sets the reference value.
        /// </summary>
        object IResourceItem.ReferenceValue
        {
            get { return this.ReferenceValue; }
            set { this.ReferenceValue = value; }
        }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        object IResourceItem.CurrentValue
        {
            get { return this.CurrentValue; }
            set { this.CurrentValue = value; }
        }

        /// <summary>
        /// Gets the language values.
        /// </summary>
        IDictionary<string, object> IResourceItem.LanguageValues
        {
            get { return this.LanguageValues; }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="languageName">Name of the language.</param>
        /// <param name="value">The value.</param>
        void IResourceItem.SetValue(string languageName, object value)
        {
            this.SetValue(languageName, value);
        }

        /// <summary>
        /// Updates the resource item.
        /// </summary>
        void IResourceItem.Update()
        {
            Update();
        }

        #endregion

        /// <summary>
        /// Gets or sets the project guid.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public Guid ProjectGuid
        {
            get { return this.projectGuid; }
            set { this.projectGuid = value; }
        }

        /// <summary>
        /// Gets or sets the value of isPublic.
        /// </summary>
        public bool IsPublic
        {
            get { return this.isPublic; }
            set { this.isPublic = value; }
        }
    }
}
