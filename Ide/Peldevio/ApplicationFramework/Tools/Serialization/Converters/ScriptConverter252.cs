/*
 * Sets up ScriptConverter for version 2.52 by naming ScriptChanges252.xml as its changes file and
 * supplying its two services from the service container.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
    using Peldevio.ApplicationFramework.Interfaces;

    [XmlConverterVersion("2.52.1")]
    public partial class ScriptConverter252 : ScriptConverter
    {
        protected override string ScriptChangesFileName => "ScriptChanges252.xml";

        /// <summary>
        /// Both services are requested lazily from the service container and passed on to the
        /// two-argument constructor.
        /// </summary>
        public ScriptConverter252() : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>()) {}
    }
}
