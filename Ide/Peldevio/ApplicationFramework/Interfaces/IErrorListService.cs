/*
 * Collects error list entries from a compiler error collection, a single compiler error, text with
 * a warning flag, a severity with text, or a ready-made item; it exposes them read-only, reports
 * the selected item along with an ErrorSelected event, and clears them.
 */
using System.Collections.Generic;
using System;
using System.CodeDom.Compiler;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IErrorListService
    {
        event EventHandler ErrorSelected;
        void Add(CompilerErrorCollection compilerErrors);
        void Add(CompilerError compilerError);
        void AddNewCompilerError(string errorText, bool isWarning);
        void Clear();

        Interfaces.ErrorListItem SelectedItem { get; }

        void Add(ErrorListSeverity severity, string text);

        IReadOnlyList<Interfaces.ErrorListItem> Items { get; }

        void Add(Interfaces.ErrorListItem errorListItem);
    }
}
