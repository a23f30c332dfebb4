/*
 * Script converter for generation 3 that upgrades a project file by passing that file's directory
 * to ConvertTerminal, using a script change list at CodeEditorHelpers/ScriptChanges.xml.
 */
using System.IO;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation
{
    [GenerationNumber(3)]
    public partial class ScriptConverter3x : ScriptConverter, IGenerationConverter
    {
        /// <summary>
        /// Resolves the message box and encryption strategy factory services lazily from the
        /// service container and chains to the two-argument constructor.
        /// </summary>
        public ScriptConverter3x()
            : this(
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Common.Serialization.Encryption.IEncryptionStrategyFactory>())
        {
        }

        protected override string ScriptChangesFileName => Path.Combine("CodeEditorHelpers", "ScriptChanges.xml");

        //IGenerationConverter
        bool IGenerationConverter.Upgrade(string path, System.Xml.Linq.XDocument document)
        {
            // A null, empty or whitespace path returns false without attempting any conversion.
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            return ConvertTerminal(Path.GetDirectoryName(path));
        }
    }
}
