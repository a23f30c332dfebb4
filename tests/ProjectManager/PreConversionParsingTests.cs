using System.Reflection;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Xunit;

namespace Tests.ProjectManager
{
    // A project's saved product version picks the last upgrade step at or below it; service packs
    // count as the fourth number (4.0.0.3 is 4.0 SP3), and a project without one starts at step 0.
    public class PreConversionParsingTests
    {
        [Fact]
        public void TheProductVersionPicksItsUpgradeStep()
        {
            Assert.Equal((int)UnsupportedFeatureVersion.V4_0_Sp3, Step("4.0.0.3"));
            Assert.Equal((int)UnsupportedFeatureVersion.V3_8, Step("3.9.2.0"));
            Assert.Equal(0, Step(null));
        }

        private static int Step(string productVersion)
        {
            var project = new XElement("Project");
            if (productVersion != null)
            {
                project.SetAttributeValue("ProductVersion", productVersion);
            }

            MethodInfo method = typeof(ArgsFile).Assembly
                .GetType("Peldevio.ApplicationFramework.Tools.ProjectManager.PreConversionParsing")
                .GetMethod("GetProductVersionOfXmlDocument", BindingFlags.Public | BindingFlags.Static);
            return (int)method.Invoke(null, new object[] { new XDocument(new XElement("FrontEndProject", project)) });
        }
    }
}
