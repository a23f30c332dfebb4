/*
 * Holds project-wide UI defaults: brushes, colors, body and title fonts, message box delay and
 * list item height. Each setter raises change notifications through the base class's
 * SetAndFirePropertyChanged. The brush and font setters also pass a handler that re-raises a
 * change reported by the nested object under the owning property's name, so listeners see an edit
 * inside a brush or font as a change of Background, Font and so on. IProjectUISettings is
 * implemented explicitly as read-only getters over the same properties.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.ComponentModel;
using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
    /// <summary>
    /// Contains global GUI settings, which are writable at designtime.
    /// </summary>
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.ProjectConfiguration.UISettingsTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class UISettings : Common.NotifyPropertyChangedCF, IProjectUISettings, ICloneable
    {
        [PeldevioCategory("Appearance")]
        public BrushCF Background
        {
            get { return _background; }
            // The last argument is the handler for changes reported by the brush itself, which
            // forwards them as a Background change.
            set { SetAndFirePropertyChanged(nameof(Background), ref _background, value, _background_PropertyChanged); }
        }
        private BrushCF _background;

        [PeldevioCategory("Appearance")]
        public Color Foreground
        {
            get { return _foreground; }
            // Color is a struct with no change events, so only the assignment itself is reported.
            set { SetAndFirePropertyChanged(nameof(Foreground), ref _foreground, value); }
        }
        private Color _foreground;

        [PeldevioCategory("Appearance")]
        public BrushCF ControlBackground
        {
            get { return _controlBackground; }
            set { SetAndFirePropertyChanged(nameof(ControlBackground), ref _controlBackground, value, _controlBackground_PropertyChanged); }
        }
        private BrushCF _controlBackground;

        [PeldevioCategory("Appearance")]
        public Color ControlForeground
        {
            get { return _controlForeground; }
            set { SetAndFirePropertyChanged(nameof(ControlForeground), ref _controlForeground, value); }
        }
        private Color _controlForeground;

        [PeldevioCategory("Appearance")]
        public FontSettings Font
        {
            get { return _font; }
            set { SetAndFirePropertyChanged(nameof(Font), ref _font, value, _font_PropertyChanged); }
        }
        private FontSettings _font;

        [PeldevioCategory("Appearance")]
        public FontSettings TitleFont
        {
            get { return _titleFont; }
            set { SetAndFirePropertyChanged(nameof(TitleFont), ref _titleFont, value, _titleFont_PropertyChanged); }
        }
        private FontSettings _titleFont;

        [PeldevioCategory("Behavior")]
        [PeldevioDescription("Time before a messagebox is automatically closed")]
        public TimeSpan MessageBoxDelay
        {
            get { return _MessageBoxDelay; }
            set { SetAndFirePropertyChanged(nameof(MessageBoxDelay), ref _MessageBoxDelay, value); }
        }
        private TimeSpan _MessageBoxDelay;

        [PeldevioCategory("Layout")]
        [PeldevioDescription("Height of an item in a list, e.g. combobox")]
        public int ListItemHeight
        {
            get { return _ListItemHeight; }
            set { SetAndFirePropertyChanged(nameof(ListItemHeight), ref _ListItemHeight, value); }
        }
        private int _ListItemHeight;


        /// <summary>
        /// Defaults are assigned through the properties rather than the fields, so the initial
        /// brushes and fonts also go through SetAndFirePropertyChanged together with their
        /// forwarding handlers.
        /// </summary>
        public UISettings()
        {
            Background = new BrushCF(Color.FromArgb(187, 187, 187), Color.White, FillDirection.TopLeftToBottomRight);
            Foreground = Color.Black;
            ControlBackground = new BrushCF(Color.Black, Color.FromArgb(76, 76, 76), FillDirection.TopLeftToBottomRight);
            ControlForeground = Color.White;
            Font = new FontSettings();
            // TitleFont differs from Font only in SizePixels, set to 22, and its other settings
            // are left as the FontSettings constructor makes them.
            TitleFont = new FontSettings() { SizePixels = 22 };
            MessageBoxDelay = TimeSpan.FromSeconds(20);
            ListItemHeight = 35;
        }

        /// <summary>
        /// MemberwiseClone copies field values, so the clone at first shares the brush and font
        /// objects with the original. DeepClone is then called on the copy, not on this instance.
        /// Being protected, this method is reachable from outside only through ICloneable.Clone.
        /// </summary>
        protected virtual object Clone()
        {
            UISettings clone = MemberwiseClone() as UISettings;
            clone.DeepClone();
            return clone;
        }

        #region IProjectUISettings Members

        /// <summary>
        /// These explicit members expose the settings read-only to IProjectUISettings consumers,
        /// returning the concrete brush and font objects typed as their interfaces.
        /// </summary>
        IBrushCF IProjectUISettings.Background { [DebuggerStepThrough] get { return Background; } }
        Color IProjectUISettings.Foreground { [DebuggerStepThrough] get { return Foreground; } }
        IBrushCF IProjectUISettings.ControlBackground { [DebuggerStepThrough] get { return ControlBackground; } }
        Color IProjectUISettings.ControlForeground { [DebuggerStepThrough] get { return ControlForeground; } }
        IFontSettings IProjectUISettings.Font { [DebuggerStepThrough] get { return Font; } }
        IFontSettings IProjectUISettings.TitleFont { [DebuggerStepThrough] get { return TitleFont; } }
        TimeSpan IProjectUISettings.MessageBoxDelay { [DebuggerStepThrough] get { return MessageBoxDelay; } }
        int IProjectUISettings.ListItemHeight { [DebuggerStepThrough] get { return ListItemHeight; } }
        [DebuggerStepThrough]
        object ICloneable.Clone() { return Clone(); }
        #endregion

        /// <summary>
        /// Runs for changes inside the current Background brush. It discards the sender and event
        /// details and raises one Background notification instead.
        /// </summary>
        private void _background_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged("Background");
        }

        private void _controlBackground_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged("ControlBackground");
        }

        /// <summary>
        /// TitleFont has its own handler, so changes inside the two fonts are reported under
        /// separate property names.
        /// </summary>
        private void _font_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged("Font");
        }

        private void _titleFont_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged("TitleFont");
        }
    }

}
