/*
 * Holds the shared state of a translation provider: display name, captions, service URL, user key,
 * optional secret, image path and registry entry names. It routes the ITranslationProvider members
 * to protected members, so subclasses set these values and implement language listing and
 * translation. Writing the user key or secret through either the protected or the interface setter
 * marks the credentials dirty; this class never clears that flag. SaveKeyToRegistry persists the
 * key, and persists the secret only when the provider uses one and has a secret entry name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    /// <summary>
    /// Base class for <see cref="ITranslationProvider"/>, defines <see cref="Name"/>, <see cref="ToString"/>
    /// and abstract <see cref="GetLanguages"/> and <see cref="Translate(string, string, string)"/>.
    /// </summary>
    public abstract class TranslationProvider : ITranslationProvider
    {
        private string name;
        private string userKeyCaption;
        private string secretCaption;
        private bool secretIsUsed;
        private string url;
        private string userKey;
        private string secret;
        private string imageSource;
        /// <summary>
        /// Set to true by the UserKey and Secret setters and never reset in this class.
        /// </summary>
        private bool userKeyOrSecretIsDirty;
        /// <summary>
        /// Entry name under which SaveKeyToRegistry stores UserKey; this class never assigns it.
        /// </summary>
        protected string RegestryKeyName;
        /// <summary>
        /// Entry name for Secret; when it is null or empty, the secret is not saved.
        /// </summary>
        protected string RegestrySecretName;

        /// <inheritdoc />
        public string Name
        {
            get
            {
                return name;
            }

            protected set
            {
                name = value;
            }
        }

        /// <inheritdoc />
        public string UserKeyCaption
        {
            get
            {
                return userKeyCaption;
            }

            protected set
            {
                userKeyCaption = value;
            }
        }

        /// <inheritdoc />
        public string SecretCaption
        {
            get
            {
                return secretCaption;
            }

            protected set
            {
                secretCaption = value;
            }
        }

        /// <inheritdoc />
        public bool SecretIsUsed
        {
            get
            {
                return secretIsUsed;
            }

            protected set
            {
                secretIsUsed = value;
            }
        }

        /// <inheritdoc />
        public string Url
        {
            get
            {
                return url;
            }

            protected set
            {
                url = value;
            }
        }

        /// <summary>
        /// ImageSource of this provider.
        /// </summary>
        protected string ImageSource
        {
            get
            {
                return imageSource;
            }

            set
            {
                imageSource = value;
            }
        }

        /// <summary>
        /// Indicates a change in <see cref="UserKey"/> and <see cref="Secret"/>.
        /// </summary>
        protected bool UserKeyOrSecretIsDirty
        {
            get
            {
                return userKeyOrSecretIsDirty;
            }

            set
            {
                userKeyOrSecretIsDirty = value;
            }
        }

        /// <summary>
        /// Returns <see cref="Name"/>.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString()
        {
            // Null until a subclass sets Name.
            return Name;
        }

        /// <inheritdoc />
        string ITranslationProvider.Name
        {
            // Explicit interface members forward to the protected members, so interface callers
            // reach subclass implementations while the setters stay non-public.
            [DebuggerStepThrough]
            get { return Name; }
        }

        /// <inheritdoc />
        [DebuggerStepThrough]
        string[] ITranslationProvider.GetLanguages()
        {
            // Forwards to the subclass implementation; DebuggerStepThrough lets the debugger skip
            // this hop.
            return GetLanguages();
        }

        /// <inheritdoc />
        [DebuggerStepThrough]
        string ITranslationProvider.Translate(string text, string from, string to)
        {
            return Translate(text, from, to);
        }

        /// <inheritdoc />
        [DebuggerStepThrough]
        List<string> ITranslationProvider.Translate(List<string> texts, string from, string to)
        {
            return Translate(texts, from, to);
        }

        /// <summary>
        /// UserKey for the translation provider.
        /// </summary>
        protected string UserKey
        {
            get
            {
                return userKey;
            }

            set
            {
                // The flag is raised before the value is stored, even when the new value equals
                // the old one.
                UserKeyOrSecretIsDirty = true;
                userKey = value;
            }
        }

        /// <inheritdoc />
        string ITranslationProvider.UserKey
        {
            get
            {
                return UserKey;
            }

            set
            {
                // Goes through the protected setter, so writes made through the interface also
                // mark the credentials dirty.
                UserKey = value;
            }
        }

        /// <summary>
        /// Secret for the translation provider.
        /// </summary>
        protected string Secret
        {
            get
            {
                return secret;
            }

            set
            {
                // Same rule as UserKey: any assignment marks the credentials dirty.
                UserKeyOrSecretIsDirty = true;
                secret = value;
            }
        }

        /// <inheritdoc />
        string ITranslationProvider.Secret
        {
            get
            {
                return Secret;
            }

            set
            {
                // Routed through the protected setter for the same dirty-flag reason as UserKey.
                Secret = value;
            }
        }

        /// <inheritdoc />
        public ImageSource GetTranslationProviderImage()
        {
            BitmapImage bi = new BitmapImage();

            // BitmapImage.UriSource must be in a BeginInit/EndInit block.
            bi.BeginInit();
            // ImageSource is treated as a relative URI; a null ImageSource makes the Uri
            // constructor throw.
            bi.UriSource = new Uri(ImageSource, UriKind.Relative);
            bi.EndInit();

            return bi;
        }

        /// <inheritdoc />
        public void SaveKeyToRegistry()
        {
            // The key is written unconditionally, whether or not it changed or is empty.
            UserKeyStorage.SetKey(RegestryKeyName, UserKey);
            // Providers without a secret store only the key.
            if (SecretIsUsed)
            {
                // IsNullOrEmpty is an extension method, so it can be called on a null entry name
                // without throwing here.
                if (!RegestrySecretName.IsNullOrEmpty())
                {
                    UserKeyStorage.SetKey(RegestrySecretName, Secret);
                }
            }
        }

        /// <inheritdoc />
        protected abstract string[] GetLanguages();

        /// <inheritdoc />
        protected abstract string Translate(string text, string from, string to);

        /// <inheritdoc />
        protected abstract List<string> Translate(List<string> texts, string from, string to);
    }
}
