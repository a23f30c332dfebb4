using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    public class MultiLanguageSystemTextResourceManager : ResourceManager
    {
        public delegate void ApplyTranslationDelegate(string controlName, string propertyName, string translationText);

        private IMultiLanguageServiceCF multiLanguageService;
        private Dictionary<string, string> systemTextsFromService = new Dictionary<string, string>();

        public MultiLanguageSystemTextResourceManager()
        {
            this.Initialize();
        }

        public MultiLanguageSystemTextResourceManager(Type resourceSource)
            : base(resourceSource)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            this.systemTextsFromService = new Dictionary<string, string>();
            if (this.MultiLanguageService != null)
            {
                this.systemTextsFromService = this.MultiLanguageService.GetSystemTexts();
            }
        }

        public IMultiLanguageServiceCF MultiLanguageService
        {
            get
            {
                if (this.multiLanguageService == null)
                {
                    this.multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();
                }

                return this.multiLanguageService;
            }
        }

        public string GetTranslation(string referenceValue)
        {
            string translatedValue;
            if (this.systemTextsFromService.TryGetValue(referenceValue, out translatedValue))
            {
                return translatedValue;
            }

            return referenceValue;
        }

        public override string GetString(string name)
        {
            string translationKey = base.GetString(name);

            if (string.IsNullOrEmpty(translationKey))
            {
                return string.Empty;
            }

            return this.GetTranslation(translationKey);
        }

        /// <remarks>
        /// Resource key must follows with {ControlName}.{PropertyName} format. If the resourceKey is
        /// invalid or its value is not string, this will ignore this resource. Forexample, "$this" and
        /// images are ignored.
        /// </remarks>
        public void RecurseTranslations(ApplyTranslationDelegate translate)
        {
            ResourceSet resourceSet = this.GetResourceSet(MultiLanguageCFExtension.EnglishCulture, true, true);
            if (resourceSet == null)
            {
                return;
            }

            string currentControlName;
            string currentPropertyName;
            string refenceValue = string.Empty;

            foreach (System.Collections.DictionaryEntry comboNameResourceEntry in resourceSet)
            {
                if (IsSupportedResourceKey(comboNameResourceEntry.Key) == false)
                {
                    continue;
                }

                if ((comboNameResourceEntry.Value is string) == false)
                {
                    continue;
                }

                SplitResourceEntryKey(comboNameResourceEntry, out currentControlName, out currentPropertyName);


                // If the comboNameResourceEntry is plain text, then no need to search the translated text
                // because there is no user modification. 
                refenceValue = (string) comboNameResourceEntry.Value;
                if (string.IsNullOrEmpty(refenceValue))
                {
                    continue;
                }

                var translatedText = this.GetTranslation(refenceValue);

                if (string.IsNullOrEmpty(translatedText))
                {
                    continue;
                }

                translate(currentControlName, currentPropertyName, translatedText);
            }
        }

        /// <returns>
        /// True if resourceKey is a string that doesn't start with "$".
        /// "$" means general resource information like "$this.TrayLayout" or "$this.AutoScaleMode"
        /// </returns>
        private static bool IsSupportedResourceKey(object resourceKey)
        {
            return (resourceKey is string) && (!((string)resourceKey).StartsWith("$"));
        }

        private static void SplitResourceEntryKey(System.Collections.DictionaryEntry entry, out string controlName, out string propertyName)
        {
            string[] splitUptheKeys = ((string)entry.Key).Split('.');
            // If the splitUptheKeys.Length is not 2, we cannot continue to assign "controlName" and "propertyName".
            // Because our name rule is not allowed to include '.'.
            if (splitUptheKeys.Length != 2)
            {
                propertyName = string.Empty;
                controlName = string.Empty;
                return;
            }

            controlName = splitUptheKeys[0];
            propertyName = splitUptheKeys[1];
        }
    }
}
