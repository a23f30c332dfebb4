using System.IO;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Encryption;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Services;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeExt
{
    /// <summary>
    /// Groups numbered by the IDE's security designer helper and a user in one of them, saved to the security file
    /// and read back by the runtime's security serializer (its domain login obfuscated on the way).
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class SecurityFileRoundTripTests
    {
        [Fact]
        public void GroupsAndUsersDesignedInTheIdeAreReadBackByTheRuntime()
        {
            ServiceContainerCF.Instance.Clear();
            string file = Path.GetTempFileName();
            var domainLogin = new DomainLoginConfiguration();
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

                var strategies = new EncryptionStrategyFactory();
                strategies.RegisterEncryptionStrategy<IXmlEncryptionStrategyRuntime>(new XmlNonEncryptionStrategyRuntime());
                var serializer = new SecuritySerializer(new RunTimeXmlSerializerFactoryCF(strategies),
                    new LazyWrapper<IEncryptionService>(() => new AesEncryptionService()));
                var designedLogin = new DomainLoginConfiguration();
                designedLogin.ActiveDirectoryConfiguration.Domain = "plant.local";
                serializer.Save(file, manager.Users, manager.Groups, designedLogin);

                var loaded = serializer.Load(file, domainLogin, null);

                Assert.Equal(new[] { "Operators:1", "Engineers:2" }, loaded.Groups.Select(g => g.GroupName + ":" + (int)g.Group));
                Assert.Equal((SecurityGroups)2, Assert.Single(loaded.Users).Groups);
                Assert.Equal("plant.local", domainLogin.ActiveDirectoryConfiguration.Domain);
                Assert.DoesNotContain("plant.local", File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
                ServiceContainerCF.Instance.Clear();
            }
        }
    }
}
