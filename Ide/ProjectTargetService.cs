/*
 * Provides the target service as a core tool that registers itself under ITargetService. It builds
 * a fixed array of three targets in the constructor and keeps one of them as current, starting
 * with the generic one. Whenever a different instance becomes current it raises PropertyChanged.
 * The target info object gets two guard callbacks that throw NotSupportedException depending on
 * whether the running application's brand name equals the Mac IDE name.
 */
using Core.Api.Application;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Tools;
using Core.Engine.ToolManager;
using Core.Utilities.Assertion;
using Core.Utility.ToolsCommon;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

/// <summary>
/// ProjectTargetService is core tool for target-related operations. Not project
/// dependent. ProjectTargetService is a ICoreTool to be loaded before other
/// tools.
/// </summary>
[Export(typeof(ITool))]
[Export(typeof(ITargetService))]
internal sealed class ProjectTargetService : Core.Engine.Utilities.Tool, ITargetService, INotifyPropertyChanged, ICoreTool
{
    private ITarget _currentTarget;

    private readonly ITarget _ralsalioMac;

    private readonly ITarget _ralsalioMacOs10;

    private readonly ITarget _ralsalioMacOs10_15;

    private readonly ITarget[] _targets;

    private readonly TargetInfo _targetInfo;

    /// <summary>
    /// Lazy, so the application is only created when a guard first checks the brand name.
    /// </summary>
    private readonly Lazy<ICoreApplication> _coreApplication;

    private PropertyChangedEventHandler _propertyChanged;

    private ITargetInfo TargetInfo
    {
        get
        {
            return _targetInfo;
        }
    }

    private ITarget InternalCurrentTarget
    {
        get
        {
            return _currentTarget;
        }

        set
        {
            // Reference comparison on the interface: setting the same instance again is a no-op
            // and raises no event.
            if (_currentTarget == value)
            {
                return;
            }

            _currentTarget = value;
            NotifyPropertyChanged(Resource.CurrentTargetName);
        }
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="ProjectTargetService" />
    /// class from being created.
    /// </summary>
    /// <param name="coreApplication">Core application lazy loader</param>
    [ImportingConstructor]
    public ProjectTargetService(Lazy<ICoreApplication> coreApplication)
    {
        Assert.IsNotNull(coreApplication, Resource.ErrCoreApplicationNotInitialized);

        _coreApplication = coreApplication;

        // The generic target uses the Vitruvian platform with no version given; the other two use
        // Macintosh with versions 10 and 10.15.
        _ralsalioMac = new Target(platform: TargetPlatform.Vitruvian, name: Resource.TargetGenericMacintosh, internalName: Resource.TargetGenericMacintoshInternalName);
        _ralsalioMacOs10 = new Target(platform: TargetPlatform.Macintosh, platformVersion: TargetPlatformVersion.Version10, name: Resource.TargetMacintoshOs10, internalName: Resource.TargetMacintoshOs10InternalName);
        _ralsalioMacOs10_15 = new Target(platform: TargetPlatform.Macintosh, platformVersion: TargetPlatformVersion.Version10_15, name: Resource.TargetMacintoshOs10_15, internalName: Resource.TargetMacintoshOs10_15InternalName);

        _targets = new ITarget[]
        {
            _ralsalioMac,
            _ralsalioMacOs10,
            _ralsalioMacOs10_15,
        };

        // Set through the field, not the property, so construction raises no change notification.
        _currentTarget = _ralsalioMac;

        _targetInfo = new TargetInfo();

        if (_targetInfo == null)
        {
            return;
        }

        // TargetInfo decides which of its operations call Guard and which call GuardMacIde.
        _targetInfo.SetGuards(Guard, GuardMacIde);
    }

    private void Guard()
    {
        // Throws when running as the Mac IDE.
        if (IsMacIde())
        {
            throw new NotSupportedException(Resource.ErrTargetServiceReadOnly);
        }
    }

    private void GuardMacIde()
    {
        // Throws when not running as the Mac IDE.
        if (!IsMacIde())
        {
            throw new NotSupportedException(Resource.ErrTargetServiceWriteOnly);
        }
    }

    private bool IsMacIde()
    {
        // The first call forces the lazy application to be created.
        return _coreApplication.Value.BrandName == DDConstants.MacIDEName;
    }

    /// <summary>
    /// Raises the event with this service as sender; with no subscribers nothing happens.
    /// </summary>
    private void NotifyPropertyChanged(string propertyName)
    {
        if (_propertyChanged != null)
        {
            _propertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            _propertyChanged += value;
        }
        remove
        {
            _propertyChanged -= value;
        }
    }

    #region ITargetService Members

    ITargetInfo ITargetService.CurrentTargetInfo
    {
        get
        {
            return TargetInfo;
        }
    }

    ITarget ITargetService.CurrentTarget
    {
        get
        {
            return InternalCurrentTarget;
        }

        set
        {
            InternalCurrentTarget = value;
        }
    }

    TargetPlatform ITargetService.GetCurrentTargetPlatform()
    {
        // The platform is read from the current target's Id.
        return InternalCurrentTarget.Id;
    }

    void ITargetService.SetCurrentTarget(TargetPlatform platform, TargetPlatformVersion platformVersion)
    {
        // Vitruvian ignores the version and selects the generic target; for any other platform
        // only the version matters.
        if (platform == TargetPlatform.Vitruvian)
        {
            InternalCurrentTarget = _ralsalioMac;
            return;
        }

        // Version10 selects the OS 10 target; every other version, NotSpecified included, selects
        // the 10.15 target.
        InternalCurrentTarget = platformVersion == TargetPlatformVersion.Version10 ? _ralsalioMacOs10 : _ralsalioMacOs10_15;
    }

    ITarget[] ITargetService.Targets
    {
        get
        {
            // Returns the internal array itself, so replacing an element changes the service's own
            // list.
            return _targets;
        }
    }

    ITarget ITargetService.GetTarget(TargetPlatform platform, TargetPlatformVersion platformVersion)
    {
        // NotSpecified matches any version, so the first target in array order with a matching Id
        // wins; with no match the result is null.
        return _targets.FirstOrDefault(t => t.Id == platform && (t.PlatformVersion == platformVersion || platformVersion == TargetPlatformVersion.NotSpecified));
    }
    #endregion

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Subscriptions pass through the private event into _propertyChanged, which
    /// NotifyPropertyChanged invokes.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add
        {
            PropertyChanged += value;
        }
        remove
        {
            PropertyChanged -= value;
        }
    }
    #endregion

    #region ITool Members
    protected override void RegisterServices()
    {
        // Registers this instance into Owner, which the tool manager sets before calling this.
        RegisterService<ITargetService>(this);
    }

    /// <summary>
    /// This tool does no work in the init, run or stop phases; all setup happens in the
    /// constructor.
    /// </summary>
    protected override void Init() { }

    protected override void Run() { }

    protected override void Stop() { }
    #endregion
}
