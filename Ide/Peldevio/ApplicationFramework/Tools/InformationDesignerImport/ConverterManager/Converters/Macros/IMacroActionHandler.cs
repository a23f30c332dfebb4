/*
 * Read-only members that macro conversion draws on: the converter, the event names, delegates that
 * set a jump, create and add an action, bind a data item and set up analog input, and two error
 * message texts.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Macros
{
    public interface IMacroActionHandler
    {
        ConverterBase Converter { get; }

        string IoEvent { get; }

        string PressEventName { get; }
        string DownEventName { get; }
        string UpEventName { get; }
        Action<int> SetJumpAction { get; }
        Action<string, string, string, object> CreateAndAddAction { get; }
        Action<string> SetDataItemBinding { get; }
        string CouldNotResolveEventTypeErrorMsg { get; }
        string CouldNotResolveActionErrorMsg { get; }
        System.Action SetupInputAnalog { get; }
    }
}
