/*
 * A disposable designer tied to a designer host and selection service. It selects one or several
 * objects, answers a terminal change with a string, and renders a thumbnail of a given size.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerBase : IDesigner, IDisposable
    {
        IPeldevioDesignerHost DesignerHost { get; }

        ISelectionService SelectionService { get; }

        void SelectObject(object objectToSelect);

        void SelectObjects(System.Collections.ICollection selectedObjects);

        string TerminalChanged(ITerminal oldTerminal, ITerminal newTerminal);

        Image CreateThumbnail(int width, int height);
    }
}
