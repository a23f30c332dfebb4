using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeSerial
{
    [Collection(ServiceContainerCollection.Name)]
    public sealed class TagListImportExportTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void ATagListImportedFromATextFileIsExportedAgainAsItWasRead()
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            try
            {
                string source = Path.Combine(directory, "Tags.txt");
                string copy = Path.Combine(directory, "TagsAgain.txt");
                var lines = new[]
                {
                    "Name,DataType,Address,Description",
                    "Speed,INT16,40001,\"Motor, left\"",
                    "Running,BIT,00001,Run",
                };
                File.WriteAllLines(source, lines);

                IImportModule import = new TextImportModule();
                import.FileName = source;
                var tags = import.Import(ImportExportHeaderTypes.CsvWithHeader);

                Assert.Equal(2, tags.Count);
                Assert.Equal("INT16", tags[0]["DataType"]);
                Assert.Equal("Motor, left", tags[0]["Description"]);
                Assert.Equal("00001", tags[1]["Address"]);

                IExportModule export = new TextExportModule();
                export.FileName = copy;
                export.Properties = import.Properties;
                Assert.True(export.Export(tags, ImportExportHeaderTypes.HeaderWithStandardNames));

                Assert.Equal(lines, File.ReadAllLines(copy));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        // A file split on Environment.NewLine stayed one line when its line ends were not the
        // platform's ("\n" on Windows, "\r" under Mono on Linux); a row limit of N kept only N - 1 rows.
        [Theory]
        [InlineData("\r", -1, 3)]
        [InlineData("\n", 2, 2)]
        public void EveryRowOfATextFileIsImportedUpToTheRowLimit(string lineEnd, int rowLimit, int expectedRows)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(file, string.Join(lineEnd, "Name,DataType", "Speed,INT16", "Level,REAL4", "Running,BIT") + lineEnd);
            try
            {
                IImportModule import = new TextImportModule();
                import.FileName = file;
                import.ImportNumberOfRows = rowLimit;
                var tags = import.Import(ImportExportHeaderTypes.CsvWithHeader);

                Assert.Equal(new[] { "Speed INT16", "Level REAL4", "Running BIT" }.Take(expectedRows), tags.Select(t => t["Name"] + " " + t["DataType"]));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A tag the import marks as new was taken for a change of an existing tag and skipped.
        [Fact]
        public void ANewTagFromAnImportIsCreated()
        {
            ServiceContainerCF.Instance.Clear();
            var globalController = new ServiceDouble<IGlobalController>().On("get_PollGroups", args => new BindingList<IPollGroup>()).Service;
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceIde),
                new ServiceDouble<IOpcClientServiceIde>().On("get_GlobalController", args => globalController).Service);
            var speed = new DataItemImportInfo { Name = "Speed" };
            ((IImportMergeInfo)speed).MergeAction = MergeAction.New;

            var (created, errors) = DataItemImportExportHelper.CreateDataItemsFromDataItemInfo(
                new List<DataItemImportInfo> { speed }, new Dictionary<string, IList<IDataItemBase>>(), null);

            Assert.Equal("Speed", Assert.IsType<GlobalDataItem>(Assert.Single(created)).Name);
            Assert.Empty(errors);
            Assert.False(DataItemImportExportHelper.IsModifyingExistingItem(speed));
        }

        // The '*' markers stayed in the compared value, so no wildcard rule ever matched. The tag
        // import validates each controller address by this rule; its validation is private to the
        // OPC client manager, whose import needs the WPF import dialogs, so the rule is checked here.
        [Theory]
        [InlineData("FindWhat=*abc*", "xxabcxx")]
        [InlineData("FindWhat=abc*", "abcd")]
        [InlineData("FindWhat=*abc", "xxabc")]
        public void AnAddressMatchingAWildcardImportRuleIsValid(string rule, string address)
        {
            Assert.True(ImportRulesTranslator.IsValidAccordingToRule(rule, address));
        }
    }
}
