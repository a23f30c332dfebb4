/*
 * A placeholder screen that implements IScreen, IInstantiatable and IScreenSignature with no
 * display behind it. Close, ForwardScreen, BackScreen and StartScreen do nothing. IsCacheable
 * stores whatever it is given, and InstanceName reads as null. Nearly every other member throws
 * NotSupportedException, so code holding this object can close it, move through history and query
 * its cache flags, but any attempt to show, size, secure or bind it fails.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Screen;
using System;
using System.Drawing;

#pragma warning disable 0067

internal class ScreenStub : IScreen, IInstantiatable, IScreenSignature
{
    /// <summary>
    /// Written only through private setters that this class never calls, so IsCachedDeactivated and
    /// IsInCache always read false.
    /// </summary>
    private bool isCachedDeactivated;
    private bool isInCache;
    /// <summary>
    /// The one state field set from outside, through the public IsCacheable setter.
    /// </summary>
    private bool isCacheable;

    #region Public Methods

    /// <summary>
    /// These lifecycle and navigation calls return without doing anything, unlike most members
    /// here.
    /// </summary>
    public void Close() { }

    public void CloseOnMemoryBoundaryReached() { }

    public void ForwardScreen() { }

    public void BackScreen() { }

    /// <summary>
    /// Unlike ForwardScreen and BackScreen, closing navigation is not supported and throws.
    /// </summary>
    public void CloseNavigation() { throw new NotSupportedException(); }

    public void Hide()
    {
        throw new NotSupportedException();
    }

    public void Show()
    {
        throw new NotSupportedException();
    }

    public void Show(Point location)
    {
        throw new NotSupportedException();
    }

    public void Show(int x, int y)
    {
        throw new NotSupportedException();
    }

    public void StartScreen() { }

    public void InitializeSecurity()
    {
        throw new NotSupportedException();
    }
    #endregion

    #region Public Properties

    public bool IsCachedDeactivated
    {
        get
        {
            return isCachedDeactivated;
        }
        private set
        {
            isCachedDeactivated = value;
        }
    }

    public bool IsInCache
    {
        get
        {
            return isInCache;
        }
        private set
        {
            isInCache = value;
        }
    }

    /// <summary>
    /// Position, size, security, popup, modal, template, style and border settings all throw on
    /// both get and set, so no layout information can be read from the stub.
    /// </summary>
    public Point ScreenPosition
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public Size ScreenSize
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public void UpdateScreenSize(Size size)
    {
        throw new NotSupportedException();
    }

    public SecurityGroups SecurityGroups
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public bool PopupScreen
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public bool ModalScreen
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public ITemplateScreen TemplateScreen
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public string StyleName
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public ScreenBorderStyle BorderStyle
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    public string GetText()
    {
        throw new NotSupportedException();
    }

    public string Name
    {
        get { throw new NotSupportedException(); }
    }

    public string ScreenTitle
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }

    /// <summary>
    /// ScreenID throws even when read, as do Name, ScreenTitle and GetText, so the stub exposes no
    /// identity.
    /// </summary>
    public ushort? ScreenID
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Subscribing or unsubscribing throws, so the stub never holds a Shown handler.
    /// </summary>
    public event EventHandler<Peldevio.ApplicationFramework.Interfaces.Events.ActiveScreenChangedEventArgs> Shown
    {
        add { throw new NotSupportedException(); }
        remove { throw new NotSupportedException(); }
    }

    public Peldevio.ApplicationFramework.Interfaces.IScreenAdapter Adapter
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Reading gives null without throwing, while assigning a name throws.
    /// </summary>
    public string InstanceName
    {
        get { return null; }
        set { throw new NotSupportedException(); }
    }

    public void BindAliases()
    {
        throw new NotSupportedException();
    }

    public string ProxyCookie
    {
        get { throw new NotSupportedException(); }
    }

    public bool IsEnabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

    public Peldevio.ApplicationFramework.Interfaces.Tag.ITagActions GetBoundDataItem(string itemName)
    {
        throw new NotSupportedException();
    }
    /// <summary>
    /// The only property whose value round-trips: the setter stores into isCacheable and the getter
    /// returns it, false until set.
    /// </summary>
    public bool IsCacheable
    {
        get
        {
            return this.isCacheable;
        }

        set
        {
            this.isCacheable = value;
        }
    }

    /// <summary>
    /// Proxy and close-handler operations, including the IBoundScreen members below, all throw.
    /// </summary>
    public void DisconnectProxies()
    {
        throw new NotSupportedException();
    }
    #region IBoundScreen Members

    public void DeactivateProxies()
    {
        throw new NotSupportedException();
    }

    public void ActivateProxies()
    {
        throw new NotSupportedException();
    }

    public void InvokeCloseHandlers()
    {
        throw new NotSupportedException();
    }
    #endregion
}
