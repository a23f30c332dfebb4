/*
 * Backs a property page that edits a project's user-interface settings: four brushes, list item
 * height, message box timeout and two fonts. Load copies values out of
 * ProjectConfiguration.UISettings into the view model, and Save writes them back. Each brush
 * change from the palette, preview, color dialog or gradient dialog commands goes through a
 * private setter. That setter updates both the field Save reads and the bound Preview property.
 * ListItemHeight and MessageBoxTimeout are checked on each change, and the results are reported
 * through INotifyDataErrorInfo from one per-property error dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Core.Api.Service;
using Microsoft.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.ViewModels;
using Peldevio.ApplicationFramework.Controls.Dialogs;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.ViewModels
{
    /// <inheritdoc cref="LocalViewModel" />
    public partial class SystemUserInterfacePropertyPageViewModel : LocalViewModel, INotifyDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Maps a property name to its current messages. Once a list is created it is cleared
        /// rather than removed, so a key can remain with an empty list, and HasErrors checks counts
        /// rather than keys.
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        /// <summary>
        /// Preview brushes are public and raise change notifications for binding. Their setters can
        /// also be called directly, so they may differ from the _local values, which are the only
        /// brushes Save reads.
        /// </summary>
        private Brush _previewBackground;

        private Brush _previewForeground;

        private Brush _previewControlBackground;

        private Brush _previewControlForeground;

        /// <summary>
        /// The brush values Save converts. They change only through the private brush properties,
        /// so they stay null until Load or a command assigns them.
        /// </summary>
        private Brush _localBackground;

        private Brush _localForeground;

        private Brush _localControlBackground;

        private Brush _localControlForeground;

        private int _listItemHeight;

        private TimeSpan _messageBoxTimeout;

        private FontSettings _font;

        private FontSettings _titleFont;

        #endregion

        #region Constructors

        public SystemUserInterfacePropertyPageViewModel()
        {
            // Preview commands route through CreatePreviewCommand, which drops null brushes before
            // assigning.
            BackgroundBrushCommand = CreatePreviewCommand(brush => Background = brush);
            ForegroundBrushCommand = CreatePreviewCommand(brush => Foreground = brush);
            ControlBackgroundBrushCommand = CreatePreviewCommand(brush => ControlBackground = brush);
            ControlForegroundBrushCommand = CreatePreviewCommand(brush => ControlForeground = brush);

            // Select commands pass their parameter straight to the setter, without the null check
            // the preview commands apply.
            SelectBackgroundColorCommand = new LocalDelegateCommand<Brush>(this, brush => Background = brush);
            SelectForegroundColorCommand = new LocalDelegateCommand<Brush>(this, brush => Foreground = brush);
            SelectControlBackgroundColorCommand = new LocalDelegateCommand<Brush>(this, brush => ControlBackground = brush);
            SelectControlForegroundColorCommand = new LocalDelegateCommand<Brush>(this, brush => ControlForeground = brush);

            // Pick commands open the full color dialog and assign a solid brush only when the user
            // confirms.
            PickBackgroundColorCommand = new LocalDelegateCommand(this, PickBackgroundColor);
            PickForegroundColorCommand = new LocalDelegateCommand(this, PickForegroundColor);
            PickControlBackgroundColorCommand = new LocalDelegateCommand(this, PickControlBackgroundColor);
            PickControlForegroundColorCommand = new LocalDelegateCommand(this, PickControlForegroundColor);

            // Only the two background brushes get a gradient editor. The getter lambda reads the
            // current committed brush each time the command runs, not once at construction.
            BackgroundBrushMoreGradientsCommand = CreateMoreGradientColorsCommand(() => _localBackground, brush => Background = brush);
            ControlBackgroundBrushMoreGradientsCommand = CreateMoreGradientColorsCommand(() => _localControlBackground, brush => ControlBackground = brush);
            ColorPalette = CreateColorPalette();
        }

        #endregion

        #region Properties

        public ObservableCollection<Brush> ColorPalette { get; }

        /// <inheritdoc />
        public Brush PreviewBackground
        {
            get => _previewBackground;
            set => SetAndFirePropertyChanged(() => PreviewBackground, ref _previewBackground, value);
        }

        /// <inheritdoc />
        public Brush PreviewForeground
        {
            get => _previewForeground;
            set => SetAndFirePropertyChanged(() => PreviewForeground, ref _previewForeground, value);
        }

        /// <inheritdoc />
        public Brush PreviewControlBackground
        {
            get => _previewControlBackground;
            set => SetAndFirePropertyChanged(() => PreviewControlBackground, ref _previewControlBackground, value);
        }

        /// <inheritdoc />
        public Brush PreviewControlForeground
        {
            get => _previewControlForeground;
            set => SetAndFirePropertyChanged(() => PreviewControlForeground, ref _previewControlForeground, value);
        }

        /// <summary>
        /// Writes the committed field and the bound preview in one step, so the page shows whatever
        /// Save will store.
        /// </summary>
        private Brush Background
        {
            get => _localBackground;
            set
            {
                _localBackground = value;
                PreviewBackground = value;
            }
        }

        private Brush Foreground
        {
            get => _localForeground;
            set
            {
                _localForeground = value;
                PreviewForeground = value;
            }
        }

        private Brush ControlBackground
        {
            get => _localControlBackground;
            set
            {
                _localControlBackground = value;
                PreviewControlBackground = value;
            }
        }

        private Brush ControlForeground
        {
            get => _localControlForeground;
            set
            {
                _localControlForeground = value;
                PreviewControlForeground = value;
            }
        }

        public ICommand SelectBackgroundColorCommand { get; private set; }

        public ICommand SelectForegroundColorCommand { get; private set; }

        public ICommand SelectControlBackgroundColorCommand { get; private set; }

        public ICommand SelectControlForegroundColorCommand { get; private set; }

        public ICommand PickBackgroundColorCommand { get; private set; }

        public ICommand PickForegroundColorCommand { get; private set; }

        public ICommand PickControlBackgroundColorCommand { get; private set; }

        public ICommand PickControlForegroundColorCommand { get; private set; }

        public IPreviewCommand BackgroundBrushCommand { get; private set; }

        public IPreviewCommand ForegroundBrushCommand { get; private set; }

        public ICommand BackgroundBrushMoreGradientsCommand { get; private set; }

        public IPreviewCommand ControlBackgroundBrushCommand { get; private set; }

        public IPreviewCommand ControlForegroundBrushCommand { get; private set; }

        public ICommand ControlBackgroundBrushMoreGradientsCommand { get; private set; }

        /// <inheritdoc />
        public FontSettings Font
        {
            get => _font;
            set => SetAndFirePropertyChanged(() => Font, ref _font, value);
        }

        public FontSettings TitleFont
        {
            get => _titleFont;
            set => SetAndFirePropertyChanged(() => TitleFont, ref _titleFont, value);
        }

        /// <inheritdoc />
        public int ListItemHeight
        {
            get => _listItemHeight;
            set
            {
                // An unchanged value returns early, so no notification or validation runs.
                if (value == _listItemHeight)
                    return;
                
                _listItemHeight = value;
                FirePropertyChanged(() => ListItemHeight);
                // Validation runs after the change notification here, so the error state updates
                // after listeners of ListItemHeight are told.
                ValidateListItemHeight();
            }
        }

        /// <inheritdoc />
        public TimeSpan MessageBoxTimeout
        {
            get => _messageBoxTimeout;
            set
            {
                if (value == _messageBoxTimeout)
                    return;

                _messageBoxTimeout = value;
                // Unlike ListItemHeight, validation runs before the change notification, so the
                // error state is already current when listeners react.
                ValidateMessageBoxTimeout();
                FirePropertyChanged(() => MessageBoxTimeout);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wraps a single page in a property dialog. A null owner falls back to the application's
        /// main window.
        /// </summary>
        private DialogResult ShowDialog(object sender, PropertyPageInfo propertyPageInfo, Window owner)
        {
            var dialog = new PropertyDialog();

            if (owner == null)
            {
                dialog.MakeMainWindowOwner();
            }
            else
            {
                dialog.Owner = owner;
            }

            // The same page info is passed both as the only page and as the page to open.
            return dialog.ShowDialog(sender, new List<PropertyPageInfo> {propertyPageInfo}, propertyPageInfo, null);
        }

        /// <summary>
        /// Builds a command that edits a brush on a throwaway rectangle in the gradient fill dialog
        /// and commits the rectangle's Fill only on OK. Cancelling leaves the current brush
        /// untouched.
        /// </summary>
        private ICommand CreateMoreGradientColorsCommand(Func<Brush> get, Action<Brush> set)
        {
            var command = new LocalDelegateCommand(this, () =>
            {
                // The property sheet service is not used afterwards. When it is not registered,
                // the command silently does nothing.
                if (!(ServiceContainerCF.GetServiceSafe<IPropertySheetService>() is { } propertySheetService))
                    return;

                // The rectangle gives the dialog an element whose Fill starts as the current
                // brush.
                var sampleRectangle = new System.Windows.Shapes.Rectangle
                {
                    Fill = get()
                };

                var testOwner = CreateTestOwner(sampleRectangle);

                var result = ShowDialog(sampleRectangle, testOwner, null);

                // The Fill is read back after the dialog closes, so edits made in the dialog
                // become the committed brush only here.
                if (result == DialogResult.OK)
                {
                    set((Brush) sampleRectangle.Fill); // make sure to commit set the desired brush
                }
            });
            command.Text = TextsIde.MoreGradientsButtonText;

            return command;
        }

        /// <summary>
        /// Asks the effects provider which pages apply to the rectangle and picks the gradient fill
        /// page. It returns null when the provider lists no such page.
        /// </summary>
        private PropertyPageInfo CreateTestOwner(FrameworkElement sampleRectangle)
        {
            IPropertyPageProvider effectsPageProvider = new EffectsPropertyPageProvider();
            var effectsBrushPropertyPageInfo = effectsPageProvider.GetTypesOfPropertyPages(sampleRectangle)
                .FirstOrDefault(x => x.ControlType == typeof(Peldevio.ApplicationFramework.Controls.RibbonContent.PropertyPages.GradientFillPropertyPage));

            if (effectsBrushPropertyPageInfo == null)
                return null;

            // Builds a new PropertyPageInfo from the found entry's title, control type, first-page
            // flag, default property and apply-button flag.
            return new PropertyPageInfo(
                effectsBrushPropertyPageInfo.Title, effectsBrushPropertyPageInfo.ControlType,
                effectsBrushPropertyPageInfo.IsFirstPage, effectsBrushPropertyPageInfo.DefaultProperty,
                effectsBrushPropertyPageInfo.ShowApplyButton);
        }

        /// <summary>
        /// Wraps an assignment in a preview command whose execute action ignores null brushes. The
        /// two trailing arguments are passed as null.
        /// </summary>
        private IPreviewCommand CreatePreviewCommand(Action<Brush> action)
        {
            return new PreviewLocalDelegateCommand<Brush>(this, brush =>
            {
                if (brush != null)
                {
                    action(brush);
                }
            }, null, null);
        }

        /// <summary>
        /// Loads the specified project configuration.
        /// </summary>
        /// <param name="projectConfiguration">The project configuration.</param>
        public void Load(ProjectConfiguration projectConfiguration)
        {
            // Foreground colors are stored as plain colors, so they are wrapped in a BrushCF
            // before conversion. Backgrounds are stored as BrushCF already.
            var uiSettings = projectConfiguration.UISettings;
            Background = BrushConverterHelper.ConvertFromBrushCF(uiSettings.Background);
            Foreground = BrushConverterHelper.ConvertFromBrushCF(new BrushCF(uiSettings.Foreground));
            ControlBackground = BrushConverterHelper.ConvertFromBrushCF(uiSettings.ControlBackground);
            ControlForeground = BrushConverterHelper.ConvertFromBrushCF(new BrushCF(uiSettings.ControlForeground));
            // These assignments run through the setters, so loading also triggers validation and
            // error notifications.
            ListItemHeight = uiSettings.ListItemHeight;
            MessageBoxTimeout = uiSettings.MessageBoxDelay;
            Font = new FontSettings(uiSettings.Font);
            TitleFont = new FontSettings(uiSettings.TitleFont);
        }

        /// <summary>
        /// Saves the specified project configuration.
        /// </summary>
        /// <param name="projectConfiguration">The project configuration.</param>
        public void Save(ProjectConfiguration projectConfiguration)
        {
            // Reads the _local brush fields, not the Preview properties, so a preview value set
            // directly is not saved.
            var uiSettings = projectConfiguration.UISettings;
            uiSettings.Background = _localBackground.ConvertToBrushCF();
            // Only the StartColor of the converted brush is kept for foregrounds. A gradient
            // chosen for a foreground is reduced to its first color.
            uiSettings.Foreground = _localForeground.ConvertToBrushCF().StartColor;
            uiSettings.ControlBackground = _localControlBackground.ConvertToBrushCF();
            uiSettings.ControlForeground = _localControlForeground.ConvertToBrushCF().StartColor;
            uiSettings.ListItemHeight = ListItemHeight;
            uiSettings.MessageBoxDelay = MessageBoxTimeout;
            // New FontSettings instances are stored, so the configuration does not hold the same
            // object references as the view model.
            uiSettings.Font = new FontSettings(Font);
            uiSettings.TitleFont = new FontSettings(TitleFont);
        }

        /// <summary>
        /// Shows the full color dialog owned by the main window handle and passes a new solid brush
        /// to the action only on OK.
        /// </summary>
        private void OpenColorDialog(Action<Brush> action)
        {
            var colorDialog = new MoreColorsDialog();
            var win32Window = new Win32WindowWrapper(WindowExtensions.MainWindowHandle);
            colorDialog.FullOpen = true;

            var result = colorDialog.ShowDialog(win32Window);

            if (result != DialogResult.OK)
                return;

            // The dialog's color is converted to the color type SolidColorBrush expects before the
            // brush is built.
            var colorFx = ColorConverterFX.ConvertToFXColor(colorDialog.Color);
            action(new SolidColorBrush(colorFx));
        }

        private static SolidColorBrush Freeze(SolidColorBrush brush)
        {
            brush.Freeze();

            return brush;
        }

        /// <summary>
        /// Checks the minute, hour and second components and then the whole span, setting the same
        /// message and stopping at the first failure. For example, -00:00:30 passes the minute and
        /// hour checks but fails on Seconds = -30. A value passing all four checks clears the
        /// error.
        /// </summary>
        private void ValidateMessageBoxTimeout()
        {
            if (_messageBoxTimeout.Minutes < 0 || _messageBoxTimeout.Minutes > 59)
            {
                SetError(nameof(MessageBoxTimeout), TextsIde.ZeroOrNonNegativeNumber);
                return;
            }

            if (_messageBoxTimeout.Hours > 99)
            {
                SetError(nameof(MessageBoxTimeout), TextsIde.ZeroOrNonNegativeNumber);
                return;
            }
            
            if (_messageBoxTimeout.Seconds < 0 || _messageBoxTimeout.Seconds > 59)
            {
                SetError(nameof(MessageBoxTimeout), TextsIde.ZeroOrNonNegativeNumber);
                return;
            }

            if (_messageBoxTimeout < System.TimeSpan.Zero)
            {
                SetError(nameof(MessageBoxTimeout), TextsIde.ZeroOrNonNegativeNumber);
                return;
            }

            ClearError(nameof(MessageBoxTimeout));
        }

        /// <summary>
        /// Re-runs both validators without a value change, which the setters' early return would
        /// otherwise skip.
        /// </summary>
        internal void ValidateAllProperties()
        {
            ValidateMessageBoxTimeout();
            ValidateListItemHeight();
        }

        internal void ShowErrorMessage()
        {
            // When no message box service is registered, nothing is shown.
            var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
            messageBoxService?.Show(
                TextsIde.ZeroOrNonNegativeNumber,
                TextsIde.CanConvertStringMsgBoxCaption,
                PeldevioMessageBoxButtons.OK,
                PeldevioMessageBoxIcon.Warning,
                PeldevioDialogResult.OK, true);
        }

        private void ValidateListItemHeight()
        {
            // A zero or negative height sets the message. For example, 0 gives an error and 24
            // passes null, which clears it.
            var error = _listItemHeight <= 0 ? TextsIde.ZeroOrNonNegativeNumber : null;
            SetError(nameof(ListItemHeight), error);
        }

        #endregion

        #region Implementation of INotifyDataErrorInfo

        /// <inheritdoc />
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <inheritdoc />
        public bool HasErrors
        {
            // Counts only non-empty lists, because cleared entries stay in the dictionary.
            get => _errors.Any(x => x.Value.Count > 0);
        }

        /// <inheritdoc />
        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name returns null rather than errors for the whole object, and a
            // property never validated also returns null.
            if (!string.IsNullOrEmpty(propertyName) && _errors.ContainsKey(propertyName))
            {
                return _errors[propertyName];
            }

            return null;
        }

        /// <summary>
        /// Replaces, not appends, the property's messages, keeping at most one. A null or empty
        /// error leaves the list empty. ErrorsChanged fires even when nothing actually changed.
        /// </summary>
        private void SetError(string propertyName, string error)
        {
            if (!_errors.ContainsKey(propertyName))
                _errors[propertyName] = new List<string>();

            _errors[propertyName].Clear();

            if (!string.IsNullOrEmpty(error))
            {
                _errors[propertyName].Add(error);
            }

            // The handler is copied to a local before the null check, so the check and the call
            // use the same delegate.
            var handler = ErrorsChanged;

            if (handler == null)
                return;

            handler(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Passing null goes through SetError's empty check, so the list is cleared and
        /// ErrorsChanged still fires.
        /// </summary>
        private void ClearError(string propertyName)
        {
            SetError(propertyName, null);
        }

        #endregion
        /// <summary>
        /// Each Pick handler targets one brush setter through the shared color dialog routine.
        /// </summary>
        private void PickBackgroundColor() => OpenColorDialog(brush => Background = brush);

        private void PickForegroundColor() => OpenColorDialog(brush => Foreground = brush);

        private void PickControlBackgroundColor() => OpenColorDialog(brush => ControlBackground = brush);

        private void PickControlForegroundColor() => OpenColorDialog(brush => ControlForeground = brush);
    }
}
