namespace Peldevio.ApplicationFramework.Tools.Localization
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a ListBox of languages.
    /// </summary>
    public class LanguageBrowserControl : ListBox
    {
        private string language;
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageBrowserControl"/> class.
        /// </summary>
        /// <param name="language">The language.</param>
        public LanguageBrowserControl(string language)
        {
            // SelectItem runs before Language is assigned, so it looks up a null language. IndexOf
            // then gives -1 and nothing is selected.
            this.InitializeComponent();
            this.PopulateList();
            this.SelectItem();
            this.Language = language;
            this.Height = this.PreferredHeight;
        }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        public string Language
        {
            get { return this.language; }
            set { this.language = value; }
        }

        /// <summary>
        /// Raises the SelectedValueChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnSelectedValueChanged(EventArgs e)
        {
            base.OnSelectedValueChanged(e);

            if (this.SelectedItem == null)
            {
                return;
            }

            // Language holds the combined English/native display text, not a culture code.
            this.Language = this.SelectedItem.ToString();
        }

        private void PopulateList()
        {
            foreach (var culture in LocalizationOptions.SupportedCultures)
            {
                this.Items.Add(LocalizationOptions.GetCombinedEnglishNativeName(culture));
            }
        }

        private void SelectItem()
        {
            // An index of -1 clears the selection when the text is not in the list.
            this.SelectedIndex = this.Items.IndexOf(this.Language);
        }

        /// <summary>
        /// Releases the unused resources
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Private Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
