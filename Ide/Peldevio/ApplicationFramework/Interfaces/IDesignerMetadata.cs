using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Metadata for a designer type, including whether it loads at startup, whether several
    /// instances are allowed, and whether it can be hidden, deleted, scripted or imported.
    /// </summary>
    public interface IDesignerMetadata
    {
        Type DesignerType { get; }
        string DesignPaneTitle { get; }
        bool Deletable { get; }
        bool LoadOnStartup { get; }
        bool AllowMultiple { get; }
        bool AlwaysHidden { get; }
        bool Scriptable { get; }
        bool AllowImport { get; }
        bool SupportsHeadless { get; }
        /// <summary>
        /// The terminal parameters the designer needs; a designer that names none gets null.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        string[] RequiresTerminalSupport { get; }
    }
}
