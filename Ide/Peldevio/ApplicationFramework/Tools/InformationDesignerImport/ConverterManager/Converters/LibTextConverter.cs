/*
 * Binds a library text label to a message library instead of setting fixed text. It applies
 * alignment and click-through first, then looks up the library by MLibIndex. The label text
 * follows the DataConnection data item through that library's converter. If the index is not in
 * the repository, no binding is made and the text stays unset.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Common.Dynamics;
    using Controls;
    using Peldevio.ApplicationFramework.Controls.Dynamics;
    using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
    using Label = Peldevio.ApplicationFramework.Controls.Label;

    [ElementConverter("GrLibText")]
    public class LibTextConverter : StaticTextConverter
    {
        #region Overrides of ConverterBase

        protected override void SetText(UIElement control, string identifier)
        {
            SetTextAlignment(control);
            SetClickThroughProperties(control);

            if (!ConverterManager.ConverterRepository.MessageLibaryIndexToNameDictionary.TryGetValue(GetValueAsInt("MLibIndex"), out var messageLibrary))
            {
                return;
            }

            // The binder writes to Label.TextProperty on the control, mapping each value from the
            // data connection through the chosen library.
            var binder = new MessageLibraryDynamicsBinder(control as FrameworkElement, Label.TextProperty)
            {
                MessageLibraryDynamicsConverter = new MessageLibraryDynamicsConverter(messageLibrary),
                Source = DataItemBindingSourceDescription.Create(GetDataConnectionString("DataConnection"))
            };

            binder.Apply();
        }

        #endregion
    }
}
