using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Controls.TouchListBox;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Native;
using Peldevio.ApplicationFramework.Tools.Security;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;
using Control = System.Windows.Forms.Control;

namespace Tests.Security
{
    /// <summary>
    /// The domain login dialogs as they open, with the runtime's platform factory (their lists are its touch list
    /// boxes): on a screen with room for them, their list grows as much as the dialog; the domain login dialog opens
    /// with each caption above its own box; the users dialog and its wizard open with their picture, and the users
    /// dialog asks under the lock caption and then says the user is locked.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class DomainLoginDialogTests : IDisposable
    {
        /// <summary>
        /// The runtime's platform factory with the panel's touch list box, which a project without lists leaves out.
        /// </summary>
        private sealed class PlatformFactory : IPlatformFactoryService
        {
            private readonly IPlatformFactoryService runtime;

            public PlatformFactory(IPlatformFactoryService runtime)
            {
                this.runtime = runtime;
            }

            public T Create<T>() where T : class =>
                typeof(T) == typeof(ITouchListBox) ? (T)(object)new TouchListBoxControlCF()
                : typeof(T) == typeof(ICheckBoxCell) ? (T)(object)new CheckBoxCellCF() : runtime.Create<T>();
        }

        private readonly IToolManager toolManager;
        private readonly GlobalsBase previousGlobals = GlobalsBase.Instance;
        private readonly GlobalsBase globals;

        public DomainLoginDialogTests()
        {
            // The project's Globals, with its 800 x 480 screen (made before the tools: it starts a tool manager of its own).
            ServiceContainerCF.Instance.Clear();
            globals = new Peldevio.ApplicationFramework.Generated.Globals();
            toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                Start.RuntimeTool(typeof(NativeToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            var runtime = ServiceContainerCF.GetService<IPlatformFactoryService>();
            ServiceContainerCF.Instance.RemoveService(typeof(IPlatformFactoryService));
            ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), new PlatformFactory(runtime));
            ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), new SecurityManagerToolCF(null, null, null,
                new LazyWrapper<IMessageBoxServiceCF>(() => null), new LazyWrapper<IPasswordHashingService>(() => null)));
            ServiceContainerCF.Instance.AddService(typeof(IMessageBoxServiceCF), new ServiceDouble<IMessageBoxServiceCF>().Service);
        }

        public void Dispose()
        {
            Start.SetGlobals(previousGlobals);
            toolManager.Stop();
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// How much the dialog's list and its button grow on the project's 800 x 480 screen over one with no room.
        /// </summary>
        private Tuple<int, int> Growth(Func<DialogForm> open, string list, string button)
        {
            Start.SetGlobals(null);
            int listHeight, buttonTop;
            using (var small = open())
            {
                listHeight = Field<Control>(small, list).Height;
                buttonTop = Field<BaseObject>(small, button).Top;
            }

            Start.SetGlobals(globals);
            using (var large = open())
            {
                return Tuple.Create(Field<Control>(large, list).Height - listHeight, Field<BaseObject>(large, button).Top - buttonTop);
            }
        }

        [Fact]
        public void TheDomainGroupListGrowsAsMuchAsTheMappingDialog()
        {
            var group = new DomainLoginConfigurationSecurityGroup(new SecurityGroup("Administrators", SecurityGroups.Administrators));

            var growth = Growth(() => new DomainGroupMappingForm(group), "m_DomainGroupsListBox", "m_OkButton");

            Assert.True(growth.Item2 > 0);
            Assert.Equal(growth.Item2, growth.Item1);
        }

        [Fact]
        public void TheSecurityGroupListGrowsAsMuchAsTheDomainLoginWizard()
        {
            var growth = Growth(() => new DomainLoginConfigurationWizardForm(), "tthDomainTable", "btnNext");

            Assert.True(growth.Item2 > 0);
            Assert.Equal(growth.Item2, growth.Item1);
        }

        [Fact]
        public void TheDomainLoginDialogOpensWithEachCaptionAboveItsOwnBox()
        {
            var loginParams = new LoginParams { DomainLoginConfiguration = new DomainLoginConfiguration() };

            using (var form = new ActiveDirectoryLoginForm(loginParams, null))
            {
                Assert.True(Field<BaseObject>(form, "lblUserName").Top < Field<BaseObject>(form, "tbUserName").Top);
                Assert.True(Field<BaseObject>(form, "tbUserName").Top < Field<BaseObject>(form, "lblPassword").Top);
                Assert.True(Field<BaseObject>(form, "lblPassword").Top < Field<BaseObject>(form, "tbPassword").Top);
            }
        }

        /// <summary>
        /// A security service with the one user and a message box service that notes each message and answers yes.
        /// </summary>
        private static List<string> UseUsers(ISecurityUser user)
        {
            ServiceContainerCF.Instance.RemoveService(typeof(ISecurityServiceCF));
            ServiceContainerCF.Instance.AddService(typeof(ISecurityServiceCF), new ServiceDouble<ISecurityServiceCF>()
                .On("get_Users", args => new BindingList<ISecurityUser> { user })
                .On("get_CurrentUser", args => "admin")
                .On("get_Groups", args => new BindingList<ISecurityGroup>())
                .On("GetSecurityGroups", args => args[0] is string ? null : new List<ISecurityGroup>()).Service);
            var shown = new List<string>();
            ServiceContainerCF.Instance.RemoveService(typeof(IMessageBoxServiceCF));
            ServiceContainerCF.Instance.AddService(typeof(IMessageBoxServiceCF), new ServiceDouble<IMessageBoxServiceCF>()
                .On("Show", args => { shown.Add(args[1] + ": " + args[0]); return PeldevioDialogResult.Yes; }).Service);
            return shown;
        }

        [Fact]
        public void TheUsersDialogAndItsWizardOpenWithTheUserPicture()
        {
            UseUsers(new SecurityUser { Username = "op" });

            using (var form = new UsersForm())
            using (var wizard = new UsersWizardForm())
            {
                Assert.NotNull(Field<PictureCF>(form, "m_selectedUserPictureCF").CurrentBitmap);
                Assert.NotNull(Field<PictureCF>(wizard, "ImageControl").CurrentBitmap);
            }
        }

        [Fact]
        public void TheUsersDialogAsksUnderTheLockCaptionAndThenSaysTheUserIsLocked()
        {
            var user = new SecurityUser { Username = "op" };
            var shown = UseUsers(user);

            using (var form = new UsersForm())
            {
                Field<TouchListBoxHostCF>(form, "m_usersTouchListBoxHostCF").SelectedItem = user;
                form.GetType().GetMethod("OnLockButtonClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            }

            Assert.Equal(new[] { "Lock: Lock user op?", "Success: User op locked" }, shown);
        }
    }
}
