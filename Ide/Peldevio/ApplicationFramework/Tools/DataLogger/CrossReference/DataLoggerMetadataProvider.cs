/*
 * Exports a cross-reference provider for data loggers by giving the base metadata provider the
 * DataLoggerMetadataFinder and the DataLogger storage type.
 */
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.DataLogger.CrossReference
{
    /// <summary>
    /// The MEF export lets the composition container find this class among all
    /// ICrossReferenceProvider parts.
    /// </summary>
    [Export(typeof(ICrossReferenceProvider))]
    class DataLoggerMetadataProvider : DesignerProjectItemMetadataProvider<DataLoggerMetadataFinder>
    {
        public DataLoggerMetadataProvider() : base(DataLoggerStorageType.DataLogger)
        {
        }
    }
}
