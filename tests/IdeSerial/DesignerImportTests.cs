using System;
using System.IO;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.FileParser;
using Xunit;

namespace Tests.IdeSerial
{
    public class DesignerImportTests
    {
        [Fact]
        public void AnOlderDesignersProjectItemIsReadIntoItsElementTree()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[]
                {
                    "// exported by the older designer",
                    "+#type=Project",
                    "Name;Line1",
                    "++#type=Screen",
                    "Name;Main",
                    "1Title;Start;Stop",
                    "+++#type=Button",
                    "Text;OK",
                    "++#type=Screen",
                    "Name;Alarms",
                });

                var document = new FileParser().ParseFile(file);

                var project = document.DocumentElement;
                Assert.Equal("Project", project.Name);
                Assert.Equal("Line1", project["Name"].InnerText);
                var screens = project.SelectNodes("Screen");
                Assert.Equal(2, screens.Count);
                Assert.Equal("Start;Stop", screens[0]["_1Title"].InnerText);
                Assert.Equal("OK", screens[0]["Button"]["Text"].InnerText);
                Assert.Equal("Alarms", screens[1]["Name"].InnerText);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AnImportedNameKeepsItsAsciiCharactersAndMarksTheOthers()
        {
            // NameCreationHelperService is internal: made as the import's converter tool makes it
            var names = (INameCreationHelperService)Activator.CreateInstance(typeof(INameCreationHelperService).Assembly.GetType(typeof(INameCreationHelperService).Namespace + ".NameCreationHelperService"));

            Assert.Equal("Tank_1", names.ConvertToUnicode("Tank_1"));
            Assert.Equal("T?nk", names.ConvertToUnicode("T\u00e4nk"));
        }
    }
}
