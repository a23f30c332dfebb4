/*
 * Builds the content of an upgrade assistant dialog for the open project. During construction it
 * loads the project's file through the document IO helper, runs the unsupported-features detector
 * over it, and sorts the result into bound collections. Features tagged V4_0 only switch on a
 * fixed system-settings notice, features tagged V4_2_SP3 become information messages, and all
 * other features plus the detected controls fill their own lists. Row clicks expand or collapse a
 * named panel inside the clicked row and rotate its spinner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using log4net;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector;
using Core.Api.Utilities;
using SoftwareVersionDefinition = Peldevio.ApplicationFramework.Interfaces.UnsupportedFeatureVersion;
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant
{
    internal sealed class UpgradeAssistantDialogViewModel : DialogBaseViewModel
    {
        /// <summary>
        /// Opened by NavigateCommand and also exposed to the view through HyperLinkUri.
        /// </summary>
        private static readonly string HyperlinkUri =
            @"https://support.valnelor.com/en/support/solutions/articles/5000873201-version-upgrade-notes";

        /// <summary>
        /// All three lazy dependencies have their Value read inside the constructor, through
        /// LoadData and the suppression lookup, so they are resolved when the dialog model is
        /// created.
        /// </summary>
        private readonly ILazy<IProjectManager> _projectManager;
        private readonly Lazy<IUnsupportedFeaturesDetector> _detector;
        private readonly Lazy<IDocumentIoHelper> _documentIoHelper;
        private ObservableCollection<IUnsupportedFeature> _unsupportedFeatures = new ObservableCollection<IUnsupportedFeature>();
        private ObservableCollection<string> _unsupportedControls = new ObservableCollection<string>();
        /// <summary>
        /// Copied from the project's SuppressUnsupportedFeatures at construction; the setter only
        /// raises a change notification and nothing here writes the value back to the project.
        /// </summary>
        private bool _isUnsupportedFeaturesSuppressed;
        private ObservableCollection<IUnsupportedFeature> _informationMessages = new ObservableCollection<IUnsupportedFeature>();
        private readonly ICommand _onRowClickedCommand;
        private readonly ICommand _navigateCommand;

        private static readonly ILog Log = LogManager.GetLogger(typeof(UpgradeAssistantDialogViewModel));

        internal UpgradeAssistantDialogViewModel(
            ILazy<IProjectManager> projectManager,
            Lazy<IUnsupportedFeaturesDetector> detector,
            Lazy<IDocumentIoHelper> documentIoHelper)
        : base(CommandType.All)
        {
            Assert.IsNotNull(projectManager, Assert.Argument);
            _projectManager = projectManager;

            Assert.IsNotNull(detector, Assert.Argument);
            _detector = detector;

            Assert.IsNotNull(documentIoHelper, Assert.Argument);
            _documentIoHelper = documentIoHelper;

            _onRowClickedCommand = new DelegateCommand<object>(OnRowClicked);
            
            // LoadData adds to the collections created by the field initializers instead of
            // replacing them, so the collection setters and their notifications are not involved;
            // the Visibility getters give correct results because bindings read them after
            // construction.
            LoadData();

            IsUnsupportedFeaturesSuppressed = _projectManager.Value.Project.SuppressUnsupportedFeatures;

            // UseShellExecute lets the shell open the address with its registered handler; any
            // exception is logged and swallowed, so a failed launch never reaches the dialog.
            _navigateCommand = new DelegateCommand(() =>
            {
                try
                {
                    Process.Start(new ProcessStartInfo(HyperlinkUri) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    Log.Error("Unable to start process: " + HyperlinkUri, ex);
                }
            });
        }

        public ICommand OnRowClickedCommand => _onRowClickedCommand;

        public ICommand NavigateCommand => _navigateCommand;

        public string HyperLinkUri => HyperlinkUri;

        public bool IsUnsupportedFeaturesSuppressed
        {
            get { return _isUnsupportedFeaturesSuppressed; }
            set
            {
                SetAndFirePropertyChanged(() => IsUnsupportedFeaturesSuppressed, ref _isUnsupportedFeaturesSuppressed, value);
            }
        }

        /// <summary>
        ///     Returns <see cref="Visibility.Visible" /> if <see cref="UnsupportedFeatures" /> has any value;
        ///     otherwise returns <see cref="Visibility.Collapsed"/>.
        /// </summary>
        public Visibility UnsupportedFeaturesVisibility
        {
            get
            {
                // No change notification is raised for this property, so it reflects the count at
                // the moment it is read.
                return UnsupportedFeatures.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        ///     Returns <see cref="Visibility.Visible" /> if <see cref="UnsupportedControls" /> has any value;
        ///     otherwise returns <see cref="Visibility.Collapsed"/>.
        /// </summary>
        public Visibility UnsupportedControlsVisibility
        {
            get
            {
                return UnsupportedControls.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Set once by LoadData; the setter raises no notification, so a later change would not
        /// reach an already bound view.
        /// </summary>
        private Visibility _unsupportedSystemSettingsVisibility = Visibility.Collapsed;

        public Visibility UnsupportedSystemSettingsVisibility
        {
            get { return _unsupportedSystemSettingsVisibility; }
            set { _unsupportedSystemSettingsVisibility = value; }
        }

        /// <summary>
        ///     Returns <see cref="Visibility.Visible" /> if <see cref="InformationMessages" /> has any value;
        ///     otherwise returns <see cref="Visibility.Collapsed"/>.
        /// </summary>
        public Visibility InformationMessagesVisibility
        {
            get
            {
                return InformationMessages.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The descriptions of the features no longer supported in this version
        /// of the Software (<see cref="SoftwareVersionDefinition.Current" />) and
        /// in the projects that were upgraded into this version.
        /// </summary>
        public ObservableCollection<IUnsupportedFeature> UnsupportedFeatures
        {
            get { return _unsupportedFeatures; }
            set
            {
                SetAndFirePropertyChanged(() => UnsupportedFeatures, ref _unsupportedFeatures, value);
            }
        }

        /// <summary>
        /// The descriptions of unsupported controls which are no longer supported in this version
        /// of the Software (<see cref="SoftwareVersionDefinition.Current" />) and
        /// in the projects that were upgraded into this version.
        /// </summary>
        public ObservableCollection<string> UnsupportedControls
        {
            get { return _unsupportedControls; }
            set
            {
                SetAndFirePropertyChanged(() => UnsupportedControls, ref _unsupportedControls, value);
            }
        }

        /// <summary>
        /// Always yields the same two texts, whatever was detected; whether they are shown depends
        /// on UnsupportedSystemSettingsVisibility.
        /// </summary>
        public IEnumerable<string> UnsupportedSystemSettings
        {
            get
            {
                yield return TextsIde.SystemSettingsNoLongerSupported_OS3;
                yield return TextsIde.SystemSettingsNoLongerSupported_Sensitive_Removed;
            }
        }

        public ObservableCollection<IUnsupportedFeature> InformationMessages
        {
            get { return _informationMessages; }
            set
            {
                SetAndFirePropertyChanged(() => InformationMessages, ref _informationMessages, value);
            }
        }

        private void LoadData()
        {
            var documentIoHelper = _documentIoHelper.Value;

            // The detector works on a document built from the content loaded from the project's
            // FilePath, paired with that same path.
            IProjectDocument document = new ProjectDocument(documentIoHelper.LoadDocument(_projectManager.Value.Project.FilePath), _projectManager.Value.Project.FilePath);
            var unsupportedResult = _detector.Value.Detect(document);

            // For a result with features of versions V4_0, V4_2_SP3 and V5_0, only the V5_0
            // feature lands here, the V4_0 one makes the system-settings notice visible, and the
            // V4_2_SP3 one goes to InformationMessages; ToList is needed because ForEach is a List
            // method.
            unsupportedResult.UnsupportedFeatures.Where(x => x.Version != SoftwareVersionDefinition.V4_0 && x.Version != SoftwareVersionDefinition.V4_2_SP3).ToList().ForEach(UnsupportedFeatures.Add);
            unsupportedResult.Controls.ToList().ForEach(UnsupportedControls.Add);
            UnsupportedSystemSettingsVisibility = unsupportedResult.UnsupportedFeatures.Any(x => x.Version == SoftwareVersionDefinition.V4_0)
                ? Visibility.Visible
                : Visibility.Collapsed;
            unsupportedResult.UnsupportedFeatures.Where(x => x.Version == SoftwareVersionDefinition.V4_2_SP3).ToList().ForEach(InformationMessages.Add);
        }

        /// <summary>
        /// Expects the clicked row's Border; null ends at the grid check, while a non-null object
        /// of another type makes the cast throw.
        /// </summary>
        private void OnRowClicked(object parameter)
        {
            var border = (Border)parameter;
            var grid = border?.Child as Grid;

            if (grid == null)
            {
                return;
            }

            // Looks only among the grid's direct children for the panel with this exact element
            // name; without it the click does nothing.
            var wrapPanel = grid.Children.OfType<WrapPanel>().Where(x => x.Name == "ImageContainer_DifferentGraphicsRecommended").FirstOrDefault();

            if (wrapPanel == null)
            {
                return;
            }
            
            // Visible collapses the panel and turns the spinner back to 0 degrees; any other
            // state, Hidden included, shows the panel and turns it to 360.
            if (wrapPanel.Visibility == Visibility.Visible)
            {
                wrapPanel.Visibility = Visibility.Collapsed;
                AnimateRotateSpinner(grid, false);
            }
            else
            {
                wrapPanel.Visibility = Visibility.Visible;
                AnimateRotateSpinner(grid, true);
            }
        }

        private void AnimateRotateSpinner(Grid grid, bool isAnimateClockwise)
        {
            // A row without a direct TextBlock child named spinner still toggles its panel but
            // gets no animation.
            var spinner = grid.Children.OfType<TextBlock>().Where(x => x.Name == "spinner").FirstOrDefault();

            if (spinner == null)
            {
                return;
            }

            // Only To is set, so each animation starts from the current angle; clicking again
            // mid-rotation reverses from wherever the spinner is, and RepeatBehavior(1) plays a
            // single three-second pass.
            var doubleAnimation = new DoubleAnimation
            {
                To = isAnimateClockwise ? 360 : 0,
                Duration = new Duration(TimeSpan.FromSeconds(3)),
                RepeatBehavior = new RepeatBehavior(1)
            };

            // Animates the angle directly on the spinner's RenderTransform object, which therefore
            // has to be a RotateTransform for this to take effect.
            spinner.RenderTransform.BeginAnimation(RotateTransform.AngleProperty, doubleAnimation);
        }
    }
}
