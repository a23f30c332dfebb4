// Stand-in for DevComponents.DotNetBar.ComboBoxItem/ComboBoxEx and DevComponents.Editors.ComboItem (DotNetBar, commercial, not served): a bar item hosting a combo box, which in font mode lists the installed fonts.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.Editors
{
    public class ComboItem
    {
        public string Text { get; set; }

        public string FontName { get; set; }

        public override string ToString() => Text;
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class ComboBoxEx : System.Windows.Forms.ComboBox
    {
    }
}

namespace DevComponents.DotNetBar
{
    public class ComboBoxItem
    {
        private bool fontCombo;

        public Controls.ComboBoxEx ComboBoxEx { get; } = new Controls.ComboBoxEx();

        public bool CanCustomize { get; set; } = true;

        public ComboBox.ObjectCollection Items => ComboBoxEx.Items;

        public object SelectedItem
        {
            get => ComboBoxEx.SelectedItem;
            set => ComboBoxEx.SelectedItem = value;
        }

        /// <summary>
        /// In font mode the items are the installed font families, each carrying its FontName.
        /// </summary>
        public bool FontCombo
        {
            get => fontCombo;
            set
            {
                fontCombo = value;
                if (fontCombo)
                {
                    Items.Clear();
                    foreach (FontFamily family in FontFamily.Families)
                    {
                        Items.Add(new Editors.ComboItem { Text = family.Name, FontName = family.Name });
                    }
                }
            }
        }
    }
}
