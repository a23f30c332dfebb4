/*
 * Supplies the compressed file extension, a file dialog filter for it and compressed file names. A
 * tool named ZipFileExtension registers this service with the IDE.
 */
using System.IO;

using Core.Api.DI;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ZipFileExtension
{
    internal class ZipFileExtensionService : IZipFileExtensionService
    {
        /// <summary>
        /// Any extension on the file name is replaced, e.g. "C:\p" and "a.peldevio" give "C:\p\a.cofz".
        /// </summary>
        public string GetZipFileName(string directory, string fileNameWithExtension)
        {
            return Path.ChangeExtension(Path.Combine(directory, fileNameWithExtension), CompressedFileExtension);
        }

        public string CompressedFileExtension => ".cofz";
        /// <summary>
        /// Produces the translated label followed by the pattern, such as "label (*.cofz)|*.cofz",
        /// in the label|pattern form of file dialog filters.
        /// </summary>
        public string CompressedFilesFilter =>
            $"{TextsCF.CompressedFiles.GetTranslation()} (*{CompressedFileExtension})|*{CompressedFileExtension}";
    }

    [PeldevioTool]
    public class ZipFileExtensionTool : ToolBaseIde
    {
        protected override void Init()
        {
            base.Init();
            Name = "ZipFileExtension";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // One instance is registered after the base registrations and is shared by every
            // caller of the service.
            RegisterService<IZipFileExtensionService>(new ZipFileExtensionService());
        }
    }
}
