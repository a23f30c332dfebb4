using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Api.Application;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Engine.Application;
using Core.Engine.DI.PlatformFactory;
using Core.Engine.GlobalReference;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Datalogger.Features;
using Peldevio.ApplicationFramework.Tools.DateTimeEdit;
using Peldevio.ApplicationFramework.Tools.DriverProperties;
using Peldevio.ApplicationFramework.Tools.Native;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Reporting;
using Peldevio.ApplicationFramework.Tools.Storage;
using Tests.CoreParts;
using Tests.Extensions;
using Tests.Tags;
using Xunit;
using ProjectTags = Peldevio.ApplicationFramework.Generated.Tags;

namespace Tests.Reporting
{
    /// <summary>
    /// A report of the project's tag values: its Excel template in the project's report templates folder,
    /// saved through the Reports root component's generate action, with the values the Modbus device stand-in holds.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class ReportTests
    {
        /// <summary>
        /// The project assembly hosts the run, in simulation as off a panel (the platform factory's candidates).
        /// </summary>
        private sealed class ProjectApplication : ICoreApplication
        {
            public string BrandName => null;

            private static readonly string assembly = typeof(ProjectTags).Assembly.Location;

            public string StartupPath => Path.GetDirectoryName(assembly);

            public string HostingApplication => Path.GetFileName(assembly);

            public bool IsInSimulationMode => true;
        }

        /// <summary>
        /// Points the controller's driver settings at the port, starts the runtime's tools (in simulation, with the
        /// platform factory's and native tools) and the project's globals, Tags and Modbus_TCP; the service double
        /// stands for a tool the run lacks.
        /// </summary>
        internal static void StartRuntime(int port, Type serviceType, object service, out IToolManager toolManager)
        {
            toolManager = Start.KeepOpcClientTool(new ApplicationEngineCe().CreateToolManager(true, new ProjectApplication(), Start.WriteToolList(
                Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(NativeToolCF)),
                Start.RuntimeTool(typeof(FastLoggingFeatureLogicToolCF)),
                Start.RuntimeTool(typeof(DriverPropertiesToolCF)),
                Start.RuntimeTool(typeof(OpcClientToolCF)))));
            toolManager.LoadTools();
            toolManager.Start();
            ServiceContainerCF.Instance.AddService(typeof(IBrandService), new ServiceDouble<IBrandService>().On("get_CompanyName", a => "Test").On("get_ProductFamilyName", a => "Tags").Service);
            ServiceContainerCF.Instance.AddService(serviceType, service);
            new Tools1.Generated.Globals(toolManager);
            // The settings folder is the running project's (an earlier test's program may have left its own Globals).
            Directory.CreateDirectory(PeldevioApplication.DriverSettingsLocalAppDataFolder);
            File.WriteAllText(Path.Combine(PeldevioApplication.DriverSettingsLocalAppDataFolder, "Modbus_TCP.settings"),
                "Host=localhost\nPort=" + port + "\nStation=1\nTimeout=500\n");
            var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            setup.LoadConfig("Peldevio.ApplicationFramework.Generated", new[] { "Modbus_TCP", "Tags" });
            setup.Start();
        }

