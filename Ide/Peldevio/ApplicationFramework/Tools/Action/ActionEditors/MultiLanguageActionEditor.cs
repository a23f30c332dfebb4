using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    using Interfaces;

    /// <summary>
    /// Editor for multilanguage methods.
    /// </summary>
    public class MultiLanguageActionEditor : ActionEditor
    {
        #region Constants

        /// <summary>
        /// This constant is declared but the code accesses the parameter by position 0, not by this
        /// name.
        /// </summary>
        private const string ParameterName = @"Name";

        #endregion

        #region Private Fields

        private readonly ImageTextComboBox _cmbLanguages;
        private IMultiLanguageServiceIde _multiLanguageService;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLanguageActionEditor"/> class.
        /// </summary>
        public MultiLanguageActionEditor()
        {
            _cmbLanguages = new ImageTextComboBox();
            _cmbLanguages.SelectionChanged += _cmbLanguages_SelectionChanged;
            _cmbLanguages.ItemStyle = ItemStyles.TextOnly;
            _cmbLanguages.UnselectedText = TextsIde.SelectLanguage;

            // The languages are listed once in the constructor and then kept current through the
            // ListChanged subscription below.
            ListLanguages();
            // This subscription must be removed in Dispose; otherwise the service keeps the editor
            // alive and keeps rebuilding its list.
            AddHandlerLanguagesChanged();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <value>The control.</value>
        public override object Control => _cmbLanguages;

        /// <summary>
        /// Gets the multi language service.
        /// </summary>
        public IMultiLanguageServiceIde MultiLanguageService
        {
            get
            {
                // The service is resolved lazily and cached; if it is unavailable this returns
                // null and the constructor calls above fail.
                if (_multiLanguageService == null)
                {
                    _multiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceIde>();
                }

                return _multiLanguageService;
            }
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        protected override IAction Action
        {
            get => base.Action;

            set
            {
                base.Action = value;


                // Actions without parameters have nowhere to store the language, so no selection
                // is made.
                if (this.Action.ActionMethodInfo.ActionParameterInfo.Count <= 0)
                {
                    return;
                }

                // The first parameter holds the language name; non-string values become null and
                // lead to no selection.
                SelectSelected(this.Action.ActionMethodInfo.ActionParameterInfo[0].Value as string);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Allows cleanup code to be executed while disposing.
        /// </summary>
        protected override void Dispose()
        {
            RemoveHandlerLanguagesChanged();

            base.Dispose();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Lists the languages.
        /// </summary>
        private void ListLanguages()
        {
            var languages = this.MultiLanguageService.GetLanguagesSortedByIndex(true);

            var languageStrings = new List<ImageTextItemInfo>(languages.Count());
            foreach (var language in languages)
            {
                languageStrings.Add(new ImageTextItemInfo(language.ToString()));
            }

            // Replacing ItemsSource drops the current selection, so after a language list change
            // the selected language is not restored here.
            _cmbLanguages.ItemsSource = languageStrings;
        }

        /// <summary>
        /// Handles the list changed event of the languages.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
        private void LanguageListChanged(object sender, ListChangedEventArgs e)
        {
            ListLanguages();
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cmbLanguages control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void _cmbLanguages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var language = _cmbLanguages.SelectedValue as ImageTextItemInfo;
            if (language == null)
            {
                return;
            }

            // Without a first parameter the choice cannot be stored, so the selection is only
            // visual.
            if (this.Action.ActionMethodInfo.ActionParameterInfo.Count <= 0)
            {
                return;
            }

            var parameterInfo = this.Action.ActionMethodInfo.ActionParameterInfo[0];
            // Writing only when the name differs avoids marking the action as changed when the
            // selection is merely restored from the stored value.
            if ((parameterInfo.Value?.ToString() ?? null) != language.Name)
            {
                parameterInfo.Value = language.Name;
                // The type is set alongside the value so the parameter is stored as a string even
                // if it previously held another type.
                parameterInfo.ParameterType = typeof(string);
            }
        }

        /// <summary>
        /// Select selected language.
        /// </summary>
        /// <param name="selectedLanguage">The selected language.</param>
        private void SelectSelected(string selectedLanguage)
        {
            var index = 0;
            // Matching is by exact, case-sensitive name; an unknown or renamed language falls
            // through to no selection.
            foreach (ImageTextItemInfo language in _cmbLanguages.Items)
            {
                if (language.Name == selectedLanguage)
                {
                    _cmbLanguages.SelectedIndex = index;
                    return;
                }

                index++;
            }

            _cmbLanguages.SelectedIndex = -1;
        }

        /// <summary>
        /// Subscribes to the list changed event of the languages.
        /// </summary>
        private void AddHandlerLanguagesChanged()
        {
            this.MultiLanguageService.Languages.ListChanged += LanguageListChanged;
        }

        /// <summary>
        /// Unsubscribes from the list changed event of the languages.
        /// </summary>
        private void RemoveHandlerLanguagesChanged()
        {
            this.MultiLanguageService.Languages.ListChanged -= LanguageListChanged;
        }

        #endregion
    }
}
