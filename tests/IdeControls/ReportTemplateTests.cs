using System;
using System.IO;
using System.Reflection;
using Peldevio.ApplicationFramework.Tools.Report;
using Xunit;

namespace Tests.IdeControls
{
    public class ReportTemplateTests
    {
        private static object Template(string file, string folder)
        {
            var type = typeof(ReportRootDesigner).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Report.UnsavedReportTemplate", true);
            return Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance, null, new object[] { file, folder }, null);
        }

        private static bool TrySave(object template)
        {
            return (bool)template.GetType().GetMethod("TrySave").Invoke(template, null);
        }

        [Fact]
        public void SavingATemplateCopiesItIntoTheReportFolderAndAMissingSourceFailsWithoutThrowing()
        {
            string root = Path.Combine(Path.GetTempPath(), "ReportTemplateTests_" + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(root, "source");
            string folder = Path.Combine(root, "Templates");
            Directory.CreateDirectory(source);
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(source, "Sales.xlsx");
                File.WriteAllText(file, "template");

                Assert.True(TrySave(Template(file, folder)));
                Assert.Equal("template", File.ReadAllText(Path.Combine(folder, "Sales.xlsx")));

                var missing = Template(Path.Combine(source, "Gone.xlsx"), folder);
                Assert.False((bool)missing.GetType().GetProperty("IsValid").GetValue(missing));
                Assert.False(TrySave(missing));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
