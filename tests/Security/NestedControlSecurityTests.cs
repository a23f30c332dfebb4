using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security;
using Tests.CoreParts;
using Xunit;
using Form = Peldevio.ApplicationFramework.Controls.Controls.Form;

namespace Tests.Security
{
    /// <summary>
    /// Security on a screen's control that sits inside a panel: the security tool finds the control's groups
    /// under its screen's security extender, so with no user logged in a check box whose groups the user lacks
    /// and whose mode is Hide stays hidden when its visibility dynamics turn it on.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class NestedControlSecurityTests
    {
        [Fact]
        public void ACheckBoxInsideAPanelIsHiddenFromAUserOutsideItsSecurityGroups()
        {
            ServiceContainerCF.Instance.Clear();
            ISecurityServiceCF security = new SecurityManagerToolCF(null, null, null,
                new LazyWrapper<IMessageBoxServiceCF>(() => null), new LazyWrapper<IPasswordHashingService>(() => null));
            ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), security);
            using (var screen = new Form())
            {
                var panel = new PanelCF();
                var secured = new CheckBox();
                var open = new CheckBox();
                panel.Controls.Add(secured);
                panel.Controls.Add(open);
                screen.Controls.Add(panel);
                // The screen's security extender, handed to the security service as SecurityExtenderCF.RegisterSecurityExtender does.
                ISecurityExtenderCF extender = new SecurityExtenderCF();
                security.AddSecurityExtender(screen, extender);
                extender.SetSecurityGroupsRequired(secured, SecurityGroups.Administrators);
                extender.SetVisibilityOnAccessDenied(secured, VisibilityModes.Hide);
                screen.Show();

                // The check boxes' visibility tags go off and on again.
                foreach (var checkBox in new[] { secured, open })
                {
                    checkBox.VisibleDynamicsValue = false;
                    checkBox.VisibleDynamicsValue = true;
                }

                Assert.True(open.Visible);
                Assert.False(secured.Visible);
            }
        }
    }
}
