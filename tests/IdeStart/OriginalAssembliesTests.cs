using System;
using System.Linq;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.IdeStart;
using Peldevio.ApplicationFramework.Tools.SNTP;
using Xunit;

namespace Tests.IdeStart
{
    public class OriginalAssembliesTests
    {
        /// <summary>
        /// A root component names its designer "…, ToolsIde"; DesignerProjectItem.RootDesignerType
        /// hands that string to Type.GetType, which finds the designer in Ide once the start registered the map.
        /// </summary>
        [Fact]
        public void DesignerNamedByToolsIdeResolvesToTheIdeType()
        {
            OriginalAssemblies.Register();
            var name = typeof(SntpClientRootComponent).GetCustomAttributes(typeof(PeldevioDesignerAttribute), true)
                .OfType<PeldevioDesignerAttribute>().Single().DesignerTypeName;

            Assert.Equal(typeof(SntpClientRootDesigner), Type.GetType(name));
        }
    }
}
