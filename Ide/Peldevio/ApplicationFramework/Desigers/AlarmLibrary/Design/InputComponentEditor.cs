/*
 * Drop-down editor that shows a fixed list through the Windows Forms editor service and returns
 * the picked entry, or the incoming value when nothing is picked.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Peldevio.ApplicationFramework.Desigers.AlarmLibrary.Design
{
    internal class InputComponentEditor : UITypeEditor
    {
        private ListBox listBox;

        public override UITypeEditorEditStyle GetEditStyle(
          ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(
          ITypeDescriptorContext context,
          IServiceProvider provider,
          object value)
        {
            // Without a provider or that service, the value comes back unchanged.
            if (provider != null && provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService service)
            {
                // The list box is built once per editor instance and reused, so an earlier
                // selection stays selected on later edits.
                if (listBox == null)
                {
                    listBox = new ListBox();
                    listBox.Items.Add("DigitalSelectButton1");
                }
                service.DropDownControl(listBox);
                if (listBox.SelectedItem != null)
                    value = listBox.SelectedItem;
            }
            return value;
        }
    }
}
