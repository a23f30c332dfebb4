/*
 * Editor for an action that targets a trend viewer and takes one mode parameter. Its control
 * stacks the inherited object combo box above an image-only combo box listing four history modes.
 * Setting Action fills a missing first parameter with the toggle mode, rebuilds the mode list and
 * selects the item matching the parameter's key. Choosing a mode writes its key back into that
 * parameter.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    public class TrendViewerHistoryActionEditor : ObjectCollectionActionEditor
    {
        private readonly StackPanel _panel;
        private readonly ImageTextComboBox _comboBox;
        private readonly ObservableCollection<ImageTextStructureEnumInfo> _trendHistoryInfo;

        public TrendViewerHistoryActionEditor()
        {
            _trendHistoryInfo = new ObservableCollection<ImageTextStructureEnumInfo>();

            _comboBox = new ImageTextComboBox();
            _comboBox.ItemStyle = ItemStyles.ImageOnly;
            // Handled by this class's own private handler, separate from the base class handler
            // for the object combo box.
            _comboBox.SelectionChanged += ComboBoxSelectionChanged;

            _panel = new StackPanel();
            _panel.Children.Add(ObjectCollectionComboBox);
            _comboBox.ItemsSource = _trendHistoryInfo;
            _panel.Children.Add(_comboBox);
        }

        public override object Control => _panel;

        protected override IAction Action
        {
            get
            {
                return base.Action;
            }
            set
            {
                base.Action = value;
                // Actions without parameters get no default and, later, no mode selection.
                if (this.Action.ActionMethodInfo.ActionParameterInfo.Count > 0)
                {
                    if (this.Action.ActionMethodInfo.ActionParameterInfo[0].Value == null)
                        this.Action.ActionMethodInfo.ActionParameterInfo[0].Value = TrendHistoryModeParameters.SwitchToggle;
                }

                // The list is rebuilt on each assignment, after the default above, so the
                // selection reflects the stored or defaulted key.
                CreateHistoryArgumentComboBoxItems();
            }
        }

        protected override int Height
        {
            get
            {
                return TrendHistoryWindowSize.NormalHeight;
            }
        }

        private void CreateHistoryArgumentComboBoxItems()
        {
            // Clearing first keeps the four items from piling up when Action is set more than
            // once.
            _trendHistoryInfo.Clear();

            _trendHistoryInfo.Add(new ImageTextStructureEnumInfo(TextsIde.TrendHistoryModeActionToggle, TrendHistoryModeParameters.SwitchToggle));
            _trendHistoryInfo.Add(new ImageTextStructureEnumInfo(TextsIde.TrendHistoryModeActionOn, TrendHistoryModeParameters.SwitchOn));
            _trendHistoryInfo.Add(new ImageTextStructureEnumInfo(TextsIde.TrendHistoryModeActionShowDialog, TrendHistoryModeParameters.ShowDialog));
            _trendHistoryInfo.Add(new ImageTextStructureEnumInfo(TextsIde.TrendHistoryModeActionOff, TrendHistoryModeParameters.SwitchOff));

            string selectedKey;
            if (this.Action.ActionMethodInfo.ActionParameterInfo.Count > 0)
            {
                // A null value selects SwitchOn here; a non-null value is cast to string, so the
                // parameter must hold a string key.
                if (this.Action.ActionMethodInfo.ActionParameterInfo[0].Value == null)
                    selectedKey = TrendHistoryModeParameters.SwitchOn;
                else
                    selectedKey = (string)this.Action.ActionMethodInfo.ActionParameterInfo[0].Value;

                SetHistoryArgumentComboBoxItems(selectedKey);
            }
        }

        private void SetHistoryArgumentComboBoxItems(string selectedKey)
        {
            var index = 0;
            // Items mirrors _trendHistoryInfo through ItemsSource, so index follows the list
            // order; if no key matches, the current selection is left as it was.
            foreach (var item in _comboBox.Items)
            {
                if (((ImageTextStructureEnumInfo)item).Key == selectedKey)
                {
                    // Setting SelectedIndex raises SelectionChanged, which writes the same key
                    // back into the parameter.
                    _comboBox.SelectedIndex = index;
                    break;
                }
                index++;
            }
        }

        private void ComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var info = _comboBox.SelectedValue as ImageTextStructureEnumInfo;
            // An empty selection, for instance after the list is cleared, leaves the parameter
            // unchanged.
            if (info == null)
                return;

            if (this.Action.ActionMethodInfo.ActionParameterInfo.Count <= 0)
                return;

            this.Action.ActionMethodInfo.ActionParameterInfo[0].Value = info.Key;
        }

        protected override System.Type ObjectType
        {
            get
            {
                return typeof(global::Peldevio.ApplicationFramework.Controls.Trend.TrendViewer);
            }
        }

        protected override string UnSelectedText => TextsIde.SelectTrendText;
    }
}
