using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenDesignerProjectItem : IDesignerProjectItem
    {
        event EventHandler TemplateScreenChanged;

        /// <summary>
        /// Background and foreground thumbnails are separate so they can be layered, at the
        /// requested pixel width and height.
        /// </summary>
        Image CreateLayeredThumbnailBackground(int width, int height);
        Image CreateLayeredThumbnailForeground(int width, int height);

        /// <summary>
        /// When true, the screen is loaded when the runtime starts instead of on first display.
        /// </summary>
        bool PreloadAtRuntimeStartup { get; set; }

        bool IsPopUp { get; set; }

        bool IsShowable { get; }

        bool IsRenamable { get; }

        bool CanBeSavedAsTemplate { get; }

        bool IsExtensionScreen { get; }

        System.Nullable<UInt16> ScreenID { get; set; }

        void HookupLanguageChangedEvent();

        void UnhookLanguageChangedEvent();

        System.Drawing.Image RefreshThumbnail();

        void CreateTemplateScreen();

        void CreateProjectTemplateScreen();

        /// <summary>
        /// Whether the screen is public (offered outside the project); the explorer's menu toggles it.
        /// </summary>
        bool IsPublic { get; set; }

        /// <summary>
        /// The template screen this screen is drawn on (null for none).
        /// </summary>
        ITemplateScreen TemplateScreen { get; set; }
    }
}
