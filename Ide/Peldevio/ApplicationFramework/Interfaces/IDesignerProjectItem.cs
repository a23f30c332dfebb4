/*
 * A project item backed by a designer. It exposes the designer's host (public and internal),
 * document, type, view and window, along with load, delete, enabled and invalid states, display
 * and font strings, and thumbnail size. Init, Unload, window creation and two import hooks, one
 * taking a file path, act on it.
 */
using System;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerProjectItem : IProjectItem
    {
        IPeldevioDesignerHost DesignerHost { get; }
        IPeldevioDesignerHost DesignerHostInternal { get; }
        Core.Component.Engine.Design.IDesignerDocument DesignerDocument { get; }
        Type DesignerType { get; }
        IDesignerViewUI DesignerViewUI { get; }
        IDocumentWindow DesignerWindow { get; }
        int ThumbnailSize { get; }
        bool IsLoaded { get; }
        bool IsDeletable { get; }
        string BaseName { get; }
        void Init();
        void Unload();
        void CreateDesignerWindow();
        void UpdateDuringImport(string filePath);
        void UpdateAfterImport();

        /// <summary>
        /// Nullable, so besides activated and not activated it can report no value.
        /// </summary>
        bool? IsActivated { get; }

        bool IsEnabled { get; }

        string DisplayName { get; }

        string FontFamilyBaseUriString { get; }

        string FontFamilyName { get; }

        string FontIcon { get; }

        bool ForceSaveUponRename { get; }

        /// <summary>
        /// True when the item has no designer type to build it with.
        /// </summary>
        bool IsInvalid { get; }
    }
}
