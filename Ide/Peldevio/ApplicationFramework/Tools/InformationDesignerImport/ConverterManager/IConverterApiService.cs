using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Shares the designer host and screen view that a screen conversion works on;
    /// CurrentScreenConversionFinished signals the end of the current screen's conversion.
    /// </summary>
    public interface IConverterApiService : IDisposable
    {
        IPeldevioDesignerHost CurrentDesignerHost { get; set; }
        IScreenDesignerView CurrentScreenDesignerView { get; }
        bool CurrentScreenConversionFinished { get; set; }

        /// <summary>
        /// The editing commands of the screen being converted.
        /// </summary>
        IScreenEditorCommands CurrentScreenEditorCommands { get; }

        /// <summary>
        /// The root designer of the screen being converted.
        /// </summary>
        IScreenRootDesigner CurrentScreenRootDesigner { get; }

        /// <summary>
        /// The editor of the screen being converted.
        /// </summary>
        IScreenEditor CurrentScreenEditor { get; }

        /// <summary>
        /// Ends the work on the current screen: the designer host is let go and the flag cleared.
        /// </summary>
        void CleanUp();

        /// <summary>
        /// The data item the older designer's I/O address stands for, built through the driver
        /// set up for its controller.
        /// </summary>
        IImportDataItemLight CreateDataItemFromIoAddress(string ioAddress);

        /// <summary>
        /// Adds the converted control to the screen being converted.
        /// </summary>
        void AddControlToScreen(object control);

        /// <summary>
        /// Places the control on the screen being converted, in the older designer's coordinates
        /// (the screen is scaled to the target afterwards).
        /// </summary>
        void LayoutControlOnScreen(object control, double left, double top, double width, double height, bool targetAdjustOffsetPosition = true);

        /// <summary>
        /// Creates the named action on the given event, fills its parameters in order with the
        /// given values and adds it to the object's actions.
        /// </summary>
        void CreateAndAddAction(object actionObject, string actionName, string eventName, params object[] parameterValues);

        /// <summary>
        /// As <see cref="CreateAndAddAction"/>, with the action run only under the given condition.
        /// </summary>
        void CreateAndAddConditionAction(object actionObject, string actionName, string eventName, string parameterValue, ActionConditionInfo conditionInfo);

        /// <summary>
        /// Adds to the object's actions, on the given event, an action that calls the method the
        /// method info names (e.g. a script module's method).
        /// </summary>
        void CreateAndAddAction(object actionObject, string eventName, Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo actionMethodInfo);

        /// <summary>
        /// Switches the IDE's target to the CE platform the older designer's panel runs on.
        /// </summary>
        void SetToCETarget();

        /// <summary>
        /// Adds the project's global controller when the project has none yet.
        /// </summary>
        void CreateGlobalControllerIfMissing();

        /// <summary>
        /// A new controller on the demo driver, taking the older designer's controller slot of the given order.
        /// </summary>
        IDataSourceContainer CreateDemoController(int controllerOrder);

        /// <summary>
        /// Lets the user choose the controller for the given slot (a new one when none is given);
        /// null when the choice is cancelled.
        /// </summary>
        IDataSourceContainer SetupControllerSelection(IDataSourceContainer controller, int controllerOrder);

        /// <summary>
        /// Adds a new screen under the given name (the next free one when it is taken), makes it the
        /// screen being converted and returns its name.
        /// </summary>
        string CreateScreen(string screenName);
    }
}
