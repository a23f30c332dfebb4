/*
 * Designer item that links the project's symbol images to ISymbolServiceCF. On load it asks the
 * service to read the symbols from the project source folder. At build time it asks the service
 * for the zip archive path and the path of its encrypted MD5 file, which are returned as build
 * files. The attributes make it a single, undeletable, hidden item that is loaded on startup. The
 * service is looked up lazily, and both overrides do nothing when no service is available.
 */
using System;
using System.ComponentModel;
using System.IO;
using Core.Api;
using Core.Api.Platform;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    [DesignerMetadata(typeof(Component), typeof(SymbolStorageItem), AllowMultiple = false, Deletable = false, LoadOnStartup = true, AlwaysHidden = true, Scriptable = false)]
    [DesignerPresentation("Functions", "SymbolStorageItemFunctionDisplayName", @"pack://application:,,,/ResourcesIde;component/Images/Designers/Symbols_32x32.png")]
    [DesignerRuntimeInstantiation(true, false, "ProjectImages")]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.Symbol.Design.SymbolRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [NotRenamable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CustomTypeCodeDomSerializerOptions(true)]
    public class SymbolStorageItem : DesignerItemBase
    {
        internal static string SymbolsResourceName
        {
            get
            {
                // Mirrors SymbolServiceCF.XmlFileName for use inside the assembly as the symbols
                // resource name.
                return m_symbolsResourceName;
            }
        }

        public SymbolStorageItem()
        {

        }

        #region Private Members

        private ISymbolServiceCF m_symbolService;
        private ISymbolServiceCF SymbolService
        {
            get
            {
                if (m_symbolService == null)
                {
                    // A null result is not cached, so the next access looks the service up again.
                    m_symbolService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ISymbolServiceCF>();
                }
                return m_symbolService;
            }
        }

        private static readonly string m_symbolsResourceName = SymbolServiceCF.XmlFileName;
        #endregion Private Members

        #region Protected Methods

        protected override void Load(string sourcePath, string fileName)
        {
            if (SymbolService == null)
            {
                // Without a registered service, loading is skipped silently.
                return;
            }

            // Joins the source folder with Symbols.xml, so "Images" gives "Images\Symbols.xml" on
            // Windows.
            var xmlSymbols = Path.Combine(sourcePath, SymbolServiceCF.XmlFileName);
            SymbolService.Load(xmlSymbols);
        }

        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            if (SymbolService != null)
            {
                var xmlSymbols = Path.Combine(sourcePath, SymbolServiceCF.XmlFileName);
                string zipArchive = SymbolService.GetZipArchive(xmlSymbols, buildTarget);
                // The MD5 file path is derived from the archive path returned just before it, so
                // these two calls must stay in this order.
                String sZipArchiveMd5FileFullPath = SymbolService.GetZipArchiveEncryptedMd5FilePath(zipArchive);
                return new string[]
                       {
                           zipArchive,
                           sZipArchiveMd5FileFullPath
                       };
            }
            // With no service there are no build files, and an empty array is returned rather than
            // null.
            return new string[]{};
        }

        #endregion Protected Methods

    }
}
