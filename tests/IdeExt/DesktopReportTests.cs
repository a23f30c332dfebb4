using System;
using System.IO;
using System.Linq;
using Core.Api.Application;
using Core.Api.Service;
using Core.Component.Engine.Instantiation;
using Core.Engine.Application;
using Core.Engine.DI.PlatformFactory;
using Core.Engine.GlobalReference;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Datalogger.Features;
using Peldevio.ApplicationFramework.Tools.DriverProperties;
using Peldevio.ApplicationFramework.Tools.Native;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Reporting;
using Tests.CoreParts;
using Tests.Extensions;
using Tests.Tags;
using Xunit;
using ProjectTags = Peldevio.ApplicationFramework.Generated.Tags;

namespace Tests.IdeExt
{
    /// <summary>
    /// The desktop report provider (059) fills a template's PeldevioFormat cells with the tag values the Modbus device stand-in holds.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class DesktopReportTests
    {
        private sealed class ProjectApplication : ICoreApplication
        {
            public string BrandName => null;

            private static readonly string assembly = typeof(ProjectTags).Assembly.Location;

            public string StartupPath => Path.GetDirectoryName(assembly);

            public string HostingApplication => Path.GetFileName(assembly);

            public bool IsInSimulationMode => true;
        }

        [Fact]
        public void ATemplateCellNamingATagHoldsTheTagsValue()
        {
            int port = ModbusTagTests.FreePort();
            string template = Path.GetTempFileName() + ".xlsx";
            string output = Path.GetTempFileName() + ".xlsx";
            using (new ModbusTagTests.Device(port, "1=1234", "3=77"))
            {
                Directory.CreateDirectory(PeldevioApplication.DriverSettingsLocalAppDataFolder);
                File.WriteAllText(Path.Combine(PeldevioApplication.DriverSettingsLocalAppDataFolder, "Modbus_TCP.settings"),
                    "Host=localhost\nPort=" + port + "\nStation=1\nTimeout=500\n");
                var toolManager = new ApplicationEngineCe().CreateToolManager(true, new ProjectApplication(), Start.WriteToolList(
                    Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                    Start.RuntimeTool(typeof(GlobalReferenceTool)),
                    Start.RuntimeTool(typeof(RootComponentTool)),
                    Start.RuntimeTool(typeof(NativeToolCF)),
                    Start.RuntimeTool(typeof(FastLoggingFeatureLogicToolCF)),
                    Start.RuntimeTool(typeof(DriverPropertiesToolCF)),
                    Start.RuntimeTool(typeof(OpcClientToolCF))));
                toolManager.LoadTools();
                toolManager.Start();
                try
                {
                    ServiceContainerCF.Instance.AddService(typeof(IBrandService), new ServiceDouble<IBrandService>().On("get_CompanyName", a => "Test").On("get_ProductFamilyName", a => "Tags").Service);
                    // No database is configured: the storage cache has no legacy manager for either report connection.
                    ServiceContainerCF.Instance.AddService(typeof(IStorageCacheService), new ServiceDouble<IStorageCacheService>().Service);
                    new Tools1.Generated.Globals(toolManager);
                    var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
                    setup.LoadConfig("Peldevio.ApplicationFramework.Generated", new[] { "Modbus_TCP", "Tags" });
                    setup.Start();
                    using (var document = SpreadsheetDocument.Create(template, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                    {
                        var workbookPart = document.AddWorkbookPart();
                        workbookPart.Workbook = new Workbook();
                        var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                        sheetPart.Worksheet = new Worksheet(new SheetData(
                            new Row(new Cell { CellReference = "A1", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("<<=PeldevioFormat(\"Tags.D1\")>>")) }) { RowIndex = 1 },
                            new Row(new Cell { CellReference = "A2", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("Speed <<=PeldevioFormat(\"Tags.A0\")>> rpm")) }) { RowIndex = 2 }));
                        workbookPart.Workbook.AppendChild(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = 1, Name = "Report" }));
                    }

                    ((IReportExcelProvider)new ReportExcelProvider()).GenerateAndSave(template, output);

                    using (var document = SpreadsheetDocument.Open(output, false))
                    {
                        var cells = document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>().ToList();
                        Assert.Equal("1234", cells[0].CellValue.Text);
                        Assert.Equal("Speed 77 rpm", cells[1].InlineString.InnerText);
                    }
                }
                finally
                {
                    toolManager.Stop();
                    File.Delete(template);
                    File.Delete(output);
                }
            }
        }
    }
}
