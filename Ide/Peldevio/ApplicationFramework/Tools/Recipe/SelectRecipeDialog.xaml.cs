/*
 * Modal dialog for choosing or entering a recipe field name to load, save or delete. The caller
 * sets FieldNames and then DialogKind, and the kind decides the title, the icon and whether the
 * name entry panel is visible. Choosing a list item copies it into the text box, and FieldName
 * reads that text box, so the result is whatever text it holds when the dialog closes. Focus on
 * the text box shows the on-screen keyboard and losing focus hides it.
 */
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.Screen;
using Peldevio.ApplicationFramework.Interfaces.Keyboard;
using System.Windows.Controls;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public partial class SelectRecipeDialog : MultiLanguageAwareSystemDialog
    {
        public static DependencyProperty FieldNamesProperty;

        static SelectRecipeDialog()
        {
            // The default value is null, so FieldNames stays null until a caller assigns a list.
            FieldNamesProperty = DependencyProperty.Register("FieldNames", typeof(List<string>), typeof(SelectRecipeDialog), new FrameworkPropertyMetadata(null));
        }

        public SelectRecipeDialog()
        {
            // Set before the markup loads, so any bindings in the XAML resolve against this
            // dialog's own properties, such as FieldNames.
            DataContext = this;
            InitializeComponent();
            this.ApplyResourcesOnWindow();
        }

        public IList<string> FieldNames
        {
            get { return (IList<string>)GetValue(FieldNamesProperty); }
            set { SetValue(FieldNamesProperty, value); }
        }

        private DialogKind _DialogKind;
        public DialogKind DialogKind
        {
            get { return this._DialogKind; }
            set
            {
                this._DialogKind = value;
                // A value outside the three handled kinds is stored but leaves the title, icon and
                // panel as they were.
                switch (this._DialogKind)
                {
                    case DialogKind.Load:
                        this.Title = TextsCF.LoadRecipe.GetTranslation();
                        this.m_FieldNamePanel.Visibility = Visibility.Collapsed;
                        // Pack URIs point at icon resources built into the Recipe tool assembly
                        // and are loaded each time the kind is set.
                        this.Icon = BitmapFrame.Create(new Uri("pack://application:,,,/Peldevio.ApplicationFramework.Tools.Recipe;component/Images/Load.ico"));
                        break;
                    case DialogKind.Save:
                        this.Title = TextsCF.SaveRecipe.GetTranslation();
                        // Only Save shows the name entry panel, so only saving lets the user type
                        // a new name; load and delete depend on a list selection filling the text
                        // box.
                        this.m_FieldNamePanel.Visibility = Visibility.Visible;
                        this.Icon = BitmapFrame.Create(new Uri("pack://application:,,,/Peldevio.ApplicationFramework.Tools.Recipe;component/Images/Save.ico"));
                        break;
                    case DialogKind.Delete:
                        this.Title = TextsCF.DeleteRecipe.GetTranslation();
                        this.m_FieldNamePanel.Visibility = Visibility.Collapsed;
                        this.Icon = BitmapFrame.Create(new Uri("pack://application:,,,/Peldevio.ApplicationFramework.Tools.Recipe;component/Images/Delete.ico"));
                        break;
                }
            }
        }

        public string FieldName
        {
            // Reads the text box even when its panel is collapsed; for load and delete it holds
            // the last list selection.
            get { return this.m_FieldNameTextBox.Text; }
        }


        #region Event Handlers

        void m_FieldNamesListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // When the selection is cleared, SelectedItem is null and the cast passes null to the
            // text box.
            this.m_FieldNameTextBox.Text = (string)this.m_FieldNamesListBox.SelectedItem;
        }

        private void m_FieldNameTextBox_GotFocus(object sender, EventArgs e)
        {
            this.ShowKeyboard();
        }
        private void m_FieldNameTextBox_LostFocus(object sender, EventArgs e)
        {
            this.HideKeyboard();
        }
        private System.Drawing.Rectangle WindowArea
        {
            get
            {
                var point = PointToScreen(new System.Windows.Point());
                // Uses Width and Height when they are set and falls back to the actual rendered
                // size when they are NaN (auto size), truncating to int; for example, Width NaN
                // with ActualWidth 412.6 gives 412.
                var size = new System.Drawing.Size((int)(double.IsNaN(Width) ? ActualWidth : Width), (int)(double.IsNaN(Height) ? ActualHeight : Height));
                return new System.Drawing.Rectangle((int)point.X, (int)point.Y, size.Width, size.Height);
            }
        }
        #endregion
    }
}
