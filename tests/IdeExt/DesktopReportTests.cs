using System;
using System.IO;
using System.Linq;
using Core.Api.Service;
using Core.Api.Tools;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Reporting;
using Tests.CoreParts;
using Tests.Extensions;
using Tests.Reporting;
using Tests.Tags;
using Xunit;

namespace Tests.IdeExt
{
    /// <summary>
    /// The desktop report provider (the IDE's ReportExcelProvider) fills a template's PeldevioFormat cells with the tag values the Modbus device stand-in holds.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class DesktopReportTests
    {
        [Fact]
        public void ATemplateCellNamingATagHoldsTheTagsValue()
        {
            int port = ModbusTagTests.FreePort();
            string template = Path.GetTempFileName() + ".xlsx";
            string output = Path.GetTempFileName() + ".xlsx";
            using (new ModbusTagTests.Device(port, "1=1234", "3=77"))
            {
                IToolManager toolManager = null;
                try
                {
                    // No database is configured: the storage cache has no legacy manager for either report connection.
                    ReportTests.StartRuntime(port, typeof(IStorageCacheService), new ServiceDouble<IStorageCacheService>().Service, out toolManager);
                    ReportTests.WriteTemplate(template, "<<=PeldevioFormat(\"Tags.D1\")>>", "Speed <<=PeldevioFormat(\"Tags.A0\")>> rpm");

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
                    toolManager?.Stop();
                    File.Delete(template);
                    File.Delete(output);
                }
            }
        }
    }
}
