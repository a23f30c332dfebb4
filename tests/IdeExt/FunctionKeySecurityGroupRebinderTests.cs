using System.Windows.Forms;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security;
using Tests.Extensions;
using Xunit;
using FunctionKeyItem = Peldevio.ApplicationFramework.Controls.FunctionKey.FunctionKey;

namespace Tests.IdeExt
{
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class FunctionKeySecurityGroupRebinderTests
    {
        [Fact]
        public void RenamingAGroupRenamesItInTheKeysRequiredGroups_RemovingItDropsIt()
        {
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), new ServiceDouble<ISecurityServiceCF>().Service);
            try
            {
                var key = new FunctionKeyItem(Keys.F1);
                key.SecurityProperties.SecurityGroupsRequired = "Operators,Engineers";
                var rebinderType = typeof(SecurityManagerToolIde).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Security.CrossReferences.FunctionKeySecurityGroupCrossReferenceRebinder");
                var rebinder = (ICrossReferenceRebinder)System.Activator.CreateInstance(rebinderType, true);
                var item = new CrossReferenceItem("SecurityProperties.F1", "SecurityProperties.SecurityGroupsRequired", key.SecurityProperties.SecurityGroupsRequired);

                Assert.True(rebinder.CanRebind(item, "Name"));
                Assert.True(rebinder.Rebind(key, item, "Supervisors", "Operators"));
                Assert.Equal("Supervisors,Engineers", key.SecurityProperties.SecurityGroupsRequired);

                Assert.True(rebinder.Rebind(key, item, string.Empty, "Engineers"));
                Assert.Equal("Supervisors", key.SecurityProperties.SecurityGroupsRequired);
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }
    }
}
