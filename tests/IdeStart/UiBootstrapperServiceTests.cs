using Core.Api.Service;
using Peldevio.ApplicationFramework.IdeStart;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeStart
{
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class UiBootstrapperServiceTests
    {
        /// <summary>
        /// The welcome screen tool's Run starts the UI through the bootstrapper the start registered;
        /// the IDE's bootstrapper shows the welcome screen then (nothing else shows it at start).
        /// </summary>
        [Fact]
        public void StartUiShowsTheWelcomeScreen()
        {
            int shown = 0;
            var welcomeScreen = new ServiceDouble<IWelcomeScreenService>().On("ShowWelcomeScreen", args => { shown++; return null; }).Service;
            ServiceContainerCF.Instance.AddService(typeof(IWelcomeScreenService), welcomeScreen);
            ServiceContainerCF.Instance.AddService(typeof(IUiBootstrapperService), new UiBootstrapperService());
            try
            {
                ServiceContainerCF.GetService<IUiBootstrapperService>().StartUi();
                Assert.Equal(1, shown);
            }
            finally
            {
                ServiceContainerCF.Instance.RemoveService(typeof(IUiBootstrapperService));
                ServiceContainerCF.Instance.RemoveService(typeof(IWelcomeScreenService));
            }
        }
    }
}
