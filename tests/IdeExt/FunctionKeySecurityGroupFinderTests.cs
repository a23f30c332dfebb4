using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Security.CrossReferences;
using Tests.Extensions;
using Xunit;
using FunctionKeyItem = Peldevio.ApplicationFramework.Controls.FunctionKey.FunctionKey;

namespace Tests.IdeExt
{
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class FunctionKeySecurityGroupFinderTests
    {
        [Fact]
        public void KeyRequiringGroupsIsFoundAsAReferenceTheRebinderTakes_KeyWithoutGroupsIsNot()
        {
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), new ServiceDouble<ISecurityServiceCF>().Service);
            try
            {
                var container = new Container();
                var securedKey = new FunctionKeyItem(Keys.F1);
                var openKey = new FunctionKeyItem(Keys.F2);
                container.Add(securedKey, "F1");
                container.Add(openKey, "F2");
                securedKey.SecurityProperties.SecurityGroupsRequired = "Operators";
                securedKey.SecurityProperties.SecurityGroups = SecurityGroups.Administrators;

                var found = new List<ICrossReferenceItem>();
                var store = new ServiceDouble<ICrossReferenceContainerSignature>()
                    .On("AddReference", args => { found.Add((ICrossReferenceItem)args[0]); return null; })
                    .Service;
                var finder = new FunctionKeySecurityGroupCrossReferenceFinder();
                finder.FindReferences<object, object>(store, securedKey, null);
                finder.FindReferences<object, object>(store, openKey, null);

                var item = Assert.Single(found);
                Assert.Equal("SecurityProperties.F1", item.TargetFullName);
                Assert.Equal("Operators", item.SourceFullName);
                var rebinderType = typeof(SecurityManagerToolIde).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Security.CrossReferences.FunctionKeySecurityGroupCrossReferenceRebinder");
                var rebinder = (ICrossReferenceRebinder)System.Activator.CreateInstance(rebinderType, true);
                Assert.True(rebinder.CanRebind(item, "Name"));
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }
    }
}
