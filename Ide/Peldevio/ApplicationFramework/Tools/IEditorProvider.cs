using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Registry of the editors shown beside a designer, keyed by the designer type.
    /// </summary>
    public interface IEditorProvider
    {
        void RegisterEditor<T>(PositioningInfo positioning, Func<IDesignerHost, IDesignerEditor> designerEditor);

        IEnumerable<Func<IDesignerHost, IDesignerEditor>> GetAllEditors<T>();
    }

    /// <summary>
    /// The editor registry keyed by a designer type given at run time.
    /// </summary>
    public interface IEditorProviderInternal : IEditorProvider
    {
        void RegisterEditor(Type target, PositioningInfo positioning, Func<IDesignerHost, IDesignerEditor> designerEditor);

        IEnumerable<Func<IDesignerHost, IDesignerEditor>> GetAllEditors(Type target);
    }
}
