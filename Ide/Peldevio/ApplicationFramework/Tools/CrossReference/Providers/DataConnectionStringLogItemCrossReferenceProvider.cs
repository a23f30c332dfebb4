/*
 * Exports a provider for data connection string log items under the DataLoggers category. The base
 * class makes the finder with Activator.CreateInstance, so that finder needs a public
 * parameterless constructor.
 */
using System.ComponentModel.Composition;

using Core.Api.CrossReference;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class DataConnectionStringLogItemCrossReferenceProvider : DesignerCrossReferenceProvider<DataConnectionStringLogItemCrossReferenceFinder>
    {
        protected override string CategoryName { get { return CrossReferenceTypes.DataLoggers.ToString(); } }
    }
}
