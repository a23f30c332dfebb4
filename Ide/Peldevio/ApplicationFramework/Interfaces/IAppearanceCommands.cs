using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Appearance editing for the current designer selection: reading and applying fill, stroke,
    /// font and effect settings, with batch commit or revert.
    /// </summary>
    public interface IAppearanceCommands
    {
        /// <summary>
        /// The overload taking an ICollection answers the same question for a multi-selection.
        /// </summary>
        bool HasAppearance(object target);
        bool HasAppearance(System.Collections.ICollection targets);

        // This list must be regenerated if selection is changed!
        List<IFillInfo> FillInfoList { get; }

        /// <summary>
        /// Builds the fill list for a single given object, without depending on the current
        /// selection the way FillInfoList does.
        /// </summary>
        List<IFillInfo> GetFillInfoList(object obj);

        // These allow changing values "out of the blue".
        IFontInfo DefaultFontInfo { get; set; }

        IFillInfo DefaultFillInfo { get; set; }

        IStrokeInfo DefaultStrokeInfo { get; set; }

        IEffectsInfo DefaultEffectsInfo { get; set; }

        IEffectInfo DefaultEffectInfo { get; set; }

        /// <summary>
        /// T selects which default appearance kind to read; it must be a reference type
        /// implementing IAppearanceInfo.
        /// </summary>
        T GetDefaultInfo<T>()
            where T : class, IAppearanceInfo;

        /// <summary>
        /// Writes the modified info back as the new default for its kind, and is paired with
        /// GetDefaultInfo.
        /// </summary>
        void ApplyDefaultInfo<T>(T modifiedInfo)
            where T : class, IAppearanceInfo;

        /// <summary>
        /// propertyName names which appearance property of the selection the info describes.
        /// </summary>
        T GetInfo<T>(string propertyName)
            where T : class, IAppearanceInfo;

        /// <summary>
        /// Applies the modified info to the named property on the current selection.
        /// </summary>
        void ApplyInfo<T>(string propertyName, T modifiedInfo)
            where T : class, IAppearanceInfo;

        void IncreaseFontSize();

        void DecreaseFontSize();

        // Batch operations
        void CommitAppearance(string undoText);

        /// <summary>
        /// Undoes the uncommitted appearance changes; CommitAppearance instead records them under
        /// the given undo text.
        /// </summary>
        void RevertAppearance();

        // For changing a "single" object for specific Designers that needs it.
        IAppearanceAdapter SelectedAppearanceAdapter { get; }
        /// <summary>
        /// Returns one adapter per selected object, whereas SelectedAppearanceAdapter exposes a
        /// single one.
        /// </summary>
        List<IAppearanceAdapter> GetSelectedAppearanceAdapters();
    }
}
