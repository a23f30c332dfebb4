using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Media;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Adapter for the MediaPlayerCF control.
    /// </summary>
    public class MediaPlayerCFAdapter : WindowsControlCFAdapter
    {
        private MediaPlayerCF _mediaPlayer;
		private EventHandler<MediaStateChangedEventArgs> mediaStateChanged;

        /// <summary>
        /// The adapted object is the real control.
        /// </summary>
        public override object AdaptedObject
        {
            get { return base.AdaptedObject; }
			set
			{
				_mediaPlayer = (MediaPlayerCF)value;
				_mediaPlayer.MediaStateChanged += HandleMediaStateChanged;
				base.AdaptedObject = value;
			}
        }

        /// <summary>
        /// The source URL of the media. It can be web URL or local URL.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Source
        {
            get { return _mediaPlayer.Source; }
            set
            {
                if (value == null)
                {
                    _mediaPlayer.Source = null;
                    return;
                }

                if (value == _mediaPlayer.Source)
                {
                    return;
                }

                var src = UrlValidator.CheckAndCorrectMediaRuntimeUrl(value, _mediaPlayer.UseProjectFilesAsSource, _mediaPlayer.UseExternalCFcardAsSource);

                if (!string.IsNullOrEmpty(src))
                {
                    _mediaPlayer.Source = src;
                }                
            }
        }

        /// <summary>
        /// Gets the current state of the media.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public MediaStateCF MediaState => _mediaPlayer.MediaState;

        /// <summary>
        /// Gets the duration of the media.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public TimeSpan Duration => _mediaPlayer.Duration;

        /// <summary>
        /// Gets or sets the position of the media.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public TimeSpan Position
        {
            get { return _mediaPlayer.Position; }
            set { _mediaPlayer.Position = value; }
        }

        /// <summary>
        /// Plays the media.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Play()
        {
            _mediaPlayer.Play();
        }
       
        /// <summary>
        /// Pauses the media.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Pause()
        {
            _mediaPlayer.Pause();
        }

        /// <summary>
        /// Stops the media.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Stop()
        {
            _mediaPlayer.Stop();
        }

        /// <summary>
        /// Occurs when media state changes from one to another
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler<MediaStateChangedEventArgs> MediaStateChanged
        {
            add { mediaStateChanged += value; }
            remove { mediaStateChanged -= value; }
        }

        private void HandleMediaStateChanged(object sender, MediaStateChangedEventArgs e)
        {
            mediaStateChanged?.Invoke(this, e);
        }
    }
}
