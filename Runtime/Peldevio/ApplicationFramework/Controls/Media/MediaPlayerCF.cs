/*
 * Hosts a media player in a user control with play/pause, stop and open buttons and a seek
 * trackbar. The player wrapper is created only on Windows CE; elsewhere it stays null, so every
 * playback member returns early and MediaState reports None. Setting Source checks the path
 * through UrlValidator and passes it to the wrapper. The wrapper's StateChange events then drive
 * the UI: Playing starts a 250 ms timer that copies the position into the trackbar, and Paused or
 * Stopped halts it. Trackbar changes made by the user seek the player, while changes made by the
 * timer are ignored through the dragInProgress flag.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Drawing;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using System.Runtime.InteropServices;
using AxMediaPlayerCELib;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using System.Threading;
using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Dialogs;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Diagnostics.CodeAnalysis;
using Core.Api.DI;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Lifecycle;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Attributes;
using CpuArchitecture = Core.Api.DI.PlatformFactory.CpuArchitecture;

namespace Peldevio.ApplicationFramework.Controls.Media
{
    /// <summary>
    /// Keeps the chosen Source in a field independent of the player, so hibernation can clear the
    /// player's source and later re-apply the same value.
    /// </summary>
    [ScriptAdapter(typeof(MediaPlayerCFAdapter))]
    [CopyToOutput("MediaPlayerCF.dll", false, false, CpuArchitecture.All)]
    [CopyToOutput("MediaPlayerCELib.dll", false, false, CpuArchitecture.All)]
    [CopyToOutput("MediaPlayerCE.dll", false, false, CpuArchitecture.All)]
    public class MediaPlayerCF : UserControl, INotifyPropertyChanged, ISupportInitialize, IHibernation
    {
        /// <summary>
        /// Divisor between player positions and trackbar values: 10,000 ticks of 100 ns make one
        /// millisecond, so the trackbar counts milliseconds.
        /// </summary>
        private const int trackBarTickCount = 10000;
        /// <summary>
        /// Milliseconds between trackbar refreshes while a clip plays.
        /// </summary>
        private const int positionTimerInterval = 250;

        /// <summary>
        /// Raises PropertyChanged for Source; the INotifyPropertyChanged event forwards its
        /// subscriptions here.
        /// </summary>
        private readonly NotifyPropertyChangedHelperCF notifyHelperCF;
        /// <summary>
        /// Resolved only through Value, so the message box service is looked up the first time a
        /// dialog is needed.
        /// </summary>
        private readonly ILazy<IMessageBoxServiceCF> messageBoxServiceCF;

        private string source;
        /// <summary>
        /// True while the code itself writes the trackbar, so the resulting ValueChanged does not
        /// seek the player back.
        /// </summary>
        private bool dragInProgress;
        /// <summary>
        /// Set each time the player enters Playing and kept until the next Playing transition.
        /// </summary>
        private TimeSpan duration;
        /// <summary>
        /// False between BeginInit and EndInit, which defers applying ShowOpenButton until designer
        /// initialization finishes.
        /// </summary>
        private bool initialized;
        private EventHandler<MediaStateChangedEventArgs> mediaStateChangedHandler;

        private IErrorReporterService errorReporterService;
        private ComponentResourceManager resourcesManager;

        private Bitmap playImage;
        private Bitmap pauseImage;
        private bool showOpenButton;
        /// <summary>
        /// Child control filling videoPanel whose window handle the wrapper renders video into.
        /// </summary>
        private Control videoParent;
        /// <summary>
        /// Null on any platform other than Windows CE; every member that touches it checks for null
        /// first.
        /// </summary>
        private DirectShowMediaPlayerWrapper mediaPlayer;
        /// <summary>
        /// Set to true only when the open dialog closes without a file; OnSizeChanged then skips
        /// its resolution check.
        /// </summary>
        private bool invokedByOpenButton;
        private bool useProjectFilesAsSource;
        private bool useExternalCFcardAsSource;

        private IContainer components;
        private Panel videoPanel;
        private Peldevio.ApplicationFramework.Controls.Controls.ImageButton playPauseButton;
        private Peldevio.ApplicationFramework.Controls.Controls.ImageButton stopButton;
        private TrackBar progressTrackBar;
        private System.Windows.Forms.Timer positionTimer;
        private Peldevio.ApplicationFramework.Controls.Controls.ImageButton openButton;

        public MediaPlayerCF()
            : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>())
        {

        }

        public MediaPlayerCF(ILazy<IMessageBoxServiceCF> messageBoxServiceCF)
        {
            this.messageBoxServiceCF = messageBoxServiceCF;

            notifyHelperCF = new NotifyPropertyChangedHelperCF(this);
            initialized = true;
            showOpenButton = true;

            InitializeComponent();

            InitializeTimer();
            InitializeVideoWindow();
        }

        /// <summary>
        /// Reference to the ResourceManager which has access to all the main terminal application translations.
        /// </summary>
        public ComponentResourceManager ResourcesManager
        {
            // Created on first access and reused afterwards.
            get { return resourcesManager ?? (resourcesManager = new ComponentResourceManager(typeof(MediaPlayerCF))); }
        }

        /// <summary>
        /// Visibility and behavior of the button for selecting and playing new file.
        /// </summary>
        public bool ShowOpenButton
        {
            get { return showOpenButton; }
            set
            {
                showOpenButton = value;
                RefreshOpenButtonVisibility();
            }
        }

        /// <summary>
        /// State of the player (Playing/Paused/Stopped).
        /// </summary>
        public MediaStateCF MediaState
        {
            get
            { 
                // No player exists off Windows CE, so the state is None rather than a value read
                // from the wrapper.
                if(mediaPlayer == null)
                    return MediaStateCF.None;
                return mediaPlayer.State; 
            }
        }

        /// <summary>
        /// If true, it enables all file types from projects resources folder.
        /// Otherwise, media player can play mpeg, wav, wma, asf, avi, wm files and similar.
        /// </summary>
        public bool UseProjectFilesAsSource
        {
            get { return useProjectFilesAsSource; }
            set { useProjectFilesAsSource = value; }
        }

        /// <summary>
        /// If true, in addition to Project directory, media player also supports external storage card located on terminal.
        /// </summary>
        public bool UseExternalCFcardAsSource
        {
            get { return useExternalCFcardAsSource; }
            set { useExternalCFcardAsSource = value; }
        }

        /// <summary>
        /// Source file to play.
        /// </summary>
        /// <remarks>This property is also exposed as SetSource method in Screen Script.</remarks>
        public string Source
        {
            get
            {
                return source;
            }
            set
            {
                // Assigning the same value again neither reloads the player nor raises
                // PropertyChanged.
                if (source == value)
                    return;
                else
                    source = value;

                // The field already holds the new value even when the player rejects it; only the
                // notification is withheld.
                if (InvokeSourceChange())
                    notifyHelperCF.FirePropertyChanged("Source");
            }
        }

        /// <summary>
        /// Duration of the current clip.
        /// </summary>
        /// <remarks>This property is also exposed in Screen Script.</remarks>
        public TimeSpan Duration
        {
            get
            {
                return duration;
            }
        }

        /// <summary>
        /// Position in current clip.
        /// </summary>
        public TimeSpan Position
        {
            get
            {
                // GetPosition already converts to milliseconds, e.g. a player position of
                // 12,340,000 becomes 1,234 ms.
                return TimeSpan.FromMilliseconds(GetPosition());
            }
            set
            {
                // Fractional milliseconds are truncated, so 1.9 ms seeks to 1 ms.
                SetPosition((int)value.TotalMilliseconds);
            }
        }

        /// <summary>
        /// Service used to report exceptions.
        /// </summary>
        private IErrorReporterService ErrorReporterService
        {
            get
            {
                // A null result is not stored, so the lookup is retried on every access until the
                // service is found.
                return errorReporterService ?? (errorReporterService = ServiceContainerCF.GetServiceSafe<IErrorReporterService>());
            }
        }

        /// <summary>
        /// Image shown if video is playing. None fit resolutions: 133X62 (Q7, QT7), 143X42 (M7, MT7), 123X62 (NX7), 143X62 (M8, MT8)
        /// </summary>
        private Bitmap PlayImage
        {
            get
            {
                // Loaded from the resources once and cached; PauseImage below works the same way.
                return playImage ?? (playImage = (Bitmap) ResourcesManager.GetObject("video_play"));
            }
        }

        /// <summary>
        /// Image shown if video is paused. None fit resolutions: 133X62 (Q7, QT7), 143X42 (M7, MT7), 123X62 (NX7), 143X62 (M8, MT8)
        /// </summary>
        private Bitmap PauseImage
        {
            get
            {
                return pauseImage ?? (pauseImage = (Bitmap) ResourcesManager.GetObject("video_pause"));
            }
        }

        #region EVENTS
        public event EventHandler<MediaStateChangedEventArgs> MediaStateChanged
        {
            add
            {
                mediaStateChangedHandler += value;
            }
            remove
            {
                mediaStateChangedHandler -= value;
            }
        }

        #endregion

        /// <summary>
        /// Stop playing current clip (rewind to start).
        /// </summary>
        /// <remarks>This method is also exposed in Screen Script.</remarks>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't want to break the code execution because of some external stuff.")]
        public void Stop()
        {
            // Unlike Play, Stop and Pause catch no COMException, so any failure reaches the
            // caller.
            if (mediaPlayer == null)
                return;

            mediaPlayer.Stop();
        }

        /// <summary>
        /// Play the clip. Resume if paused.
        /// </summary>
        /// <remarks>This method is also exposed in Screen Script.</remarks>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't want to break the code execution because of some external stuff.")]
        public void Play()
        {
            if (mediaPlayer == null)
                return;
            // A COMException is reported and shown as an unsupported-file message instead of
            // propagating.
            try
            {
                mediaPlayer.Play();
            }
            catch (COMException ex)
            {
                ReportException(ex);
            }
        }

        /// <summary>
        /// Pause the video.
        /// </summary>
        /// <remarks>This method is also exposed in Screen Script.</remarks>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't want to break the code execution because of some external stuff.")]
        public void Pause()
        {
            if (mediaPlayer == null)
                return;

            mediaPlayer.Pause();
        }

        private void InitializeTimer()
        {
            // A Windows Forms timer ticks on the UI thread, so the tick handler can set the
            // trackbar directly.
            positionTimer = new System.Windows.Forms.Timer();
            positionTimer.Interval = positionTimerInterval;
            positionTimer.Tick += OnPositionTimerTick;
        }

        private void OnPositionTimerTick(object sender, EventArgs e)
        {
            SetCurrentPosition();
        }

        private void SetCurrentPosition()
        {
            if (mediaPlayer == null)
                return;

            // SetTrackPosition raises and clears the flag itself, so the flag is false again when
            // it returns.
            dragInProgress = true;
            // Example: a position of 12,340,000 ticks becomes trackbar value 1,234.
            SetTrackPosition((int)(mediaPlayer.Position / trackBarTickCount));
            dragInProgress = false;
        }

        private void SetTrackPosition(int position)
        {
            dragInProgress = true;

            // Setting Value raises ValueChanged, which reaches SetPosition; SetPosition returns
            // early while the flag is set.
            progressTrackBar.Value = position;

            dragInProgress = false;
        }

        /// <summary>
        /// Create a Window to hold the video.
        /// </summary>
        private void InitializeVideoWindow()
        {
            // Off Windows CE no wrapper is created, so the control shows only its buttons and
            // trackbar.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
                return;

            videoParent = new Control
            {
                Dock = DockStyle.Fill
            };

            videoPanel.Controls.Add(videoParent);

            mediaPlayer = new DirectShowMediaPlayerWrapper(videoParent.Handle);

            // State changes from the wrapper are the only path that starts or stops the position
            // timer and updates the buttons.
            mediaPlayer.StateChange += OnMediaPlayerStateChanged;
        }

        private void InitializeDuration()
        {
            if (mediaPlayer == null)
                return;

            // The wrapper duration is in 100 ns ticks; e.g. 25,000,000 gives 2.5 s and a trackbar
            // maximum of 2,500.
            duration = new TimeSpan(mediaPlayer.Duration);

            // Wait until StateChange so all needed information is available
            progressTrackBar.Maximum = (int)duration.TotalMilliseconds;
            // Runs on every Playing transition, including a resume after Pause, so the duration
            // and maximum are read again each time.
            positionTimer.Enabled = true;
            playPauseButton.Image = PlayImage;
            progressTrackBar.Enabled = true;
        }

        private void PauseClip()
        {
            // The timer stops first so that no tick overwrites the final position written by the
            // next line.
            positionTimer.Enabled = false;
            SetCurrentPosition();
            playPauseButton.Image = PauseImage;
        }

        private void ResetClip()
        {
            positionTimer.Enabled = false;
            playPauseButton.Image = PauseImage;
            SetCurrentPosition();
            // The trackbar stays disabled until the next Playing transition re-enables it.
            progressTrackBar.Enabled = false;
        }

        private void OnMediaPlayerStateChanged(object sender, _IMediaPlayerControlEvents_MediaStateChangedEvent e)
        {
            // States other than Playing, Paused and Stopped change no UI but are still passed on
            // to subscribers.
            MediaStateCF newMediaStateCF = (MediaStateCF)e.newMediaState;

            switch (newMediaStateCF)
            {
                case MediaStateCF.Playing:
                    InitializeDuration();
                    break;

                case MediaStateCF.Paused:
                    PauseClip();
                    break;

                case MediaStateCF.Stopped:
                    ResetClip();
                    break;
            }

            RaiseMediaStateChanged(newMediaStateCF);
        }

        private void RaiseMediaStateChanged(MediaStateCF newMediaStateCF)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate.
            var temp = mediaStateChangedHandler;

            if (temp == null)
                return;

            temp(this, new MediaStateChangedEventArgs(newMediaStateCF));
        }

        private void OnPlayControlMouseUp(object sender, EventArgs e)
        {
            try
            {
                // Any state other than Playing, including None, starts playback; this catch mainly
                // covers Pause, since Play handles its own COMException.
                if (MediaState != MediaStateCF.Playing)
                    Play();
                else
                    Pause();
            }
            catch (COMException ex)
            {
                ReportException(ex);
            }
        }

        private void OnStopControlMouseUp(object sender, EventArgs e)
        {
            Stop();
        }

        private void ReportException(Exception ex)
        {
            // The reporter may be null; the message box is shown either way, with the
            // unsupported-file text whatever the exception type.
            var reporter = ErrorReporterService;
            if (reporter != null)
            {
                reporter.Report(ex);
            }
            ShowErrorMessageBox();
        }

        private void ShowErrorMessageBox()
        {
            messageBoxServiceCF.Value.Show(TextsCF.MediaPlayerUnsupportedFile.GetTranslation(), TextsCF.MediaPlayerUnsupportedFileHeader.GetTranslation(), true, null);
        }

        /// <summary>
        /// Returns whether the Source change should be announced. It is true when there is no
        /// player, when the source is cleared or loaded, or when the file is not found, and false
        /// when the URL check yields nothing or another exception occurs.
        /// </summary>
        private bool InvokeSourceChange()
        {
            try
            {
                // Without a player the value is only stored, and the notification still fires.
                if (mediaPlayer == null)
                    return true;

                if (string.IsNullOrEmpty(Source))
                {
                    // An empty Source unloads the clip from the player instead of going through
                    // URL validation.
                    mediaPlayer.Source = string.Empty;
                    return true;
                }

                // The local variable shadows the field and receives the corrected URL, which
                // depends on the two source-location flags.
                string source = UrlValidator.CheckAndCorrectMediaRuntimeUrl(Source, UseProjectFilesAsSource, UseExternalCFcardAsSource);

                // An empty result means the path was rejected; the player keeps its previous clip.
                if (string.IsNullOrEmpty(source))
                    return false;

                mediaPlayer.Source = source;
            }
            catch (FileNotFoundException)
            {
                // A missing file is neither reported nor shown, and the player keeps its previous
                // source.
                return true;
            }
            catch (Exception ex)
            {
                ReportException(ex);
                return false;
            }

            return true;
        }

        private void InvokeHibernationScriptStop()
        {
            // Stop is called before the source is cleared; both steps are skipped when there is no
            // player.
            Stop();

            if (mediaPlayer == null)
                return;
            mediaPlayer.Source = string.Empty;
        }

        private void InvokeHibernationScriptResume()
        {
            // Re-applies the stored Source to the player; the result is ignored, so no
            // PropertyChanged is raised on resume.
            InvokeSourceChange();
        }

        private void OnTrackBarValueChanged(object sender, EventArgs e)
        {
            SetPosition(progressTrackBar.Value);
        }

        private void SetPosition(int position)
        {
            // Ignores changes made by the timer or by SetTrackPosition, so only user moves of the
            // trackbar seek.
            if (dragInProgress == true)
                return;

            if (mediaPlayer == null)
                return;

            // Widening to long before multiplying avoids int overflow: 300,000 ms times 10,000 is
            // 3,000,000,000, above int.MaxValue.
            mediaPlayer.Position = position * (long)trackBarTickCount;
        }

        private int GetPosition()
        {
            if (mediaPlayer == null)
                return 0;

            // Integer division drops partial milliseconds, e.g. 12,345,678 ticks gives 1,234.
            return (int)(mediaPlayer.Position / trackBarTickCount);
        }

        private void OnOpenButtonClick(object sender, EventArgs e)
        {
            // Reset on every click so that a cancel from an earlier click does not block the
            // resolution check after this one.
            invokedByOpenButton = false;

            FileBrowser fileBrowser = new FileBrowser(TextsCF.FileBrowserOpenFile.GetTranslation());

            // Either source flag adds the project files folder; with neither flag set, no root
            // folder is added.
            if (UseProjectFilesAsSource || UseExternalCFcardAsSource)
                fileBrowser.RootFolders.Add(Path.Combine(PeldevioApplication.StartupPath, DirectoryConstants.ProjectFilesFolderName));

            if (UseExternalCFcardAsSource)
                fileBrowser.RootFolders.Add(TerminalHelper.ExternalStorageCardPath);

            // Modal, so the lines below run only after the dialog closes.
            fileBrowser.ShowDialog();
            if (string.IsNullOrEmpty(fileBrowser.SelectedFile))
            {
                // Tells OnSizeChanged, the next Click handler, to skip the resolution check
                // because no file was chosen.
                invokedByOpenButton = true;
                return;
            }
            // Goes through the Source setter, so the file is validated and loaded before
            // OnSizeChanged reads the video size.
            Source = fileBrowser.SelectedFile;
        }

        /// <summary>
        /// Runs as the second Click handler of openButton, after OnOpenButtonClick has loaded the
        /// selected file. It warns when the video is larger than the project's main screen and lets
        /// the user unload it.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            int newWidth;
            int newHeight;

            if (mediaPlayer == null)
                return;

            if (invokedByOpenButton)
                return;

            var peldevioSize = ((ISettings)GlobalsBase.Instance).ProjectSettings.MainScreenSize;
            var cfWidth = peldevioSize.Width;
            var cfHeight = peldevioSize.Height;

            // The dimensions come from the clip that the Source assignment in the preceding
            // handler loaded.
            mediaPlayer.GetVideoDimensions(out newWidth, out newHeight);

            // A clip over the limit in either width or height triggers the prompt, e.g. 800x480
            // against an 800x400 screen.
            if((newWidth > cfWidth) || (newHeight > cfHeight))
            {
                // No is the default button, and answering No unloads the clip.
                var result = messageBoxServiceCF.Value.Show(string.Format(TextsCF.HighResolutionError.GetTranslation(), cfWidth.ToString(), cfHeight.ToString()), TextsCF.WrongResolution.GetTranslation(), PeldevioMessageBoxButtons.YesNo, PeldevioDialogResult.No);
                if(result.Equals(PeldevioDialogResult.No))
                {
                    // Setting null goes through the Source setter, which clears the player source.
                    Source = null;
                    CreateGraphics();
                }
            }
        }

        private void RefreshOpenButtonVisibility()
        {
            // Before EndInit the value is only stored; EndInit applies it.
            if (initialized)
                openButton.Visible = ShowOpenButton;
        }

        #region ISupportInitialize Members
        void ISupportInitialize.BeginInit()
        {
            initialized = false;
        }

        void ISupportInitialize.EndInit()
        {
            // Applies any ShowOpenButton value set during initialization, now that the flag allows
            // it.
            initialized = true;

            RefreshOpenButtonVisibility();
        }
        #endregion

        /// <summary>
        /// Re-establish properties of the video.
        /// </summary>
        void IHibernation.OnActivated()
        {
            InvokeHibernationScriptResume();
        }

        /// <summary>
        /// Stop video if being played - prevent crashes.
        /// </summary>
        void IHibernation.OnDeactivated()
        {
            InvokeHibernationScriptStop();
        }

        #region INotifyProperyChanged Members

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { notifyHelperCF.PropertyChanged += value; }
            remove { notifyHelperCF.PropertyChanged -= value; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The wrapper is disposed before its StateChange handler is removed.
            if (mediaPlayer != null)
            {
                mediaPlayer.Dispose();
                mediaPlayer.StateChange -= OnMediaPlayerStateChanged;
            }

            // The timer is stopped, unhooked and disposed whatever the disposing flag is, so no
            // tick can touch the disposed player.
            positionTimer.Enabled = false;
            positionTimer.Tick -= OnPositionTimerTick;
            positionTimer.Dispose();
            positionTimer = null;

            // Designer components are disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. openButton's Click is wired to OnOpenButtonClick and then to
        /// OnSizeChanged; the handlers run in that order, and the resolution check relies on it.
        /// The trackbar starts disabled, and its maximum is replaced once a clip plays.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MediaPlayerCF));
            videoPanel = new Panel();
            playPauseButton = new Peldevio.ApplicationFramework.Controls.Controls.ImageButton();
            stopButton = new Peldevio.ApplicationFramework.Controls.Controls.ImageButton();
            progressTrackBar = new TrackBar();
            openButton = new Peldevio.ApplicationFramework.Controls.Controls.ImageButton();
            SuspendLayout();
            // 
            // videoPanel
            // 
            videoPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            videoPanel.Location = new Point(3, 3);
            videoPanel.Name = "videoPanel";
            videoPanel.Size = new Size(423, 318);
            // 
            // playPauseButton
            // 
            playPauseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            playPauseButton.Image = (Bitmap)resources.GetObject("playPauseButton.Image");
            playPauseButton.Location = new Point(101, 348);
            playPauseButton.Name = "playPauseButton";
            playPauseButton.Size = new Size(86, 36);
            playPauseButton.TabIndex = 1;
            playPauseButton.MouseUp += OnPlayControlMouseUp;
            // 
            // stopButton
            // 
            stopButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            stopButton.Image = (Bitmap)resources.GetObject("stopButton.Image");
            stopButton.Location = new Point(194, 348);
            stopButton.Name = "stopButton";
            stopButton.Size = new Size(86, 36);
            stopButton.TabIndex = 2;
            stopButton.MouseUp += OnStopControlMouseUp;
            // 
            // progressTrackBar
            // 
            progressTrackBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            progressTrackBar.Enabled = false;
            progressTrackBar.LargeChange = 10000;
            progressTrackBar.Location = new Point(3, 319);
            progressTrackBar.Maximum = 100000;
            progressTrackBar.Name = "progressTrackBar";
            progressTrackBar.Size = new Size(423, 32);
            progressTrackBar.TabIndex = 4;
            progressTrackBar.TickStyle = TickStyle.None;
            progressTrackBar.ValueChanged += OnTrackBarValueChanged;
            // 
            // openButton
            // 
            openButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            openButton.Image = (Bitmap)resources.GetObject("openButton.Image");
            openButton.Location = new Point(9, 348);
            openButton.Name = "openButton";
            openButton.Size = new Size(86, 36);
            openButton.TabIndex = 5;
            openButton.Click += OnOpenButtonClick;
            openButton.Click += OnSizeChanged;
            // 
            // MediaPlayerCF
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(openButton);
            Controls.Add(stopButton);
            Controls.Add(playPauseButton);
            Controls.Add(videoPanel);
            Controls.Add(progressTrackBar);
            Name = "MediaPlayerCF";
            Size = new Size(429, 387);
            ResumeLayout(false);
        }
    }
}
