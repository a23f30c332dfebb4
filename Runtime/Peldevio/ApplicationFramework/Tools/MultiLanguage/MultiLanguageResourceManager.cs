/*
 * Looks up localized strings for a type through the multi-language service and writes them into
 * list-typed properties of objects. The constructor fetches the type's key-to-text table once;
 * string lookups fall back to a caller default, while numeric IDs go to the service on every call.
 * ApplyTexts builds a new list of the property's own type, fills it in key order and assigns it
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageResourceManager
    {
        #region Variables
        private IMultiLanguageServiceCF _multiLanguageService;
        private readonly Dictionary<string, string> _texts;
        #endregion

        #region Properties

        public IMultiLanguageServiceCF MultiLanguageService
        {
            get
            {
                if (_multiLanguageService == null)
                {
                    // The service is resolved lazily; while it is unavailable this stays null and
                    // is looked up again on the next access.
                    _multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();
                }

                return _multiLanguageService;
            }
        }

        #endregion

        #region Construction

        public MultiLanguageResourceManager(Type type)
        {
            _texts = new Dictionary<string, string>();
            // Without a service, _texts stays empty, so every string-key lookup returns its
            // default.
            if (MultiLanguageService != null)
            {
                _texts = MultiLanguageService.GetTexts(type);
            }
        }
        #endregion

        #region Methods
        public string GetText(string key, string defaultValue)
        {
            string resultText;
            // Empty text counts as missing: an entry mapping "Ok" to "" makes GetText("Ok", "OK")
            // return "OK".
            if (!_texts.TryGetValue(key, out resultText) || string.IsNullOrEmpty(resultText))
            {
                return defaultValue;
            }
            return resultText;
        }

        public string GetText(uint textId, string defaultValue)
        {
            return MultiLanguageService.GetTextFromTextID(textId, true, defaultValue);
        }

        public BindingList<string> GetTexts(params string[] keys)
        {
            BindingList<string> collection = new BindingList<string>();

            // The keys are read as alternating key/default pairs: ("a", "A", "b", "B") yields two
            // entries.
            for (int i = 0; i < keys.Length; i = i + 2)
            {
                collection.Add(GetText(keys[i], keys[i + 1]));
            }

            return collection;
        }
        public void ApplyTexts(object owner, string propertyName, params TranslationValuePair[] keys)
        {
            PropertyInfo pi;
            IList collection;

            if (!SetupStringList(owner, propertyName, out pi, out collection)) return;

            foreach (var item in keys)
            {
                // A null key still adds a null entry, so list positions keep matching the order of
                // the keys.
                if (item.Key == null)
                {
                    collection.Add(null);
                }
                else
                {
                    // Only a boxed uint takes the ID path; an int key of 5 is looked up as the
                    // string "5".
                    if (item.Key is uint)
                    {
                        collection.Add(GetText((uint)item.Key, item.DefaultText));
                    }
                    else
                    {
                        collection.Add(GetText(item.Key.ToString(), item.DefaultText));
                    }
                }
            }

            pi.SetValue(owner, collection, null);
        }

        public void ApplyTexts(object owner, string propertyName, params string[] keys)
        {
            PropertyInfo pi;
            IList collection;

            if (!SetupStringList(owner, propertyName, out pi, out collection)) return;

            for (int i = 0; i < keys.Length; i = i + 2)
            {
                collection.Add(GetText(keys[i], keys[i + 1]));
            }

            pi.SetValue(owner, collection, null);
        }

        private static bool SetupStringList(object owner, string propertyName, out PropertyInfo pi, out IList collection)
        {
            if (owner == null) throw new ArgumentNullException("owner");

            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");

            // This is assigned before the early returns because out parameters must be set;
            // callers stop when false is returned.
            collection = new object[] { };

            var t = owner.GetType();
            pi = t.GetProperty(propertyName);

            if (pi == null) return false;

            // If the property's type is not an IList, false is returned and ApplyTexts leaves the
            // property unchanged.
            var col = Activator.CreateInstance(pi.PropertyType) as IList;

            if (col == null) return false;

            collection = col;
            return true;
        }

        #endregion
    }
}
