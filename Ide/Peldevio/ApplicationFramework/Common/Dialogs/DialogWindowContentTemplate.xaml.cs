/*
 * Code-behind for the dialog content template resource dictionary; its OnOK handler does nothing.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Common.Dialogs
{
    public partial class DialogWindowContentTemplate : ResourceDictionary
    {
        public void OnOK(object sender, RoutedEventArgs e)
        {

        }
    }
}
