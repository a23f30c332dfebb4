using System.Linq;
using System.Xml.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Services;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeExt
{
    /// <summary>
    /// Groups numbered by the IDE's security designer helper and a user in one of them, saved to the security file
    /// and read back by the runtime's security serializer.
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class SecurityFileRoundTripTests
    {
        [Fact]
        public void GroupsAndUsersDesignedInTheIdeAreReadBackByTheRuntime()
        {
            ServiceContainerCF.Instance.Clear();
            try
            {
                IPasswordHashingService hashing = new PasswordHashingService(new PasswordHasherCF(), "project salt");
                var tool = new SecurityManagerToolCF(null, new LazyWrapper<IVisibilityUpdater>(() => null), null,
                    new LazyWrapper<IMessageBoxServiceCF>(() => null), new LazyWrapper<IPasswordHashingService>(() => hashing));
                var manager = new SecurityManager(new LazyWrapper<ISimulationModeSuppressionNotifyService>(() => null));
                ((ISecurityServiceCF)tool).SecurityManager = manager;
                ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), tool);

                var ideSecurity = new ServiceDouble<ISecurityService>().On("get_Groups", _ => manager.Groups).Service;
                var helper = new SecurityDesignerHelper(new LazyWrapper<ISecurityService>(() => ideSecurity));
                manager.Groups.Add(new SecurityGroup("Operators", helper.GetNextSecurityGroupsEnum()));
                manager.Groups.Add(new SecurityGroup("Engineers", helper.GetNextSecurityGroupsEnum()));
                manager.Users.Add(new SecurityUser("engineer1", hashing.HashPassword("s3cret")) { Groups = (SecurityGroups)2 });

                XDocument file = null;
                var xml = new ServiceDouble<IRunTimeXmlSerializationWrapper>()
                    .On("Serialize", args => { file = (XDocument)args[0]; return null; })
                    .On("Deserialize", _ => file)
                    .Service;
                var factory = new ServiceDouble<IRunTimeXmlSerializerFactory>().On("GetSerializer", _ => xml).Service;
                var encryption = new ServiceDouble<IEncryptionService>()
                    .On("Obfuscate", args => args[0])
                    .On("Deobfuscate", args => args[0])
                    .Service;
                var serializer = new SecuritySerializer(factory, new LazyWrapper<IEncryptionService>(() => encryption));
                serializer.Save("Security.xml", manager.Users, manager.Groups, new DomainLoginConfiguration());

                var loaded = serializer.Load("Security.xml", new DomainLoginConfiguration(), null);

                Assert.Equal(new[] { "Operators:1", "Engineers:2" }, loaded.Groups.Select(g => g.GroupName + ":" + (int)g.Group));
                Assert.Equal((SecurityGroups)2, Assert.Single(loaded.Users).Groups);
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }
    }
}
