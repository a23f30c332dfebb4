/*
 * Script converter for version 2.47.20004 that names ConvertedScripts-2.47.xml as its script
 * changes file.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.47.20004")]
    public partial class ScriptConverter247 : ScriptConverter
    {
        /// <summary>
        /// Resolves the message box and encryption strategy factory services lazily from the
        /// service container and hands them to the two-argument constructor.
        /// </summary>
        public ScriptConverter247() : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>())
        {
        }        

        protected override string ScriptChangesFileName => "ConvertedScripts-2.47.xml";
    }
}
