/*
 * Registers itself as the IMiniToolbarService and forwards Show, Hide and ShowWithContextMenu to a
 * single MiniToolbar. That toolbar is created on first use and reused afterwards, so all three
 * calls act on the same instance. RegisterServices and Init run the base versions before adding
 * their own steps.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.MiniToolbar
{
    [PeldevioTool]
    public class MiniToolbarTool : ToolBaseIde, IMiniToolbarService
    {
        private MiniToolbar miniToolbar;

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // The mini toolbar service is added after the base class has registered its own
            // services.
            RegisterService(typeof(IMiniToolbarService));
        }

        protected override void Init()
        {
            base.Init();

            Name = "MiniToolbarTool";
        }

        #region services to other tools

        private MiniToolbar MiniToolbar
        {
            get
            {
                // Creation happens on whichever call comes first, so even a Hide before any Show
                // constructs the toolbar.
                if (miniToolbar == null)
                {
                    miniToolbar = new MiniToolbar();
                }

                return miniToolbar;
            }
        }

        protected virtual void Show()
        {
            MiniToolbar.Show();
        }
        
        protected virtual void Hide()
        {
            MiniToolbar.Hide();
        }

        /// <summary>
        /// Unlike Show and Hide this method is private and not virtual, so subclasses cannot
        /// override it; it is reached only through the interface.
        /// </summary>
        private void ShowWithContextMenu()
        {
            MiniToolbar.ShowWithContextMenu();
        }
        #endregion

        #region IMiniToolbarService Members

        void IMiniToolbarService.Show()
        {
            Show();
        }

        void IMiniToolbarService.Hide()
        {
            Hide();
        }

        void IMiniToolbarService.ShowWithContextMenu()
        {
            ShowWithContextMenu();
        }

        #endregion
    }
}
