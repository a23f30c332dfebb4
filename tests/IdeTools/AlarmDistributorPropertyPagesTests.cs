using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeTools
{
    public sealed class AlarmDistributorPropertyPagesTests
    {
        /// <summary>
        /// The alarm distributor's property sheet lists its e-mail, SMS, print and TCP server pages: the
        /// attribute provider keeps them active, and each names a page the IDE assembly holds. The pages are
        /// WPF types, which Mono cannot load, so they are compared by name (the provider's own type lookup is
        /// left out) and found in the assembly's metadata.
        /// </summary>
        [Fact]
        public void TheDistributorsSheetListsItsPages()
        {
            var terminal = new ServiceDouble<ITerminalDescription>().On("get_IsHeadless", a => false).Service;
            var targetInfo = new ServiceDouble<ITargetInfo>().On("get_TerminalDescription", a => terminal).Service;
            var target = new ServiceDouble<ITargetService>().On("get_CurrentTargetInfo", a => targetInfo).Service;
            var provider = new AttributePropertyPageProvider(
                new LazyWrapper<IFeatureSecurityService>(() => null), new LazyWrapper<ITargetService>(() => target));
            var attributes = typeof(AlarmDistributorServer).GetCustomAttributes(typeof(PropertyPageAttribute), true);

            var active = (IEnumerable<PropertyPageAttribute>)typeof(AttributePropertyPageProvider)
                .GetMethod("GetActivePropertyPages", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(provider, new object[] { attributes });
            var pages = active.Select(a => a.TypeName.Split(',')[0]).OrderBy(n => n).ToList();

            Assert.Equal(new[]
            {
                "Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.PropertyPages.PrintSettingsPropertyPage",
                "Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.PropertyPages.TCPServerPropertyPage",
                "Peldevio.ApplicationFramework.Tools.Email.PropertyPages.EmailPropertyPage",
                "Peldevio.ApplicationFramework.Tools.SMS.PropertyPages.SMSPropertyPage",
            }, pages);
            Assert.Subset(IdeTypeNames(), new HashSet<string>(pages));
        }

        private static HashSet<string> IdeTypeNames()
        {
            using (var stream = File.OpenRead(typeof(AttributePropertyPageProvider).Assembly.Location))
            using (var peReader = new PEReader(stream))
            {
                var reader = peReader.GetMetadataReader();
                return new HashSet<string>(reader.TypeDefinitions.Select(reader.GetTypeDefinition)
                    .Select(type => reader.GetString(type.Namespace) + "." + reader.GetString(type.Name)));
            }
        }
    }
}
