namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The grid view of a designer (tags, alarms, loggers, ...) with its add, delete, settings,
    /// import/export and extra buttons; the designer view control service sets which it shows.
    /// </summary>
    public interface IDesignerViewControl
    {
        /// <summary>
        /// Names the kind of item the view edits; the service keys its button-state actions by it.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// The designer view the control sits in.
        /// </summary>
        System.Windows.Forms.Control Parent { get; }

        bool ShowAddButton { get; set; }

        bool ShowDeleteButton { get; set; }

        bool ShowSettingsButton { get; set; }

        bool ShowImportExportButtons { get; set; }

        bool ShowExtraButton { get; set; }
    }
}
