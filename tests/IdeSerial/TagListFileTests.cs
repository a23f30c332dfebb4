using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Office;
using Xunit;

namespace Tests.IdeSerial
{
    public class TagListFileTests
    {
        [Fact]
        public void ATagListReadFromAWorkbookIsWrittenAgainAsItWasRead()
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            try
            {
                string source = Path.Combine(directory, "Tags.xlsx");
                string copy = Path.Combine(directory, "TagsAgain.xlsx");
                var tags = new List<List<string>>
                {
                    new List<string> { "Name", "DataType", "Address" },
                    new List<string> { "Speed", "INT16", "40001" },
                    new List<string> { "Running", "BIT", "" },
                };
                Write(source, tags);

                string[] header;
                string[] rows;
                Read(source, out header, out rows);

                Assert.Equal(new[] { "Name", "DataType", "Address" }, header);
                Assert.Equal(new[] { "Name\tDataType\tAddress", "\"Speed\"\t\"INT16\"\t\"40001\"", "\"Running\"\t\"BIT\"\t\"\"" }, rows);

                var imported = rows.Select(r => r.Split('\t').Select(v => v.Trim('"')).ToList()).ToList();
                Write(copy, imported);
                string[] headerAgain;
                string[] rowsAgain;
                Read(copy, out headerAgain, out rowsAgain);

                Assert.Equal(header, headerAgain);
                Assert.Equal(rows, rowsAgain);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void RowsWrittenIntoAnOpenedWorkbookFollowTheRowsAlreadyInIt()
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            try
            {
                string file = Path.Combine(directory, "Tags.xlsx");
                Write(file, new List<List<string>>
                {
                    new List<string> { "Name", "DataType" },
                    new List<string> { "Speed", "INT16" },
                });
                using (IExcelManager excel = ExcelManagerFactory.CreateExcelManager())
                {
                    excel.Open(file);
                    excel.WriteValues(new List<List<string>> { new List<string> { "Running", "BIT" } });
                    excel.Save();
                    excel.Close();
                }

                string[] header;
                string[] rows;
                Read(file, out header, out rows);

                Assert.Equal(new[] { "Name\tDataType", "\"Speed\"\t\"INT16\"", "\"Running\"\t\"BIT\"" }, rows);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        private static void Write(string fileName, List<List<string>> values)
        {
            using (IExcelManager excel = ExcelManagerFactory.CreateExcelManager())
            {
                excel.Create(fileName);
                excel.WriteValues(values);
                excel.Save();
                excel.Close();
            }
        }

        private static void Read(string fileName, out string[] header, out string[] rows)
        {
            using (IExcelManager excel = ExcelManagerFactory.CreateExcelManager())
            {
                excel.Open(fileName);
                header = excel.GetFirstRowColumnValues();
                rows = excel.ReadValues();
                excel.Close();
            }
        }
    }
}
