using Service = Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// A converter for the script changes of version 2.30
    /// </summary>
    [XmlConverterVersionAttribute("2.38.1801")]
    public partial class ScriptConverter230 : ScriptConverter
    {
        /// <summary>
        /// Gets script changes file name.
        /// </summary>
        protected override string ScriptChangesFileName => @"peldevio.config.scriptChangesConverter230.txt";

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptConverter230"/> class. 
        /// </summary>
        public ScriptConverter230() : this(Service.ServiceContainerCF.GetServiceLazy<Interfaces.IMessageBoxServiceIde>(), Service.ServiceContainerCF.GetServiceLazy<Common.Serialization.Encryption.IEncryptionStrategyFactory>())
        {
        }
    }
}
