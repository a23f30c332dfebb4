/*
 * Edits a SecurityManager's users and groups in two grids, with a third tab that hosts a WPF
 * domain login view. InitializeView binds the designer's root SecurityManager to two binding
 * sources, Groups and Users, and then hooks list, property and validation events. It also loads
 * the saved grid layouts and builds the filtered combo-box editors that link users and groups.
 * Group list changes go through DesignerBindingSource_ListChanged, which refreshes the group
 * picker, switches adding on or off by enum availability, and either pushes renames into cross
 * references or reverts them, using the oldGroupNames cache shared between calls. User edits are
 * checked for duplicate names and password complexity, and Dispose saves the layouts once and
 * unhooks the handlers that InitializeView attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Security.Views;
using Core.Api.CrossReference;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Attributes;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// A view for the SecurityManager designer. It is used for creating,
    /// modifying and viewing security configurations.
    /// </summary>
    [HelpID("functions.html#security-function")]
    public partial class SecurityManagerDesignerView : CaptionDesignerViewBase
    {
        /// <summary>
        /// Mask text that gvUsers_CustomColumnDisplayText puts in every password cell in place of
        /// the stored value.
        /// </summary>
        private const string Nopassword = "********";
        /// <summary>
        /// Cross-reference type key, used both to fetch group references and to limit rename
        /// updates to that type.
        /// </summary>
        private const string SecurityGroup = "SecurityGroup";

        /// <summary>
        /// Each service is held as a lazy wrapper and read through Value only where it is used.
        /// </summary>
        private readonly ILazy<IDesignerViewControlService> designerViewControlService;
        private readonly ILazy<ISecurityFilteringServiceIde> securityFilteringServiceIde;
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
        private readonly ILazy<ISecurityServiceCF> securityService;
        private readonly ILazy<IProjectManager> projectManager;
        private readonly ILazy<ICrossReferenceRenameService> crossReferenceRenameService;
        private readonly ILazy<ICrossReferenceService> crossReferenceService;
        private readonly ILazy<IMessageBoxService> messageBoxService;
        /// <summary>
        /// Supplies the next free SecurityGroups value; a result of 0 is treated throughout as none
        /// being left.
        /// </summary>
        private readonly SecurityDesignerHelper securityDesignerHelper;

        /// <summary>
        /// Created in SetupCheckableCollectionColumnEditors; their DataSource is replaced with a
        /// new filtered list whenever the group or user list changes.
        /// </summary>
        private CheckableCollectionColumnEditor.SecurityGroupComboBoxEdit securityGroupComboBoxEdit;
        private CheckableCollectionColumnEditor.SecurityUserComboBoxEdit securityUserComboBoxEdit;
        /// <summary>
        /// The designer's root component, or null when the root is not a SecurityManager, in which
        /// case InitializeView stops before any manager handlers are attached.
        /// </summary>
        private SecurityManager securityManager;
        /// <summary>
        /// Guards only the layout save in UnloadLayoutOnceOnDispose; it is not checked anywhere
        /// else.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Maps each group's enum value to its name as of the last list change; GroupChanged
        /// compares against it to detect a rename.
        /// </summary>
        private Dictionary<SecurityGroups, string> oldGroupNames = new Dictionary<SecurityGroups, string>();

        private IContainer components;
        private XtraTabControl xtraTabControl;
        private XtraTabPage tabPageUsersGroups;
        private XtraTabPage xtraTabPageUsers;
        private XtraTabPage xtraTabPageDomainLogin;
        private DesignerViewControl designerViewControlGroups;
        private PeldevioGridControl grdGroups;
        private PeldevioGridControl grdUsers;
        private BindingSource securityUserBindingSource;
        private DesignerViewControl designerViewControlUsers;
        private PeldevioGridCellSelectionView grdvUsersView;
        private PeldevioGridColumn colUsername;
        private PeldevioGridColumn colPassword;
        private PeldevioGridColumn colDescription;
        private PeldevioGridColumn colUserGroups;
        private PeldevioGridCellSelectionView grdvGroupsView;
        private PeldevioGridColumn DesignerView_GroupName;
        private PeldevioGridColumn SecurityGroupColumnEditUsers;
        private PeldevioGridColumn colGroupDefault;
        private PeldevioGridColumn colUserEnabled;
        private PeldevioGridColumn colGroupEnabled;
        private PeldevioGridColumn colUserLocked;
        private RepositoryItemCheckEdit repositoryItemCheckEditGroupDefault;
        private RepositoryItemCheckEdit repositoryItemCheckEditUserEnabled;
        private RepositoryItemCheckEdit repositoryItemCheckEditGroupEnabled;
        private RepositoryItemCheckEdit repositoryItemCheckEditUserLocked;
        private ElementHost domainLoginElementHost;
        /// <summary>
        /// Typed as a WPF UserControl because it lives inside domainLoginElementHost rather than as
        /// a Windows Forms control.
        /// </summary>
        private System.Windows.Controls.UserControl domainLoginView;

        /// <summary>
        /// Constructs a new instance using dependency injection.
        /// </summary>
        public SecurityManagerDesignerView()
            : this(
                ServiceContainerCF.GetServiceLazy<IDesignerViewControlService>(),
                ServiceContainerCF.GetServiceLazy<ISecurityFilteringServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                ServiceContainerCF.GetServiceLazy<ISecurityServiceCF>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                ServiceContainerCF.GetServiceLazy<ICrossReferenceRenameService>(),
                ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxService>())
        {
        }

        /// <summary>
        /// Constructs a new instance using dependency injection.
        /// </summary>
        /// <param name="designerViewControlService">The designer view control service.</param>
        /// <param name="securityFilteringServiceIde">The security filtering service used for filtering combo box.</param>
        /// <param name="securityService">The security service.</param>
        /// <param name="featureSecurityServiceIde">The feature security service.</param>
        /// <param name="projectManager">The project manager.</param>
        /// <param name="crossReferenceRenameService">The cross reference rename service.</param>
        /// <param name="crossReferenceService">The cross reference service.</param>
        /// <param name="messageBoxService">The message box service.</param>
        public SecurityManagerDesignerView(
            ILazy<IDesignerViewControlService> designerViewControlService,
            ILazy<ISecurityFilteringServiceIde> securityFilteringServiceIde,
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
            ILazy<ISecurityServiceCF> securityService,
            ILazy<IProjectManager> projectManager,
            ILazy<ICrossReferenceRenameService> crossReferenceRenameService,
            ILazy<ICrossReferenceService> crossReferenceService,
            ILazy<IMessageBoxService> messageBoxService)
        {
            // Creates the controls before the services are stored; nothing in InitializeComponent
            // reads the services.
            InitializeComponent();

            this.securityFilteringServiceIde = securityFilteringServiceIde;
            this.securityService = securityService;
            this.designerViewControlService = designerViewControlService;
            // The helper is created here rather than injected, so each view has its own instance.
            this.securityDesignerHelper = new SecurityDesignerHelper();
            this.projectManager = projectManager;
            this.crossReferenceRenameService = crossReferenceRenameService;
            this.crossReferenceService = crossReferenceService;
            this.featureSecurityServiceIde = featureSecurityServiceIde;
            this.messageBoxService = messageBoxService;
        }

        /// <summary>
        /// Initializes view.
        /// </summary>
        protected override void InitializeView()
        {
            // Runs the base setup first; the rest of this method reads DesignerHost and
            // DesignerBindingSource.
            base.InitializeView();

            // The view does nothing unless the designer's root is a SecurityManager; in that case
            // no handlers are attached.
            securityManager = DesignerHost.RootComponent as SecurityManager;
            if (securityManager == null)
            {
                return;
            }

            // Adding a user stamps it with the project Guid, and every change to the users
            // refreshes the user picker.
            securityManager.Users.ListChanged += Users_ListChanged;
            securityManager.PropertyChanged += SecurityManager_PropertyChanged;

            // The group grid goes through the base DesignerBindingSource, bound to the manager's
            // Groups member.
            DesignerBindingSource.DataSource = securityManager;
            DesignerBindingSource.DataMember = "Groups";

            // Adding starts out allowed; EnsureSecurityGroupEnumsArePersistent can turn it off
            // later, after a group is added or deleted.
            DesignerBindingSource.AllowNew = true;

            // Supplies each new group with the next free enum value.
            DesignerBindingSource.AddingNew += DesignerBindingSource_AddingNew;

            DesignerBindingSource.ListChanged += DesignerBindingSource_ListChanged;

            // This handler can cancel a removal by setting e.Cancel.
            securityManager.GroupRemoving += SecurityManager_GroupRemoving;

            grdGroups.DataSource = DesignerBindingSource;

            // Button states are set only for the users control.
            designerViewControlService.Value.SetButtonStates(designerViewControlUsers);
            designerViewControlUsers.SettingsButton.Click += SettingsButtonClick;

            // The user grid is bound to Users, and AddingNew gives each new row a unique default
            // name.
            securityUserBindingSource.DataSource = securityManager;
            securityUserBindingSource.DataMember = "Users";
            securityUserBindingSource.AllowNew = true;
            securityUserBindingSource.AddingNew += SecurityUserBindingSource_AddingNew;

            designerViewControlGroups.InitializeDataGridView(DesignerBase);
            designerViewControlUsers.InitializeDataGridView(DesignerBase);

            // The handlers hang on each column's View, so they fire for every column's editor;
            // each handler therefore checks the focused column itself.
            colUsername.View.ValidatingEditor += UsernameValidatingEditor;
            DesignerView_GroupName.View.ValidatingEditor += GroupNameValidatingEditor;
            colPassword.View.ValidatingEditor += PasswordValidatingEditor;
            // Switching tabs refreshes the grid on the tab being shown.
            xtraTabControl.SelectedPageChanged += XtraTabControlSelectedPageChanged;

            // Layouts are keyed by the view's Name and saved again in UnloadLayoutOnceOnDispose,
            // so renaming the control orphans earlier saved layouts.
            grdvGroupsView.LoadLayout(GroupsViewLayoutKey);
            grdvUsersView.LoadLayout(DetailViewLayoutKey);

            // Together with the level-tree clear below, this makes the user grid show flat rows
            // with no detail tabs.
            grdvUsersView.OptionsDetail.EnableMasterViewMode = false;
            grdvUsersView.OptionsDetail.ShowDetailTabs = false;

            // Clearing the level tree removes any detail level for grdUsers, together with the
            // master-view settings turned off above.
            grdUsers.LevelTree.Nodes.Clear();
            // Sorting is turned off on the two collection-valued columns.
            InitializeGridContols();

            // Must come after securityManager is set, since both editors are filled from its Users
            // and Groups.
            SetupCheckableCollectionColumnEditors();
            // Applies the current IsSecurityActive state once; later changes arrive through
            // SecurityManager_PropertyChanged.
            UpdateSecurityActiveState();

            // The help handlers attached here are removed by DisconnectContextualHelp during
            // Dispose.
            ConfigureContextualHelp();
            // Seed the rename cache with the names as loaded; GroupChanged needs it before the
            // first edit.
            oldGroupNames = CreateCachedGroupNamesDictionary();
        }

        /// <summary>
        /// Disables sorting on the group grid's Users column and on the user grid's column whose
        /// FieldName is "Group" (colUserGroups); if no column has that field name, the lookup
        /// returns null and that step is skipped.
        /// </summary>
        private void InitializeGridContols()
        {
            SecurityGroupColumnEditUsers.OptionsColumn.AllowSort = DefaultBoolean.False;
            PeldevioGridColumn column = grdvUsersView.Columns.FirstOrDefault(col => col.FieldName == "Group") as PeldevioGridColumn;
            if (column != null)
            {
                column.OptionsColumn.AllowSort = DefaultBoolean.False;
            }
        }

        /// <summary>
        /// The user picker goes on the group grid's Users column and the group picker on the user
        /// grid's Group column, so each grid edits its link to the other list through a checkable
        /// combo box.
        /// </summary>
        private void SetupCheckableCollectionColumnEditors()
        {
            securityUserComboBoxEdit = new CheckableCollectionColumnEditor.SecurityUserComboBoxEdit
            {
                DataSource = GetFilteredSecurityUsersFrom(securityManager.Users),
            };

            securityGroupComboBoxEdit = new CheckableCollectionColumnEditor.SecurityGroupComboBoxEdit
            {
                DataSource = GetFilteredSecurityGroupFrom(securityManager.Groups)
            };
            SecurityGroupColumnEditUsers.ColumnEdit = securityUserComboBoxEdit;
            PeldevioGridColumn groupColumn = grdvUsersView.Columns.FirstOrDefault(c => c.FieldName == "Group") as PeldevioGridColumn;
            if (groupColumn != null)
            {
                groupColumn.ColumnEdit = securityGroupComboBoxEdit;
            }
        }

        /// <summary>
        /// Returns a new List, a snapshot that does not follow later changes to the groups; callers
        /// therefore reassign DataSource whenever the groups change.
        /// </summary>
        private List<ISecurityGroup> GetFilteredSecurityGroupFrom(IEnumerable<ISecurityGroup> securityGroups)
        {
            IEnumerable<Func<ISecurityGroup, bool>> securityGroupFilters =
                securityFilteringServiceIde.Value.SecurityGroupFilter.Filters.Where(f => f.IsActive).Select(f => f.Filter);

            // Only active filters apply, and a group must pass all of them; with no active filters
            // every group is kept.
            return securityGroups.WhereAll(securityGroupFilters).ToList();
        }

        /// <summary>
        /// Works like GetFilteredSecurityGroupFrom, using the user filter set; the result is also a
        /// snapshot list.
        /// </summary>
        private List<ISecurityUser> GetFilteredSecurityUsersFrom(IEnumerable<ISecurityUser> securityUser)
        {
            IEnumerable<Func<ISecurityUser, bool>> securityUserFilters =
                securityFilteringServiceIde.Value.SecurityUserFilter.Filters.Where(f => f.IsActive).Select(f => f.Filter);

            return securityUser.WhereAll(securityUserFilters).ToList();
        }

        private void Users_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // Stamping happens only when the sender is a BindingList of ISecurityUser; for any
                // other sender the picker is still refreshed below.
                BindingList<ISecurityUser> list = sender as BindingList<ISecurityUser>;
                if (list != null)
                {
                    // The project manager is looked up from the container on each add, not taken
                    // from the injected projectManager, and a null result skips stamping.
                    IProjectManager manager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
                    if (manager != null)
                    {
                        if (manager.Project != null)
                        {
                            // New users are stamped with the open project's Guid; with no project
                            // manager or project open, the user is left unstamped.
                            list[e.NewIndex].ProjectGuid = manager.Project.Guid;
                        }
                    }
                }
            }

            // The user picker is rebuilt on every change to the user list, not only on adds, so
            // its filtered list always follows the current users.
            securityUserComboBoxEdit.DataSource = GetFilteredSecurityUsersFrom(securityManager.Users);
        }

        /// <summary>
        /// Paired with DisconnectContextualHelp, which removes the same two handlers.
        /// </summary>
        private void ConfigureContextualHelp()
        {
            xtraTabPageUsers.HelpRequested += UsersTabPage_HelpRequested;
            tabPageUsersGroups.HelpRequested += GroupsTabPage_HelpRequested;
        }

        private void DisconnectContextualHelp()
        {
            xtraTabPageUsers.HelpRequested -= UsersTabPage_HelpRequested;
            tabPageUsersGroups.HelpRequested -= GroupsTabPage_HelpRequested;
        }

        /// <summary>
        /// Groups and users use different format constants, so the two grids' layouts are stored
        /// under separate keys for the same view Name.
        /// </summary>
        private string GroupsViewLayoutKey
        {
            get { return string.Format(Core.Api.Constants.DesignerLayoutKey, Name); }
        }

        private string DetailViewLayoutKey
        {
            get { return string.Format(Core.Api.Constants.DesignerDetailLayoutKey, Name); }
        }

        private void SettingsButtonClick(object sender, EventArgs e)
        {
            // Passing null opens the settings without a specific property.
            ShowPropertySettings(null);
        }

        /// <summary>
        /// Adds and deletes share GroupChangedAdded; any other change type, such as a reset or a
        /// move, only rebuilds the cache below.
        /// </summary>
        private void DesignerBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                case ListChangedType.ItemDeleted:
                    GroupChangedAdded(e);
                    break;
                case ListChangedType.ItemChanged:
                    GroupChanged(e);
                    break;
            }

            // The cache is rebuilt after every list change, rename included, so the next rename
            // compares against the name as it is now.
            oldGroupNames = CreateCachedGroupNamesDictionary();
        }

        /// <summary>
        /// Handles a rename in the group grid. Example: a group whose cached name is "Admins" is
        /// edited to "Admin"; the enum key finds "Admins", the names differ, and then either every
        /// reference to "Admins" becomes "Admin" and the project is saved, or GroupName is set back
        /// to "Admins".
        /// </summary>
        private void GroupChanged(ListChangedEventArgs e)
        {
            // NewIndex indexes the service's group list, not the binding source, so an index
            // outside that list is ignored rather than throwing.
            if (e.NewIndex < 0 || e.NewIndex >= securityService.Value.Groups.Count)
            {
                return;
            }

            // The changed group is read from the security service's list by index, while the cache
            // was built from securityManager.Groups.
            var changedGroup = securityService.Value.Groups[e.NewIndex];

            string oldGroupName;
            // Groups are matched by their SecurityGroups enum value, which stays the same across a
            // rename; a group missing from the cache has no old name to compare against.
            if (!oldGroupNames.TryGetValue(changedGroup.Group, out oldGroupName))
            {
                return;
            }

            string newGroupName = changedGroup.GroupName;
            if (newGroupName == oldGroupName)
            {
                return;
            }

            // A rename reaches project references only when the service agrees; otherwise the grid
            // edit is reverted to the cached old name, so references never point at a name that no
            // longer exists.
            if (crossReferenceRenameService.Value.NameShouldBeUpdated<ICrossReferenceItem>(oldGroupName, GetCrossReferencesOf, new[] { SecurityGroup }))
            {
                crossReferenceRenameService.Value.UpdateNameByCrossReferences<ICrossReferenceItem>(oldGroupName, newGroupName, GetCrossReferencesOf, new[] { SecurityGroup });
                // The project is saved right after references are rewritten, so the rename and its
                // reference updates are saved together.
                projectManager.Value.EnsureProjectSaved(null);
                return;
            }

            // Writing the old name back raises ItemChanged again; that pass finds the cached name
            // equal to the current one and returns early, so it does not loop.
            changedGroup.GroupName = oldGroupName;
        }

        /// <summary>
        /// Asks before a group removal and clears the removed name from cross references;
        /// cancelling through e.Cancel keeps the group in the list.
        /// </summary>
        private void SecurityManager_GroupRemoving(object sender, ObjectEventArgs<ISecurityGroup> e)
        {
            // The handler itself is frame 0, so frame 3 is taken to be the method that started the
            // removal; if the call chain between them gains or loses a level, this check stops
            // matching and the prompt appears for grid deletes too.
            StackFrame frame = new StackTrace().GetFrame(3);
            // The frame is null when the call stack is shallower than four frames, and GetMethod
            // can give null; either way the name is null, so the dialog is shown.
            string callingMethodName = frame == null
                ? null
                : (frame.GetMethod() == null ? null : frame.GetMethod().Name);

            // Deletes started from the grid's DeleteSelected skip the confirmation dialog and the
            // cross-reference update, and the removal goes ahead uncancelled.
            if (callingMethodName == "DeleteSelected")
            {
                return;
            }

            // OK is passed as the default dialog result.
            PeldevioDialogResult res = messageBoxService.Value.Show(TextsIde.SecurityGroupRemovalInfo,
                TextsIde.SecurityGroupRemovalInfoTitle, PeldevioMessageBoxButtons.OKCancel, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);

            // The removal is cancelled unless the user confirms and the cross-reference service
            // agrees that references should be updated; pressing Cancel or declining the update
            // both keep the group.
            bool cancel = true;

            if (res == PeldevioDialogResult.OK)
            {
                // e.Object is the group about to be removed, so its name is still readable here.
                string removedGroupName = e.Object.GroupName;

                if (crossReferenceRenameService.Value.NameShouldBeUpdated<ICrossReferenceItem>(removedGroupName, GetCrossReferencesOf, new[] { SecurityGroup }))
                {
                    cancel = false;
                    // An empty new name clears the removed group's name from every reference that
                    // still points to it.
                    crossReferenceRenameService.Value.UpdateNameByCrossReferences<ICrossReferenceItem>(removedGroupName, string.Empty, GetCrossReferencesOf, new[] { SecurityGroup });
                } 
            }

            if (cancel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs for group adds and deletes: a delete also makes every user raise a change
        /// notification, then both cases update add-row availability and rebuild the group picker.
        /// </summary>
        private void GroupChangedAdded(ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                ProjectModified();
            }

            EnsureSecurityGroupEnumsArePersistent();

            // Guards the picker refresh when the manager or its Groups is null.
            if (securityManager?.Groups != null)
            {
                securityGroupComboBoxEdit.DataSource = GetFilteredSecurityGroupFrom(securityManager.Groups);
            }
        }

        /// <summary>
        /// Returns references of the SecurityGroup type whose SourceFullName lists this group.
        /// SourceFullName is split on the separator and each part is trimmed, so a part " Users "
        /// matches "Users"; the match is exact and case-sensitive, so "users" does not match.
        /// </summary>
        private IEnumerable<ICrossReferenceItem> GetCrossReferencesOf(string groupName)
        {
            return crossReferenceService.Value
                .GetReferences<ICrossReferenceItem>(new[] { SecurityGroup })
                .Where(item => item.SourceFullName.Split(Constants.CrossReferenceSeperator).Any(name => name.Trim() == groupName));
        }

        /// <summary>
        /// ToDictionary throws if two groups share the same SecurityGroups value, so each group
        /// must keep a distinct enum value.
        /// </summary>
        private Dictionary<SecurityGroups, string> CreateCachedGroupNamesDictionary()
        {
            return securityManager.Groups.ToDictionary(item => item.Group, item => item.GroupName);
        }

        /// <summary>
        /// Called only after a group is deleted.
        /// </summary>
        private void ProjectModified()
        {
            foreach (ISecurityUser user in securityManager.Users)
            {
                // Assigning the property to itself is done only for its side effect of raising a
                // change notification after a group is deleted; the value itself is unchanged.
                user.SecurityGroups = user.SecurityGroups;
            }
        }

        /// <summary>
        /// The new group is named after its enum value via ToString, so a fresh group's name is the
        /// enum member's name.
        /// </summary>
        private void DesignerBindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            // A result of 0 means no free enum value is left; e.NewObject then stays null and the
            // binding source's default object creation applies.
            SecurityGroups securityGroup = securityDesignerHelper.GetNextSecurityGroupsEnum();

            if (securityGroup != 0)
            {
                e.NewObject = new SecurityGroup(securityGroup.ToString(), securityGroup);
            }
        }

        /// <summary>
        /// Rejects a username that another user already has, with a grid cell error.
        /// </summary>
        private void UsernameValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            // The filter row is skipped, so typing a name that already exists there is not
            // rejected as a duplicate.
            if (ReferenceEquals(grdUsers.GridView.FocusedColumn, colUsername)
                && !grdUsers.GridView.IsFilterRow(grdUsers.GridView.FocusedRowHandle))
            {
                // Current is the user row being edited; with no current user, the value is
                // accepted.
                var user = securityUserBindingSource.Current as ISecurityUser;
                if (user == null)
                {
                    return;
                }

                // The current name is excluded from the duplicate check, so confirming a cell
                // without changing it never fails. The comparison is exact and case-sensitive.
                string name = (string) e.Value;
                if (name != user.Username && IsUserNameUsed(name))
                {
                    e.ErrorText = TextsIde.UserNameAlreadyExists;
                    e.Valid = false;
                }
            }
        }

        /// <summary>
        /// Applies the same rule as UsernameValidatingEditor to group names: the row's current name
        /// is excluded and the comparison is exact and case-sensitive.
        /// </summary>
        private void GroupNameValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            if (ReferenceEquals(grdGroups.GridView.FocusedColumn, DesignerView_GroupName)
                && !grdGroups.GridView.IsFilterRow(grdGroups.GridView.FocusedRowHandle))
            {
                var group = DesignerBindingSource.Current as ISecurityGroup;
                if (group == null)
                {
                    return;
                }

                string name = (string)e.Value;
                if (name != group.GroupName && IsGroupNameUsed(name))
                {
                    e.ErrorText = TextsIde.GroupNameAlreadyExists;
                    e.Valid = false;
                }
            }
        }

        /// <summary>
        /// Checks a new password against the manager's complexity rules while the cell is being
        /// edited, before the value is committed.
        /// </summary>
        private void PasswordValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            if (!ReferenceEquals(grdUsers.GridView.FocusedColumn, colPassword)
                || grdUsers.GridView.IsFilterRow(grdUsers.GridView.FocusedRowHandle))
            {
                return;
            }

            // Only rows holding an ISecurityUser are checked; the user object itself is not used
            // here.
            if (!(securityUserBindingSource.Current is ISecurityUser))
            {
                return;
            }

            var valueToValidate = e.Value as string;
            // An empty value is accepted without the complexity check.
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return;
            }

            try
            {
                // Each validation uses a new checker built from the current security manager, so
                // rule changes take effect on the next edit.
                var checker = new PasswordComplexity(securityManager, null);
                // A failing password throws PasswordComplexityNotMetException, whose message
                // becomes the cell error; any other exception is not caught here.
                checker.AssertPasswordCriteria(valueToValidate);

                e.Valid = true;
            }
            catch (PasswordComplexityNotMetException ex)
            {
                e.ErrorText = ex.Message;
                e.Valid = false;
            }
        }

        /// <summary>
        /// Scans all groups with an exact, case-sensitive comparison.
        /// </summary>
        private bool IsGroupNameUsed(string name)
        {
            return securityManager.Groups.Any(existingGroup => existingGroup.GroupName == name);
        }

        private void GroupsTabPage_HelpRequested(object sender, HelpEventArgs e)
        {
            ShowContextualHelp(HelpParts.SecurityGroupsViewGrid);
        }

        private void UsersTabPage_HelpRequested(object sender, HelpEventArgs e)
        {
            ShowContextualHelp(HelpParts.SecurityConfigurationUsersViewGrid);
        }

        private void EnsureSecurityGroupEnumsArePersistent()
        {
            // When every group enum value is in use, the new-item row is hidden and adding is
            // blocked, so no group can be created without an enum value. Adding is turned back on
            // once a value frees up.
            if (securityDesignerHelper.GetNextSecurityGroupsEnum() == 0)
            {
                // Hiding the new-item row and clearing AllowNew together stop both the grid row
                // and the binding source from adding.
                grdvGroupsView.OptionsView.NewItemRowPosition = NewItemRowPosition.None;
                DesignerBindingSource.AllowNew = false;
                return;
            }

            DesignerBindingSource.AllowNew = true;
        }

        private string GetNewSecurityUserName()
        {
            string username;

            var i = 1;
            // Tries User1, User2, and so on, returning the first unused name; with User1 and User2
            // taken it returns User3.
            do
            {
                // The post-increment makes the first try User1, then User2, and so on.
                username = String.Format("User{0}", i++);
            } while (IsUserNameUsed(username));
            return username;
        }

        /// <summary>
        /// Scans all users with an exact comparison, so "user1" and "User1" count as different
        /// names.
        /// </summary>
        private bool IsUserNameUsed(string name)
        {
            return securityManager.Users.Any(existingUser => existingUser.Username == name);
        }

        #region IPaneContentCF

        /// <summary>
        /// ContextMenuStrip which will be shown for the active content. If ContextMenuStrip is null,
        /// no context menu is assigned to the active content.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            // Picks the menu of whichever designer control sits on the selected tab page.
            get
            {
                DesignerViewControl designer = null;
                // The context menu follows the selected tab; the domain login tab hosts neither
                // control, so it gets no menu.
                if (xtraTabControl.SelectedTabPage.Controls.Contains(designerViewControlUsers))
                {
                    designer = designerViewControlUsers;
                }
                else if (xtraTabControl.SelectedTabPage.Controls.Contains(designerViewControlGroups))
                {
                    designer = designerViewControlGroups;
                }

                if (designer == null)
                {
                    return null;
                }

                return designer.ContextMenuStrip;
            }
        }

        /// <summary>
        /// Runs after any cell change in the user grid. The cast assumes the view's DataSource is a
        /// BindingSource. Example: typing a new password calls ChangePassword with the row's
        /// username and that password, then sets Password to null; a change to another cell finds
        /// Password already null or empty and does nothing.
        /// </summary>
        private void gvUsers_ColumnChanged(object sender, CellValueChangedEventArgs e)
        {
            var user = ((BindingSource)((PeldevioGridCellSelectionView)sender).DataSource).Current as ISecurityUser;
            if (user != null)
            {
                // A non-empty password is handed to the security service straight away and then
                // cleared from the user object, so the grid keeps no plain-text password and shows
                // the mask text in its place.
                if (!string.IsNullOrEmpty(user.Password))
                {
                    // The password change goes through ISecurityService taken from the container,
                    // not through the injected securityService.
                    ServiceContainerCF.GetService<ISecurityService>().ChangePassword(user.Username, user.Password);
                    user.Password = null;
                }
            }
        }

        private void gvUsers_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Columns are matched by Name, not by reference.
            if (e.Column.Name == colPassword.Name)
            {
                // The password cell always shows the same mask, whatever is stored and even when
                // the value is empty.
                e.DisplayText = Nopassword;
            }
        }

        private void DesignerBindingSource_ImportSecurityConfiguration(object sender, EventArgs e)
        {
            // Import and export both use the manager with the project as their location.
            securityManager.ImportUsers(ExportLocation.Project);   
        }

        private void DesignerBindingSource_ExportSecurityConfiguration(object sender, EventArgs e)
        {
            securityManager.ExportUsers(ExportLocation.Project);
        }

        private void SecurityManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the IsSecurityActive property triggers an update; other property changes are
            // ignored.
            if (e.PropertyName == "IsSecurityActive")
            {
                UpdateSecurityActiveState();
            }
        }

        /// <summary>
        /// Each column's View is checked before unhooking because Dispose can run after a failed or
        /// partial InitializeView; the manager handlers are unhooked only if a SecurityManager was
        /// bound.
        /// </summary>
        private void FreeEventHandlers()
        {
            if (securityManager != null)
            {
                securityManager.Users.ListChanged -= Users_ListChanged;
                securityManager.PropertyChanged -= SecurityManager_PropertyChanged;
                securityManager.GroupRemoving -= SecurityManager_GroupRemoving;
            }
            // Removing a delegate that was never added does nothing in C#, so these lines are
            // harmless after an early return from InitializeView.
            DesignerBindingSource.AddingNew -= DesignerBindingSource_AddingNew;
            DesignerBindingSource.ListChanged -= DesignerBindingSource_ListChanged;
            securityUserBindingSource.AddingNew -= SecurityUserBindingSource_AddingNew;
            
            if (colUsername?.View != null)
            {
                colUsername.View.ValidatingEditor -= UsernameValidatingEditor;
            }

            if (DesignerView_GroupName?.View != null)
            {
                DesignerView_GroupName.View.ValidatingEditor -= GroupNameValidatingEditor;
            }

            if (colPassword?.View != null)
            {
                colPassword.View.ValidatingEditor -= PasswordValidatingEditor;
            }

            // Both handlers are removed whether or not InitializeView attached them.
            xtraTabControl.SelectedPageChanged -= XtraTabControlSelectedPageChanged;
            designerViewControlUsers.SettingsButton.Click -= SettingsButtonClick;
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">True if currently disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // Layouts are saved before the disposing check, so they are written on either Dispose
            // path, and the flag stops them being saved twice.
            UnloadLayoutOnceOnDispose();

            // Handlers, components and help hooks are released only on an explicit Dispose, not
            // when running from a finalizer.
            if (disposing)
            {
                FreeEventHandlers();

                if (components != null)
                {
                    components.Dispose();
                }

                // Help handlers are detached after the components are disposed.
                DisconnectContextualHelp();
            }

            // The base cleanup runs last, after this view's own cleanup.
            base.Dispose(disposing);
        }

        /// <summary>
        /// The flag is set before saving, so even if SaveLayout throws, a later Dispose call does
        /// not try again.
        /// </summary>
        private void UnloadLayoutOnceOnDispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;

            grdvGroupsView.SaveLayout(GroupsViewLayoutKey);
            grdvUsersView.SaveLayout(DetailViewLayoutKey);
        }

        #endregion

        #region Grid Configuration

        /// <summary>
        /// Selecting any other page, such as domain login, refreshes nothing.
        /// </summary>
        private void XtraTabControlSelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // The grid is refreshed when its tab is shown so that edits made through the other tab
            // are displayed.
            if (ReferenceEquals(e.Page, tabPageUsersGroups))
            {
                grdGroups.RefreshDataSource();
            }
            else if (ReferenceEquals(e.Page, xtraTabPageUsers))
            {
                grdUsers.RefreshDataSource();
            }
        }

        private void SecurityUserBindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            // Every new user row gets a unique default name, so the duplicate-name check never
            // fails on a fresh row.
            ISecurityUser newSecurityUser = new SecurityUser();

            // The name comes from GetNewSecurityUserName, which skips every name already in Users.
            newSecurityUser.Username = GetNewSecurityUserName();

            e.NewObject = newSecurityUser;
        }

        #endregion

        /// <summary>
        /// Creates and wires all controls: three tab pages with the users page selected first, two
        /// grids with one cell-selection view each, and the WPF domain login view inside an
        /// ElementHost. The user grid is bound to securityUserBindingSource here, while the group
        /// grid gets its DataSource in InitializeView. The user view's CellValueChanged and
        /// CustomColumnDisplayText and the import and export clicks are hooked here rather than in
        /// InitializeView.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SecurityManagerDesignerView));
            xtraTabControl = new XtraTabControl();
            xtraTabPageUsers = new XtraTabPage();
            grdUsers = new PeldevioGridControl(components);
            securityUserBindingSource = new BindingSource(components);
            grdvUsersView = new PeldevioGridCellSelectionView();
            colUserEnabled = new PeldevioGridColumn();
            repositoryItemCheckEditUserEnabled = new RepositoryItemCheckEdit();
            repositoryItemCheckEditUserLocked = new RepositoryItemCheckEdit();
            colUsername = new PeldevioGridColumn();
            colPassword = new PeldevioGridColumn();
            colDescription = new PeldevioGridColumn();
            colUserGroups = new PeldevioGridColumn();
            colUserLocked = new PeldevioGridColumn();
            designerViewControlUsers = new DesignerViewControl("SecurityUsers", control =>
            {
                control.ShowSettingsButton = true;
                control.ShowImportExportButtons = true;
            });
            tabPageUsersGroups = new XtraTabPage();
            grdGroups = new PeldevioGridControl(components);
            grdvGroupsView = new PeldevioGridCellSelectionView();
            colGroupEnabled = new PeldevioGridColumn();
            repositoryItemCheckEditGroupEnabled = new RepositoryItemCheckEdit();
            DesignerView_GroupName = new PeldevioGridColumn();
            SecurityGroupColumnEditUsers = new PeldevioGridColumn();
            colGroupDefault = new PeldevioGridColumn();
            repositoryItemCheckEditGroupDefault = new RepositoryItemCheckEdit();
            designerViewControlGroups = new DesignerViewControl();
            domainLoginElementHost = new ElementHost();
            domainLoginView = new DomainLoginView();
            xtraTabPageDomainLogin = new XtraTabPage();
            ((ISupportInitialize)xtraTabControl).BeginInit();
            xtraTabControl.SuspendLayout();
            xtraTabPageUsers.SuspendLayout();
            ((ISupportInitialize)grdUsers).BeginInit();
            ((ISupportInitialize)securityUserBindingSource).BeginInit();
            ((ISupportInitialize)grdvUsersView).BeginInit();
            ((ISupportInitialize)repositoryItemCheckEditUserEnabled).BeginInit();
            ((ISupportInitialize)repositoryItemCheckEditUserLocked).BeginInit();
            tabPageUsersGroups.SuspendLayout();
            ((ISupportInitialize)grdGroups).BeginInit();
            ((ISupportInitialize)grdvGroupsView).BeginInit();
            ((ISupportInitialize)repositoryItemCheckEditGroupEnabled).BeginInit();
            ((ISupportInitialize)repositoryItemCheckEditGroupDefault).BeginInit();
            xtraTabPageDomainLogin.SuspendLayout();
            ((ISupportInitialize)domainLoginView).BeginInit();
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.Font;
            AutoScaleDimensions = CurrentAutoScaleDimensions;
            //
            // xtraTabControl
            //
            resources.ApplyResources(xtraTabControl, "xtraTabControl");
            xtraTabControl.Name = "xtraTabControl";
            xtraTabControl.SelectedTabPage = xtraTabPageUsers;
            xtraTabControl.TabPages.AddRange(new XtraTabPage[] { xtraTabPageUsers, tabPageUsersGroups });
            xtraTabControl.TabPages.Add(xtraTabPageDomainLogin);
            //
            // xtraTabPageDomainLogin
            //
            xtraTabPageDomainLogin.Controls.Add(domainLoginElementHost);
            xtraTabPageDomainLogin.Name = "xtraTabPageDomainLogin";
            resources.ApplyResources(xtraTabPageDomainLogin, "xtraTabPageDomainLogin");
            //
            // domainLoginElementHost
            //
            domainLoginElementHost.Dock = DockStyle.Fill;
            domainLoginElementHost.Location = new Point(0, 0);
            domainLoginElementHost.Name = "domainLoginElementHost";
            domainLoginElementHost.Child = domainLoginView;
            //
            // xtraTabPageUsers
            //
            xtraTabPageUsers.Controls.Add(grdUsers);
            xtraTabPageUsers.Controls.Add(designerViewControlUsers);
            xtraTabPageUsers.Name = "xtraTabPageUsers";
            resources.ApplyResources(xtraTabPageUsers, "xtraTabPageUsers");
            //
            // grdUsers
            //
            grdUsers.AllowAddNewRow = true;
            grdUsers.AllowDeleteRow = true;
            grdUsers.AllowEditRow = true;
            grdUsers.AutoCommitAllRows = false;
            grdUsers.DataSource = securityUserBindingSource;
            grdUsers.DesignerLoaderHost = null;
            resources.ApplyResources(grdUsers, "grdUsers");
            grdUsers.EmbeddedNavigator.Name = "";
            grdUsers.MainView = grdvUsersView;
            grdUsers.Name = "grdUsers";
            grdUsers.RepositoryItems.AddRange(new RepositoryItem[] { repositoryItemCheckEditUserEnabled, repositoryItemCheckEditUserLocked });
            grdUsers.ViewCollection.AddRange(new BaseView[] { grdvUsersView });
            //
            // grdvUsersView
            //
            grdvUsersView.Appearance.EvenRow.BackColor = Color.FromArgb(255, 240, 240, 240);
            grdvUsersView.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
            grdvUsersView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            grdvUsersView.Appearance.EvenRow.Options.UseBackColor = true;
            grdvUsersView.Appearance.FocusedCell.BackColor = Color.FromArgb(51, 153, 255);
            grdvUsersView.Appearance.FocusedCell.ForeColor = Color.FromArgb(255, 255, 255);
            grdvUsersView.Appearance.FocusedCell.Options.UseBackColor = true;
            grdvUsersView.Appearance.FocusedCell.Options.UseForeColor = true;
            grdvUsersView.Appearance.FocusedRow.ForeColor = Color.FromArgb(255, 255, 255);
            grdvUsersView.Appearance.FocusedRow.Options.UseBackColor = true;
            grdvUsersView.Appearance.FocusedRow.Options.UseForeColor = true;
            grdvUsersView.Appearance.SelectedRow.BackColor = Color.FromArgb(51, 187, 255);
            grdvUsersView.Appearance.SelectedRow.ForeColor = Color.FromArgb(255, 255, 255);
            grdvUsersView.Appearance.SelectedRow.Options.UseBackColor = true;
            grdvUsersView.Appearance.SelectedRow.Options.UseForeColor = true;
            grdvUsersView.AutoCommitAllRows = false;
            grdvUsersView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] { colUserEnabled, colUsername, colPassword, colDescription, colUserGroups, colUserLocked });
            grdvUsersView.FireSelectionDoneOnDoubleClick = false;
            grdvUsersView.GridControl = grdUsers;
            grdvUsersView.HandleLayoutInternally = false;
            grdvUsersView.HorzScrollStep = 3;
            grdvUsersView.Name = "grdvUsersView";
            grdvUsersView.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowForFocusedRow;
            grdvUsersView.CellValueChanged += gvUsers_ColumnChanged;
            grdvUsersView.CustomColumnDisplayText += gvUsers_CustomColumnDisplayText;
            //
            // colUserEnabled
            //
            resources.ApplyResources(colUserEnabled, "colUserEnabled");
            colUserEnabled.ColumnEdit = repositoryItemCheckEditUserEnabled;
            colUserEnabled.CustomDataType = null;
            colUserEnabled.FieldName = "Enabled";
            colUserEnabled.Name = "colUserEnabled";
            //
            // repositoryItemCheckEditUserEnabled
            //
            resources.ApplyResources(repositoryItemCheckEditUserEnabled, "repositoryItemCheckEditUserEnabled");
            repositoryItemCheckEditUserEnabled.Name = "repositoryItemCheckEditUserEnabled";
            //
            // colUsername
            //
            resources.ApplyResources(colUsername, "colUsername");
            colUsername.CustomDataType = null;
            colUsername.FieldName = "Username";
            colUsername.Name = "colUsername";
            colUsername.SortMode = ColumnSortMode.Custom;
            //
            // colPassword
            //
            resources.ApplyResources(colPassword, "colPassword");
            colPassword.CustomDataType = null;
            colPassword.FieldName = "Password";
            colPassword.Name = "colPassword";
            //
            // colDescription
            //
            resources.ApplyResources(colDescription, "colDescription");
            colDescription.CustomDataType = null;
            colDescription.FieldName = "Description";
            colDescription.Name = "colDescription";
            //
            // colUserGroups
            //
            resources.ApplyResources(colUserGroups, "colUserGroups");
            colUserGroups.CustomDataType = null;
            colUserGroups.FieldName = "Group";
            colUserGroups.Name = "colUserGroups";
            colUserGroups.FilterMode = ColumnFilterMode.DisplayText;
            //
            // colUserLocked
            //
            resources.ApplyResources(colUserLocked, "colUserLocked");
            colUserLocked.ColumnEdit = repositoryItemCheckEditUserLocked;
            colUserLocked.CustomDataType = null;
            colUserLocked.FieldName = "Locked";
            colUserLocked.Name = "colUserLocked";
            //
            // repositoryItemCheckEditUserLocked
            //
            resources.ApplyResources(repositoryItemCheckEditUserLocked, "repositoryItemCheckEditUserLocked");
            repositoryItemCheckEditUserLocked.Name = "repositoryItemCheckEditUserLocked";
            //
            // designerViewControlUsers
            //
            resources.ApplyResources(designerViewControlUsers, "designerViewControlUsers");
            designerViewControlUsers.DesignerBase = null;
            designerViewControlUsers.DesignerViewSerializationManager = null;
            designerViewControlUsers.GridControl = grdUsers;
            designerViewControlUsers.Name = "designerViewControlUsers";
            designerViewControlUsers.ShowExtraButton = false;
            designerViewControlUsers.ShowImportExportButtons = false;
            designerViewControlUsers.ShowSettingsButton = false;
            designerViewControlUsers.ImportButtonClick += DesignerBindingSource_ImportSecurityConfiguration;
            designerViewControlUsers.ExportButtonClick += DesignerBindingSource_ExportSecurityConfiguration;
            //
            // tabPageUsersGroups
            //
            tabPageUsersGroups.Controls.Add(grdGroups);
            tabPageUsersGroups.Controls.Add(designerViewControlGroups);
            tabPageUsersGroups.Name = "tabPageUsersGroups";
            resources.ApplyResources(tabPageUsersGroups, "tabPageUsersGroups");
            //
            // grdGroups
            //
            grdGroups.AllowAddNewRow = true;
            grdGroups.AllowDeleteRow = true;
            grdGroups.AllowEditRow = true;
            grdGroups.AutoCommitAllRows = false;
            grdGroups.DesignerLoaderHost = null;
            resources.ApplyResources(grdGroups, "grdGroups");
            grdGroups.EmbeddedNavigator.Name = "";
            grdGroups.MainView = grdvGroupsView;
            grdGroups.Name = "grdGroups";
            grdGroups.RepositoryItems.AddRange(new RepositoryItem[] { repositoryItemCheckEditGroupEnabled, repositoryItemCheckEditGroupDefault });
            grdGroups.ViewCollection.AddRange(new BaseView[] { grdvGroupsView });
            //
            // grdvGroupsView
            //
            grdvGroupsView.Appearance.EvenRow.BackColor = Color.FromArgb(255, 240, 240, 240);
            grdvGroupsView.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
            grdvGroupsView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            grdvGroupsView.Appearance.EvenRow.Options.UseBackColor = true;
            grdvGroupsView.Appearance.FocusedCell.BackColor = Color.FromArgb(51, 153, 255);
            grdvGroupsView.Appearance.FocusedCell.ForeColor = Color.FromArgb(255, 255, 255);
            grdvGroupsView.Appearance.FocusedCell.Options.UseBackColor = true;
            grdvGroupsView.Appearance.FocusedCell.Options.UseForeColor = true;
            grdvGroupsView.Appearance.FocusedRow.ForeColor = Color.FromArgb(255, 255, 255);
            grdvGroupsView.Appearance.FocusedRow.Options.UseBackColor = true;
            grdvGroupsView.Appearance.FocusedRow.Options.UseForeColor = true;
            grdvGroupsView.Appearance.SelectedRow.BackColor = Color.FromArgb(51, 187, 255);
            grdvGroupsView.Appearance.SelectedRow.ForeColor = Color.FromArgb(255, 255, 255);
            grdvGroupsView.Appearance.SelectedRow.Options.UseBackColor = true;
            grdvGroupsView.Appearance.SelectedRow.Options.UseForeColor = true;
            grdvGroupsView.AutoCommitAllRows = false;
            grdvGroupsView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] { colGroupEnabled, DesignerView_GroupName, SecurityGroupColumnEditUsers, colGroupDefault });
            grdvGroupsView.FireSelectionDoneOnDoubleClick = false;
            grdvGroupsView.GridControl = grdGroups;
            grdvGroupsView.HandleLayoutInternally = false;
            grdvGroupsView.HorzScrollStep = 3;
            grdvGroupsView.Name = "grdvGroupsView";
            grdvGroupsView.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowForFocusedRow;
            //
            // colGroupEnabled
            //
            resources.ApplyResources(colGroupEnabled, "colGroupEnabled");
            colGroupEnabled.ColumnEdit = repositoryItemCheckEditGroupEnabled;
            colGroupEnabled.CustomDataType = null;
            colGroupEnabled.FieldName = "Enabled";
            colGroupEnabled.Name = "colGroupEnabled";
            //
            // repositoryItemCheckEditGroupEnabled
            //
            repositoryItemCheckEditGroupEnabled.Name = "repositoryItemCheckEditGroupEnabled";
            //
            // DesignerView_GroupName
            //
            resources.ApplyResources(DesignerView_GroupName, "DesignerView_GroupName");
            DesignerView_GroupName.CustomDataType = null;
            DesignerView_GroupName.FieldName = "GroupName";
            DesignerView_GroupName.Name = "DesignerView_GroupName";
            DesignerView_GroupName.SortMode = ColumnSortMode.Custom;
            //
            // SecurityGroupColumnEditUsers
            //
            resources.ApplyResources(SecurityGroupColumnEditUsers, "SecurityGroupColumnEditUsers");
            SecurityGroupColumnEditUsers.CustomDataType = null;
            SecurityGroupColumnEditUsers.FieldName = "Users";
            SecurityGroupColumnEditUsers.Name = "SecurityGroupColumnEditUsers";
            SecurityGroupColumnEditUsers.FilterMode = ColumnFilterMode.DisplayText;
            //
            // colGroupDefault
            //
            resources.ApplyResources(colGroupDefault, "colGroupDefault");
            colGroupDefault.ColumnEdit = repositoryItemCheckEditGroupDefault;
            colGroupDefault.CustomDataType = null;
            colGroupDefault.FieldName = "IsDefault";
            colGroupDefault.Name = "colGroupDefault";
            //
            // repositoryItemCheckEditGroupDefault
            //
            resources.ApplyResources(repositoryItemCheckEditGroupDefault, "repositoryItemCheckEditGroupDefault");
            repositoryItemCheckEditGroupDefault.Name = "repositoryItemCheckEditGroupDefault";
            //
            // designerViewControlGroups
            //
            resources.ApplyResources(designerViewControlGroups, "designerViewControlGroups");
            designerViewControlGroups.DesignerBase = null;
            designerViewControlGroups.DesignerViewSerializationManager = null;
            designerViewControlGroups.GridControl = grdGroups;
            designerViewControlGroups.Name = "designerViewControlGroups";
            designerViewControlGroups.ShowExtraButton = false;
            designerViewControlGroups.ShowImportExportButtons = false;
            //
            // SecurityManagerDesignerView
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(xtraTabControl);
            Name = "SecurityManagerDesignerView";
            Controls.SetChildIndex(xtraTabControl, 0);
            ((ISupportInitialize)xtraTabControl).EndInit();
            xtraTabControl.ResumeLayout(false);
            xtraTabPageUsers.ResumeLayout(false);
            xtraTabPageUsers.PerformLayout();
            ((ISupportInitialize)grdUsers).EndInit();
            ((ISupportInitialize)securityUserBindingSource).EndInit();
            ((ISupportInitialize)grdvUsersView).EndInit();
            ((ISupportInitialize)repositoryItemCheckEditUserEnabled).EndInit();
            ((ISupportInitialize)repositoryItemCheckEditUserLocked).EndInit();
            tabPageUsersGroups.ResumeLayout(false);
            tabPageUsersGroups.PerformLayout();
            ((ISupportInitialize)grdGroups).EndInit();
            ((ISupportInitialize)grdvGroupsView).EndInit();
            ((ISupportInitialize)repositoryItemCheckEditGroupEnabled).EndInit();
            ((ISupportInitialize)repositoryItemCheckEditGroupDefault).EndInit();
            xtraTabPageDomainLogin.ResumeLayout(false);
            xtraTabPageDomainLogin.PerformLayout();
            ((ISupportInitialize)domainLoginView).EndInit();
            ResumeLayout(false);
        }
    }
}
