/*
 * Script converter, tied by its version attribute to one release, that names ScriptChanges240.xml
 * as its change file and can be built from two lazily resolved services.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters {
   using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
   using Peldevio.ApplicationFramework.Interfaces;

   [XmlConverterVersionAttribute("2.38.1802")]
   public partial class ScriptConverter240 : ScriptConverter {
      protected override string ScriptChangesFileName {
         get { return "ScriptChanges240.xml"; }
      }

      /// <summary>
      /// The parameterless constructor fetches the message box and encryption strategy factory
      /// services lazily from the service container and passes them to the two-argument
      /// constructor.
      /// </summary>
      public ScriptConverter240()
         : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                Core.Api.Service.ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>()) {
      }
   }
}
