/*
 * Carries the XML document with the path of its source file and derives the project directory from
 * that path.
 */
using System.Xml.Linq;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts
{
    internal sealed class ProjectConversionContext : ConversionContext
    {
        #region Fields

        private readonly string filePath;
        private readonly string projectPath;

        #endregion

        #region Constructors

        public ProjectConversionContext(XDocument xmlDocument, string filePath) : base(xmlDocument)
        {
            this.filePath = filePath;

            // A null, empty or whitespace path leaves projectPath null. Otherwise
            // C:\src\App\App.proj gives C:\src\App.
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                this.projectPath = Path.GetDirectoryName(filePath);
            }
        }

        #endregion

        #region Properties

        public string FilePath => filePath;

        public string ProjectPath => projectPath;

        #endregion
    }
}
