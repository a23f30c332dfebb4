using System;
using System.Linq;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces.Controls.CircularMeter;
using Peldevio.ApplicationFramework.Tools.Controls.CircularMeter;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    [Collection(ServiceContainerCollection.Name)]
    public class NeedleAppearanceIdeTests
    {
        /// <summary>
        /// The needle names the IDE's needle appearance tool registers for the Compact Framework are
        /// offered while a panel of that platform is the target; empty names are dropped.
        /// </summary>
        [Fact]
        public void TheIdeOffersTheNeedlesRegisteredForTheTargetsPlatform()
        {
            var terminal = new ServiceDouble<ITerminalDescription>().On("get_Platform", a => TargetPlatform.WindowsCE).Service;
            var targetInfo = new ServiceDouble<ITargetInfo>().On("get_TerminalDescription", a => terminal).Service;
            var targetService = new ServiceDouble<ITargetService>().On("get_CurrentTargetInfo", a => targetInfo).Service;
            ServiceContainerCF.Instance.RemoveService(typeof(ITargetService));
            ServiceContainerCF.Instance.AddService(typeof(ITargetService), targetService);
            try
            {
                var type = typeof(NeedleAppearanceToolIde).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Controls.CircularMeter.Private.NeedleAppearanceServiceIde");
                var service = (INeedleAppearanceServiceIde)Activator.CreateInstance(type, true);

                service.RegisterNeedleNames(DefaultNeedleRendererCF.SupportedNeedleNames.Concat(new[] { "" }), TargetPlatform.Cf);
                service.RegisterNeedleNames(new[] { "PcNeedle" }, TargetPlatform.Windows);

                Assert.Equal(DefaultNeedleRendererCF.SupportedNeedleNames, service.GetAllNeedles());
            }
            finally
            {
                ServiceContainerCF.Instance.RemoveService(typeof(ITargetService));
            }
        }
    }
}
