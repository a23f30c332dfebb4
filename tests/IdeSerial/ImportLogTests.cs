using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;
using Xunit;

namespace Tests.IdeSerial
{
    public class ImportLogTests
    {
        private sealed class NoScreenConversion : IConverterApiService
        {
            public IPeldevioDesignerHost CurrentDesignerHost { get; set; }
            public IScreenDesignerView CurrentScreenDesignerView => null;
            public bool CurrentScreenConversionFinished { get; set; }
            public IScreenEditorCommands CurrentScreenEditorCommands => null;
            public IScreenRootDesigner CurrentScreenRootDesigner => null;
            public IScreenEditor CurrentScreenEditor => null;
            public void Dispose() { }
            public void CleanUp() { }
            public Peldevio.ApplicationFramework.InformationDesignerImport.API.IImportDataItemLight CreateDataItemFromIoAddress(string ioAddress) => null;
            public void AddControlToScreen(object control) { }
            public void LayoutControlOnScreen(object control, double left, double top, double width, double height, bool targetAdjustOffsetPosition = true) { }
            public void CreateAndAddAction(object actionObject, string actionName, string eventName, params object[] parameterValues) { }
            public void CreateAndAddConditionAction(object actionObject, string actionName, string eventName, string parameterValue, ActionConditionInfo conditionInfo) { }
            public void CreateAndAddAction(object actionObject, string eventName, Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo actionMethodInfo) { }
            public void SetToCETarget() { }
            public void CreateGlobalControllerIfMissing() { }
            public IDataSourceContainer CreateDemoController(int controllerOrder) => null;
            public IDataSourceContainer SetupControllerSelection(IDataSourceContainer controller, int controllerOrder) => null;
            public string CreateScreen(string screenName) => screenName;
        }

        [Fact]
        public void AnImportWarningIsCountedAndSplitAtTheDelimiter()
        {
            // ImportLog is internal: made as the import service makes it, seen through IConversionLogger
            var log = (IConversionLogger)System.Activator.CreateInstance(
                typeof(IConversionLogger).Assembly.GetType(typeof(IConversionLogger).Namespace + ".ImportLog"),
                new LazyWrapper<IConverterApiService>(() => new NoScreenConversion()));
            // converters write "<object or position><delimiter><message>"
            log.LogWarning("Button1" + ConversionLogMessageConstants.Delimiter + ConversionLogMessageConstants.ConversionDiscardedDynamics + " Fill");
            log.LogInformation("done");

            Assert.Equal(1, log.NumberOfWarnings);
            Assert.Equal(1, log.NumberOfInfos);
            LogEntry warning = log.LogList[0];
            Assert.Equal(string.Empty, warning.Screen);
            Assert.Equal(string.Empty, warning.MessagePart1);
            Assert.Equal("Button1", warning.MessagePart2);
            Assert.Equal(string.Empty, log.LogList[1].MessagePart1);
            Assert.Equal("done", log.LogList[1].MessagePart2);
        }
    }
}
