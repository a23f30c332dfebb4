/*
 * Base for commands. It implements ICommand and ICommandStateNotification through explicit members
 * that forward to protected virtuals, so subclasses override CanExecute, Execute,
 * CanExecuteChanged and IsCanExecuteRequeryEnabled instead of the interfaces. It also carries
 * display data: text, font icon, images, tooltip content and key tip. The large, small and tooltip
 * image getters build a BitmapImage from their URI on first read and cache it. Only LargeImage,
 * SmallImage (also when set through their URI setters) and ToolTipDescription raise
 * PropertyChanged.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Commands;

public abstract class CommandBase : NotifyPropertyChanged, ICommand, ICommandStateNotification
{
    private ImageSource _largeImage;
    private ImageSource _smallImage;
    private string _toolTipTitle;
    private string _toolTipDescription;
    private ImageSource _toolTipImage;
    private Uri _largeImageUri;
    private Uri _smallImageUri;
    /// <summary>
    /// Backing delegate for CanExecuteChanged; FireCanExecuteChanged invokes whatever the event
    /// accessors have added here.
    /// </summary>
    private EventHandler _canExecuteChanged;
    private string _text;
    private Uri _toolTipImageUri;
    private string _toolTipFooterTitle;
    private string _toolTipFooterDescription;
    private Uri _toolTipFooterImage;
    private string _keyTip;

    /// <summary>
    /// By default a command can always execute; subclasses narrow this.
    /// </summary>
    protected virtual bool CanExecute(object parameter)
    {
        return true;
    }

    protected virtual void Execute(object parameter)
    {
    }

    /// <summary>
    /// ICommand subscriptions pass through this virtual event. An override that stores handlers
    /// elsewhere leaves them out of _canExecuteChanged, and FireCanExecuteChanged will then not
    /// reach them.
    /// </summary>
    protected virtual event EventHandler CanExecuteChanged
    {
        add { _canExecuteChanged += value; }
        remove { _canExecuteChanged -= value; }
    }

    protected virtual void FireCanExecuteChanged()
    {
        // With no subscribers the delegate is null and nothing is raised.
        if (_canExecuteChanged != null)
        {
            _canExecuteChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Exposed through ICommandStateNotification; false here, and GlobalCommand overrides it to
    /// true.
    /// </summary>
    protected virtual bool IsCanExecuteRequeryEnabled
    {
        get { return false; }
    }

    public string Text
    {
        get
        {
            return _text;
        }

        set
        {
            _text = value;
        }
    }

    /// <summary>
    /// The font icon glyph shown for this command; null when the command has none.
    /// </summary>
    public string FontIcon { get; set; }

    public ImageSource LargeImage
    {
        get
        {
            // An image set directly takes precedence over the URI; the URI is used only while the
            // cached image is null.
            if (_largeImage == null && LargeImageUri != null)
            {
                _largeImage = new BitmapImage(LargeImageUri);
            }

            return _largeImage;
        }

        set
        {
            if (_largeImage != value)
            {
                _largeImage = value;
                FirePropertyChanged(() => LargeImage);
            }
        }
    }

    public Uri LargeImageUri
    {
        get
        {
            return _largeImageUri;
        }

        // Setting a null URI clears the image.
        set
        {
            if (_largeImageUri != value)
            {
                _largeImageUri = value;
                // Assigning through the LargeImage property, not the field, raises PropertyChanged
                // and replaces any cached image; an unchanged URI skips the rebuild.
                LargeImage = _largeImageUri != null ? new BitmapImage(_largeImageUri) : null;
            }
        }
    }

    public ImageSource SmallImage
    {
        get
        {
            if (_smallImage == null && SmallImageUri != null)
            {
                _smallImage = new BitmapImage(SmallImageUri);
            }

            return _smallImage;
        }

        set
        {
            if (_smallImage != value)
            {
                _smallImage = value;
                FirePropertyChanged(() => SmallImage);
            }
        }
    }

    public Uri SmallImageUri
    {
        get
        {
            return _smallImageUri;
        }

        set
        {
            if (_smallImageUri != value)
            {
                _smallImageUri = value;
                // Same pattern as LargeImageUri: a new URI rebuilds SmallImage and raises its
                // change notification.
                SmallImage = _smallImageUri != null ? new BitmapImage(_smallImageUri) : null;
            }
        }
    }
    #region Tooltip related properties

    public string ToolTipTitle
    {
        get
        {
            // The title falls back to Text when empty, and a key tip is appended in brackets:
            // title "Save" with key tip "S" gives "Save (S)".
            var tooltipTitle = _toolTipTitle;
            if (string.IsNullOrEmpty(tooltipTitle))
            {
                tooltipTitle = Text;
            }

            if (!string.IsNullOrEmpty(KeyTip))
            {
                return string.Format("{0} ({1})", tooltipTitle, KeyTip);
            }

            return tooltipTitle;
        }

        set
        {
            _toolTipTitle = value;
        }
    }

    public string ToolTipDescription
    {
        get
        {
            return _toolTipDescription;
        }

        set
        {
            if (_toolTipDescription != value)
            {
                _toolTipDescription = value;
                FirePropertyChanged(() => ToolTipDescription);
            }
        }
    }

    public ImageSource ToolTipImage
    {
        get
        {
            // Unlike the large and small image URIs, setting ToolTipImageUri does not touch a
            // cached image; the URI is read only while _toolTipImage is null.
            if (_toolTipImage == null && ToolTipImageUri != null)
            {
                _toolTipImage = new BitmapImage(ToolTipImageUri);
            }

            return _toolTipImage;
        }

        set
        {
            _toolTipImage = value;
        }
    }

    public Uri ToolTipImageUri
    {
        get
        {
            return _toolTipImageUri;
        }

        set
        {
            _toolTipImageUri = value;
        }
    }

    public string ToolTipFooterTitle
    {
        get
        {
            return _toolTipFooterTitle;
        }

        set
        {
            _toolTipFooterTitle = value;
        }
    }

    public string ToolTipFooterDescription
    {
        get
        {
            return _toolTipFooterDescription;
        }

        set
        {
            _toolTipFooterDescription = value;
        }
    }

    public Uri ToolTipFooterImage
    {
        get
        {
            return _toolTipFooterImage;
        }

        set
        {
            _toolTipFooterImage = value;
        }
    }

    public string KeyTip
    {
        get
        {
            return _keyTip;
        }

        set
        {
            _keyTip = value;
        }
    }

    #endregion

    #region ICommand Members

    /// <summary>
    /// WPF calls these explicit members, and each one forwards to the protected virtual of the same
    /// name.
    /// </summary>
    bool ICommand.CanExecute(object parameter)
    {
        return this.CanExecute(parameter);
    }

    event EventHandler ICommand.CanExecuteChanged
    {
        add
        {
            // Adds through the protected virtual event, so a subclass override of
            // CanExecuteChanged also receives WPF's handlers.
            CanExecuteChanged += value;
        }

        remove
        {
            CanExecuteChanged -= value;
        }
    }

    void ICommand.Execute(object parameter)
    {
        this.Execute(parameter);
    }

    #endregion

    #region ICommandStateNotification Members

    /// <summary>
    /// Lets a holder of this interface raise CanExecuteChanged without access to the protected
    /// members.
    /// </summary>
    void ICommandStateNotification.NotifyCanExecuteChanged()
    {
        this.FireCanExecuteChanged();
    }

    bool ICommandStateNotification.IsCanExecuteRequeryEnabled
    {
        get { return IsCanExecuteRequeryEnabled; }
    }

    #endregion
}