        internal static void WriteTemplate(string path, params string[] cellTexts)
        {
            using (var document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                var strings = workbookPart.AddNewPart<SharedStringTablePart>();
                strings.SharedStringTable = new SharedStringTable(cellTexts.Select(t => new SharedStringItem(new Text(t))));
                var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var rows = cellTexts.Select((t, i) => new Row(new Cell { CellReference = "A" + (i + 1), DataType = CellValues.SharedString, CellValue = new CellValue(i.ToString()) }) { RowIndex = (uint)(i + 1) });
                sheetPart.Worksheet = new Worksheet(new SheetData(rows));
                workbookPart.Workbook.AppendChild(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = 1, Name = "Report" }));
            }
        }

        private static string CellText(WorkbookPart workbookPart, string reference)
        {
            var cell = workbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>().Single(c => c.CellReference == reference);
            return cell.DataType != null && cell.DataType.Value == CellValues.SharedString
                ? workbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ElementAt(int.Parse(cell.CellValue.Text)).InnerText
                : cell.CellValue?.Text ?? cell.InlineString?.InnerText;
        }

        /// <summary>
        /// A project's Reports root, registered under its name by the root component service's own index.
        /// </summary>
        private static Reports RegisteredReports()
        {
            var reports = new Reports();
            ServiceContainerCF.GetService<IGlobalReferenceService>().RegisterPathLookupIndex((IPathLookupIndex)Activator.CreateInstance(
                typeof(RootComponentTool).Assembly.GetType("Core.Component.Engine.Instantiation.RootComponentPathLookupIndex", true), "Reports", reports));
            return reports;
        }

        /// <summary>
        /// The one report saved in the folder. It is written on a background task and moved to its time-stamped name
        /// (the report's name first) when complete.
        /// </summary>
        private static string SavedReport(string output, string name)
        {
            for (int i = 0; i < 200 && !(Directory.Exists(output) && Directory.GetFiles(output, name + "_*.xlsx").Any()); i++)
            {
                Thread.Sleep(100);
            }

            return Assert.Single(Directory.GetFiles(output, "*.xlsx"));
        }

        [Fact]
        public void ASavedReportHoldsTheTagValuesWhereItsTemplateNamesTheTags()
        {
            int port = ModbusTagTests.FreePort();
            string output = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            string template = null;
            using (new ModbusTagTests.Device(port, "1=1234", "3=77"))
            {
                IToolManager toolManager = null;
                try
                {
                    // The date/time service the date/time tool registers gives the panel's local time for the report's file name.
                    StartRuntime(port, typeof(IDateTimeEditService), new DateTimeServiceCF(), out toolManager);
                    string templates = Path.Combine(PeldevioApplication.StartupPath, "Project Files", "Reports", "Templates");
                    Directory.CreateDirectory(templates);
                    template = Path.Combine(templates, "Shift.xlsx");
                    WriteTemplate(template, "[[Tags.D1]]", "Speed [[Tags.A0]] rpm", "[[Tags.NoSuchTag]]", "[[Tags.D1]][[Tags.D1]][[Tags.D1]]");

                    var reports = RegisteredReports();
                    var report = new Report("Shift.xlsx") { Name = "Shift" };
                    reports.ReportItems.Add(report);
                    reports.GenerateReport(GenerateReportAction.SaveReport, "Shift", FileDirectory.Other, output);

                    string saved = SavedReport(output, "Shift");
                    Assert.StartsWith("Shift_", Path.GetFileName(saved));
                    using (var document = SpreadsheetDocument.Open(saved, false))
                    {
                        Assert.Equal("1234", CellText(document.WorkbookPart, "A1"));
                        Assert.Equal("Speed 77 rpm", CellText(document.WorkbookPart, "A2"));
                        Assert.Equal("####", CellText(document.WorkbookPart, "A3"));
                        // Whole numbers whose digits together pass the integer range are kept as their text.
                        Assert.Equal("123412341234", CellText(document.WorkbookPart, "A4"));
                    }
                }
                finally
                {
                    toolManager?.Stop();
                    if (template != null)
                    {
                        File.Delete(template);
                    }

                    if (Directory.Exists(output))
                    {
                        Directory.Delete(output, true);
                    }
                }
            }
        }

        [Fact]
        public void ACellThatIsOneQueryFieldHoldsTheQuerysValue()
        {
            int port = ModbusTagTests.FreePort();
            string output = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            string databases = Path.Combine(Path.GetTempPath(), "report databases " + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(databases);
            string template = null;
            StorageCacheService storageCache = null;
            using (new ModbusTagTests.Device(port))
            {
                IToolManager toolManager = null;
                try
                {
                    StartRuntime(port, typeof(IDateTimeEditService), new DateTimeServiceCF(), out toolManager);
                    storageCache = Start.SQLiteStorageCache(databases);
                    ServiceContainerCF.Instance.AddService(typeof(IStorageCacheService), storageCache);
                    string templates = Path.Combine(PeldevioApplication.StartupPath, "Project Files", "Reports", "Templates");
                    Directory.CreateDirectory(templates);
                    template = Path.Combine(templates, "Batch.xlsx");
                    // The template names the Batch query's Weight column.
                    WriteTemplate(template, "{Batch.Weight}");

                    var reports = RegisteredReports();
                    reports.ReportQueryItems.Add(new ReportQuery { Name = "Batch", QueryDatabase = "Batches", QueryText = "SELECT 12.5 AS Weight" });
                    reports.ReportItems.Add(new Report("Batch.xlsx") { Name = "Batch" });
                    reports.GenerateReport(GenerateReportAction.SaveReport, "Batch", FileDirectory.Other, output);

                    using (var document = SpreadsheetDocument.Open(SavedReport(output, "Batch"), false))
                    {
                        Assert.Equal("12.5", CellText(document.WorkbookPart, "A1"));
                        // The value keeps its type: a number cell, not text.
                        Assert.Equal(CellValues.Number, document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>().Single(c => c.CellReference == "A1").DataType.Value);
                    }
                }
                finally
                {
                    toolManager?.Stop();
                    storageCache?.Dispose();
                    if (template != null)
                    {
                        File.Delete(template);
                    }

                    if (Directory.Exists(output))
                    {
                        Directory.Delete(output, true);
                    }

                    Directory.Delete(databases, true);
                }
            }
        }
    }
}
