/*
 * Sets the cache flag on screen windows in the open project and exposes the project's stored
 * default for that flag. ChangeCacheOnAllScreens starts next to the screen root, takes each screen
 * designer item's screen window and sets IsCacheable on it. Popup screens are never made
 * cacheable, and the startup screen is never made uncacheable. The stored default and the screens'
 * flags are independent: setting the default leaves existing screens unchanged, and changing the
 * screens leaves the default unchanged. Both dependencies are read through Value at each use, so
 * the screen group service must have its screen root set before screens are changed.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenCacheSetup
{
    public class ScreenCacheSetupService : global::Peldevio.ApplicationFramework.Interfaces.IScreenCacheSetupService
    {
        private readonly global::Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IScreenGroupServiceIde> screenGroupServiceIde;
        private readonly global::Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager> projectManager;

        /// <summary>
        /// Resolves both dependencies from the service container.
        /// </summary>
        public ScreenCacheSetupService()
            : this( global::Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IScreenGroupServiceIde>(), global::Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager>() )
        {
        }

        /// <summary>
        /// Both arguments must be non-null, and this is asserted before each is stored.
        /// </summary>
        public ScreenCacheSetupService(
            global::Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IScreenGroupServiceIde> screenGroupServiceIde,
            global::Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager> projectManager )
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull( screenGroupServiceIde, "screenGroupServiceIde" );
            this.screenGroupServiceIde = screenGroupServiceIde;
            global::Core.Utilities.Assertion.Assert.IsNotNull( projectManager, "screenGroupServiceIde" );
            this.projectManager = projectManager;
        }

        private bool ScreenCacheDefault
        {
            get { return this.projectManager.Value.Project.ScreenCacheDefault; }

            set { this.projectManager.Value.Project.ScreenCacheDefault = value; }
        }

        private void SetCacheOnAllScreens(bool isCacheable)
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull( this.screenGroupServiceIde.Value.ScreenRoot, "call is setup service first." );
            // Enumeration starts at the screen root's parent; when the root has no parent, the
            // root itself is used.
            global::Peldevio.ApplicationFramework.Interfaces.IProjectTreeItem parent = this.screenGroupServiceIde.Value.ScreenRoot.Parent;
            if (object.Equals(parent, null))
            {
                parent = this.screenGroupServiceIde.Value.ScreenRoot;
            }

            foreach (global::Peldevio.ApplicationFramework.Interfaces.IProjectItem project in parent.GetProjectItems())
            {
                if (project is global::Peldevio.ApplicationFramework.Interfaces.IScreenDesignerProjectItem screenDesignerProjectItem)
                {
                    // The direct cast throws if a screen designer's root designer is not an
                    // IScreenRootDesigner, while a ScreenWindow that is not an IScreenWindow is
                    // simply skipped.
                    if (((global::Peldevio.ApplicationFramework.Interfaces.IScreenRootDesigner)(object)screenDesignerProjectItem.DesignerHostInternal.RootDesigner).ScreenWindow is global::Peldevio.ApplicationFramework.Interfaces.IScreenWindow screenWindow)
                    {
                        // Screens already in the requested state are left untouched, so the setter
                        // runs only for real changes.
                        if (screenWindow.IsCacheable != isCacheable)
                        {
                            if (!this.IsExcludedFromCacheChange(isCacheable, screenWindow))
                            {
                                screenWindow.IsCacheable = isCacheable;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for screens whose flag must not move toward isCacheable. Example: with
        /// isCacheable true and PopupScreen true it returns true, so the popup stays uncached. With
        /// isCacheable false, the screen whose Name equals the project's StartupScreen returns
        /// true, so it stays cached.
        /// </summary>
        private bool IsExcludedFromCacheChange(
            bool isCacheable,
            global::Peldevio.ApplicationFramework.Interfaces.IScreenWindow screenWindow )
        {
            if (isCacheable)
            {
                return screenWindow.PopupScreen;
            }

            return screenWindow.Name == this.projectManager.Value.Project.StartupScreen;
        }

        /// <summary>
        /// Reachable only through the interface, and it forwards to ScreenCacheDefault, which needs
        /// a loaded Project.
        /// </summary>
        bool global::Peldevio.ApplicationFramework.Interfaces.IScreenCacheSetupService.IsScreenCacheEnabledByDefault
        {
            get
            {
                return this.ScreenCacheDefault;
            }

            set
            {
                this.ScreenCacheDefault = value;
            }
        }

        void global::Peldevio.ApplicationFramework.Interfaces.IScreenCacheSetupService.ChangeCacheOnAllScreens(bool isCacheable)
        {
            this.SetCacheOnAllScreens(isCacheable);
        }
    }
}
