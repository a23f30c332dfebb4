/*
 * Keeps a registry of feature objects for the IDE, reports whether each is enabled and accessible,
 * and switches them on or off by setting, through reflection, a property whose name comes from a
 * resource string. Access to secured features is decided by a nested aggregate that consults the
 * injected access resolvers able to serve the feature at its required security level. Registration
 * hooks each feature's PropertyChanged so that changes to that property reach subscribers filtered
 * by feature type. It also reads mutual-exclusion attributes, so conflicting enabled features are
 * queued as violations and raised to listeners. For a build it writes one feature XML file listing
 * the included runtime features.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security;
using System.ComponentModel.Composition;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Tools;
using Core.Utilities.Assertion;
using Core.Engine.Utilities;
using Core.Engine.Feature;

/// <summary>
/// Exported under three MEF contracts so one instance serves as tool, runtime tool provider and IDE
/// feature service; RegisterServices also publishes it under the non-IDE service interface.
/// </summary>
[Export(typeof(ITool))]
[Export(typeof(IRuntimeToolProvider))]
[Export(typeof(IFeatureSecurityServiceIde))]
internal sealed class FeatureSecurityManager : ToolIde, IAdditionalStorage, IRuntimeToolProvider, IFeatureSecurityServiceIde, IFeatureSecurityService
{
    /// <summary>
    /// Shared empty result for the IAdditionalStorage members that contribute nothing to a build.
    /// </summary>
    private static readonly string[] PathsToFilesOrDirectoriesEmpty = new string[0];


    /// <summary>
    /// Registered features in registration order; type lookups use SingleOrDefault, so two
    /// registered features matching the same requested type make those lookups throw
    /// InvalidOperationException.
    /// </summary>
    private readonly IList<IFeature> features;
    /// <summary>
    /// The writer, and with it the path provider, is only created when build files are first
    /// requested.
    /// </summary>
    private readonly Lazy<FeatureXmlWriter> featureSerializationService;
    private readonly ISecuredFeatureManagementIde securedFeatureManagementIde;
    /// <summary>
    /// Guards eventHandlerInfoList, which can be read while subscriptions are added or removed.
    /// </summary>
    private readonly object syncRoot = new object();

    /// <summary>
    /// Maps a feature's runtime type to the types its attributes declare incompatible; filled in
    /// Register.
    /// </summary>
    private readonly Dictionary<Type, List<Type>> mutuallyExclusiveFeaturesDictionary;
    /// <summary>
    /// Violations waiting for a listener; they stay queued until at least one handler is attached,
    /// then are raised and cleared.
    /// </summary>
    private readonly List<MutuallyExclusiveFeatureViolationEventArgs> mutuallyExclusiveFeatureViolationList;
    private readonly Lazy<ITargetService> targetService;
    /// <summary>
    /// The same handler added twice for one type is stored twice and called twice; each unsubscribe
    /// removes one entry.
    /// </summary>
    private readonly List<EnabledChangedSubscription> eventHandlerInfoList = new List<EnabledChangedSubscription>();

    private event EventHandler<MutuallyExclusiveFeatureViolationEventArgs> MutuallyExclusiveFeatureViolationIntern;

    /// <summary>
    /// The resolvers are wrapped in AggregateAccessResolver, which asserts at least one is present;
    /// the target service stays lazy and is only read when build files are requested.
    /// </summary>
    [ImportingConstructor]
    public FeatureSecurityManager([ImportMany(typeof(ISecuredFeatureAccessResolver))] IEnumerable<ISecuredFeatureAccessResolver> securedFeatureAccessResolver, [Import] Lazy<IFeatureXmlPathProvider> featureXmlPathProvider, Lazy<ITargetService> targetService)
    {
        Assert.IsNotNull(securedFeatureAccessResolver);
        Assert.IsNotNull(featureXmlPathProvider);

        features = new List<IFeature>();
        featureSerializationService = new Lazy<FeatureXmlWriter>(() => new FeatureXmlWriter(featureXmlPathProvider));
        securedFeatureManagementIde = new AggregateAccessResolver(securedFeatureAccessResolver.ToArray());
        mutuallyExclusiveFeaturesDictionary = new Dictionary<Type, List<Type>>();
        mutuallyExclusiveFeatureViolationList = new List<MutuallyExclusiveFeatureViolationEventArgs>();
        this.targetService = targetService;
    }

    /// <summary>
    /// Publishes the aggregate under both resolver interfaces, so code asking for
    /// ISecuredFeatureAccessResolver gets the combined decision rather than one injected resolver.
    /// </summary>
    public override void RegisterServices()
    {
        RegisterService<IFeatureSecurityServiceIde>(this);
        RegisterService<IFeatureSecurityService>(this);
        RegisterService<ISecuredFeatureManagementIde>(securedFeatureManagementIde);
        RegisterService<ISecuredFeatureAccessResolver>(securedFeatureManagementIde);
    }

    /// <summary>
    /// Matches the exact type or any subclass, so asking for A finds a registered B : A. Returns
    /// NotAccessibleFeature both when nothing matches and when access is denied, so callers cannot
    /// tell these cases apart.
    /// </summary>
    private SecuredFeatureResult Feature(Type type)
    {
        var securedFeature = features.OfType<ISecuredFeature>().Where(feature => feature.GetType() == type || feature.GetType().IsSubclassOf(type)).SingleOrDefault();

        if (securedFeature == null)
        {
            return SecuredFeatureResult.NotAccessibleFeature;
        }

        if (securedFeatureManagementIde.HasAccess(securedFeature) == false)
        {
            return SecuredFeatureResult.NotAccessibleFeature;
        }

        return new SecuredFeatureResult(securedFeature);
    }

    /// <summary>
    /// Same type-or-subclass match over every feature, without an access check; null when nothing
    /// matches.
    /// </summary>
    private IFeature FeatureOfThisType(Type type)
    {
        return features.Where(feature => feature.GetType() == type || feature.GetType().IsSubclassOf(type)).SingleOrDefault();
    }

    private SecuredFeatureResult Feature<TTypeOfFeature>() where TTypeOfFeature : ISecuredFeature
    {
        return Feature(typeof(TTypeOfFeature));
    }

    /// <summary>
    /// The feature is added before the exclusion check, because that check finds it through
    /// IsActivated, which searches this list.
    /// </summary>
    private void Register(IFeature feature)
    {
        Assert.IsNotNull(feature);

        features.Add(feature);

        feature.PropertyChanged += OnFeatureChanged;
        AddMutuallyExclusiveFeatures(feature);
    }

    /// <summary>
    /// A null feature is ignored. A secured feature without access throws SecurityException before
    /// anything is changed.
    /// </summary>
    private void SetEnabledIntern(IFeature feature, bool isEnabled)
    {
        if (feature == null)
        {
            return;
        }

        var securedFeature = feature as ISecuredFeature;

        if (securedFeature != null)
        {
            if (securedFeatureManagementIde.HasAccess(securedFeature) == false)
            {
                throw new SecurityException(string.Format(CultureInfo.CurrentCulture, Resources.FeatureSecurityManagerResources.FEATURESECURITYTOOLCF_EXCPETION_ACCESSDENIED, feature.GetType()));
            }
        }

        // Looked up as a public instance property; a feature type without it is left unchanged,
        // yet enabling still runs the exclusion check. If the feature raises PropertyChanged for
        // this property, OnFeatureChanged notifies subscribers.
        var hasCapacityProperty = feature.GetType().GetProperty(Resources.FeatureSecurityManagerResources.FEATURESECURITYTOOLCF_CAPACITY_PROPERYNAME, (BindingFlags.Instance | BindingFlags.Public));

        if (hasCapacityProperty != null)
        {
            hasCapacityProperty.SetValue(feature, isEnabled, null);
        }

        // Enabling only records and raises violations; no conflicting feature is disabled.
        if (isEnabled)
        {
            EnableAllMutuallyExclusiveFeatures(feature.GetType());
        }
    }

    /// <summary>
    /// An unknown type yields null, which SetEnabledIntern ignores, so disabling an unregistered
    /// feature does nothing.
    /// </summary>
    private void Disable<TTypeOfFeature>() where TTypeOfFeature : IFeature
    {
        var feature = FeatureOfThisType(typeof(TTypeOfFeature));
        SetEnabledIntern(feature, false);
    }

    private void Enable<TTypeOfFeature>() where TTypeOfFeature : IFeature
    {
        var feature = FeatureOfThisType(typeof(TTypeOfFeature));
        SetEnabledIntern(feature, true);
    }

    private void SetEnabled<TTypeOfFeature>(bool isEnabled) where TTypeOfFeature : IFeature
    {
        if (isEnabled)
        {
            Enable<TTypeOfFeature>();
        }
        else
        {
            Disable<TTypeOfFeature>();
        }
    }

    private void SubscribeOnIsEnabledChanged<TTypeOfFeature>(EventHandler<IsEnabledChangedEventArgs> handler) where TTypeOfFeature : IFeature
    {
        SubscribeOnIsEnabledChanged(typeof(TTypeOfFeature), handler);
    }

    private void UnsubscribeOnIsEnabledChanged<TTypeOfFeature>(EventHandler<IsEnabledChangedEventArgs> handler) where TTypeOfFeature : IFeature
    {
        UnsubscribeOnIsEnabledChanged(typeof(TTypeOfFeature), handler);
    }

    private void SubscribeOnIsEnabledChanged(Type featureType, EventHandler<IsEnabledChangedEventArgs> handler)
    {
        Assert.IsNotNull(featureType);

        lock (syncRoot)
        {
            Assert.IsNotNull(handler);

            eventHandlerInfoList.Add(new EnabledChangedSubscription(handler, featureType));
        }
    }

    private void UnsubscribeOnIsEnabledChanged(Type featureType, EventHandler<IsEnabledChangedEventArgs> handler)
    {
        Assert.IsNotNull(featureType);

        lock (syncRoot)
        {
            Assert.IsNotNull(handler);

            // Matches the exact type and an equal delegate only, not subclasses; an unknown pair
            // is ignored.
            var removeMeHandler = eventHandlerInfoList.Where(evenHandler => evenHandler.FeatureType.Equals(featureType) && evenHandler.Handler.Equals(handler)).FirstOrDefault();

            if (removeMeHandler == null)
            {
                return;
            }

            eventHandlerInfoList.Remove(removeMeHandler);
        }
    }

    private bool IsActivated<TTypeOfFeature>() where TTypeOfFeature : IFeature
    {
        return IsActivated(typeof(TTypeOfFeature));
    }

    /// <summary>
    /// Secured types go through Feature, so a secured feature whose access is denied reports false
    /// even if enabled; plain features report IsEnabled directly, and unregistered types report
    /// false.
    /// </summary>
    private bool IsActivated(Type type)
    {
        var typeIsFeature = typeof(IFeature).IsAssignableFrom(type);
        Assert.IsTrue(typeIsFeature, Resources.FeatureSecurityManagerResources.FEATURESECURITYTOOLCF_ERROR_TYPEISFEATURE);

        if (typeof(ISecuredFeature).IsAssignableFrom(type))
        {
            var result = Feature(type);

            if (result.SecuredFeature != null)
            {
                return result.IsEnabled;
            }

            return false;
        }

        var feature = FeatureOfThisType(type);

        if (feature != null)
        {
            return feature.IsEnabled;
        }

        return false;
    }

    private void OnFeatureChanged(object sender, PropertyChangedEventArgs args)
    {
        // Checks if the capacity has changed
        // which could indicate a feature got activated/deactivated
        if (args.PropertyName.Equals(Resources.FeatureSecurityManagerResources.FEATURESECURITYTOOLCF_CAPACITY_PROPERYNAME) == false)
        {
            return;
        }

        var feature = sender as IFeature;

        if (feature == null)
        {
            return;
        }

        // Uses the sender's runtime type: a subscription for A receives changes from B : A. A
        // subscription keyed by an interface type never matches, since IsSubclassOf ignores
        // interfaces.
        var featureType = sender.GetType();

        EventHandler<IsEnabledChangedEventArgs>[] handlers;

        // reading out handler could happen only while another thread is currently editing
        // therefore lock it here, to be sure the list will not change while writing out
        lock (syncRoot)
        {
            // The matching handlers are copied into an array so the list can change while they
            // run.
            handlers = eventHandlerInfoList.Where(evenHandler => evenHandler.FeatureType == featureType || featureType.IsSubclassOf(evenHandler.FeatureType)).Select(eventHandlerInfo => eventHandlerInfo.Handler).ToArray();
        }

        // all handlers are trigger outside the lock, because it could happen that a handler unregisters itself
        // resulting in a locking exception
        for (var i = 0; i < handlers.Length; i++)
        {
            // The sender passed is this manager, not the feature, and each call gets fresh
            // arguments carrying the feature's current IsEnabled.
            handlers[i](this, new IsEnabledChangedEventArgs(feature.IsEnabled));
        }
    }

    #region IAdditionalStorage Members

    /// <summary>
    /// Of the IAdditionalStorage members only GetBuildFiles contributes output; Load, Save and
    /// Delete do nothing.
    /// </summary>
    string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform targetPlatform)
    {
        return PathsToFilesOrDirectoriesEmpty;
    }

    /// <summary>
    /// The descriptor, path and platform are ignored, and the XML file is written again on every
    /// call.
    /// </summary>
    string[] IAdditionalStorage.GetBuildFiles(string storageDescriptor, string projectDirectoryPath, TargetPlatform targetPlatform)
    {
        return GetFeatureXmlBuildFiles();
    }

    string[] IAdditionalStorage.GetBuildDirectories(string storageDescriptor, string projectDirectoryPath, TargetPlatform targetPlatform)
    {
        return PathsToFilesOrDirectoriesEmpty;
    }

    string[] IAdditionalStorage.GetFilesToIgnore(string projectDirectoryPath, TargetPlatform platform)
    {
        return PathsToFilesOrDirectoriesEmpty;
    }

    string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform platform)
    {
        return PathsToFilesOrDirectoriesEmpty;
    }

    void IAdditionalStorage.Load(string path, string descriptor)
    {
    }

    void IAdditionalStorage.Save(string path, string descriptor)
    {
    }

    void IAdditionalStorage.Delete(string path, string descriptor)
    {
    }

    #endregion

    #region FeatureSecurityToolIde

    /// <summary>
    /// The wrappers below return array snapshots, so features registered later do not appear in an
    /// earlier result.
    /// </summary>
    [DebuggerStepThrough]
    IEnumerable<IFeature> IFeatureSecurityServiceIde.GetAllFeatures()
    {
        return GetAllFeatures();
    }

    [DebuggerStepThrough]
    IEnumerable<ISecuredFeature> IFeatureSecurityServiceIde.GetAllActiveFeatures()
    {
        return GetAllActiveFeatures();
    }

    [DebuggerStepThrough]
    IEnumerable<IFeature> IFeatureSecurityServiceIde.GetAllFeaturesNotBranded()
    {
        return GetAllFeaturesNotBranded();
    }

    [DebuggerStepThrough]
    bool IFeatureSecurityServiceIde.FeatureExists<TFeature>()
    {
        return FeatureExists<TFeature>();
    }

    /// <summary>
    /// Exact type match only, unlike Feature and FeatureOfThisType, which also accept subclasses.
    /// </summary>
    private bool FeatureExists<TFeature>() where TFeature : IFeature
    {
        return features.Any(feature => feature.GetType() == typeof(TFeature));
    }

    [DebuggerStepThrough]
    bool IFeatureSecurityServiceIde.FeatureExists(Guid internalId)
    {
        return FeatureExists(internalId);
    }

    /// <summary>
    /// Only secured features carry an id, so plain features are never found here.
    /// </summary>
    private bool FeatureExists(Guid internalId)
    {
        return features.OfType<ISecuredFeature>().Any(f => f.InternalId == internalId);
    }

    /// <summary>
    /// FeatureWithIdIntern uses Single, so an unknown id throws instead of returning false; true
    /// means a managing resolver reported success.
    /// </summary>
    bool IFeatureSecurityServiceIde.AddFeatureKey(Guid featureId)
    {
        var feature = FeatureWithIdIntern(featureId);
        return securedFeatureManagementIde.AddBackEndValueForFeature(feature);
    }

    bool IFeatureSecurityServiceIde.RemoveFeature(Guid featureId)
    {
        var feature = FeatureWithIdIntern(featureId);
        return securedFeatureManagementIde.RemoveBackEndValueForFeature(feature);
    }

    void IFeatureSecurityServiceIde.SubscribeOnIsEnabledChanged<TTypeOfFeature>(EventHandler<IsEnabledChangedEventArgs> handler)
    {
        SubscribeOnIsEnabledChanged<TTypeOfFeature>(handler);
    }

    void IFeatureSecurityServiceIde.UnsubscribeOnIsEnabledChanged<TTypeOfFeature>(EventHandler<IsEnabledChangedEventArgs> handler)
    {
        UnsubscribeOnIsEnabledChanged<TTypeOfFeature>(handler);
    }

    void IFeatureSecurityServiceIde.SubscribeOnIsEnabledChanged(Type type, EventHandler<IsEnabledChangedEventArgs> handler)
    {
        SubscribeOnIsEnabledChanged(type, handler);
    }

    void IFeatureSecurityServiceIde.UnsubscribeOnIsEnabledChanged(Type type, EventHandler<IsEnabledChangedEventArgs> handler)
    {
        UnsubscribeOnIsEnabledChanged(type, handler);
    }

    void IFeatureSecurityServiceIde.Disable<TTypeOfFeature>()
    {
        Disable<TTypeOfFeature>();
    }

    void IFeatureSecurityServiceIde.Enable<TTypeOfFeature>()
    {
        Enable<TTypeOfFeature>();
    }

    void IFeatureSecurityServiceIde.SetEnabled<TTypeOfFeature>(bool isEnabled)
    {
        SetEnabled<TTypeOfFeature>(isEnabled);
    }

    void IFeatureSecurityServiceIde.SetEnabled(IFeature feature, bool isEnabled)
    {
        SetEnabledIntern(feature, isEnabled);
    }

    #endregion

    #region FeatureSecurityTool

    bool IFeatureSecurityService.IsActivated<TTypeOfFeature>()
    {
        return IsActivated<TTypeOfFeature>();
    }

    bool IFeatureSecurityService.IsActivated(Type type)
    {
        return IsActivated(type);
    }

    bool IFeatureSecurityServiceIde.IsAlive => true;

    SecuredFeatureResult IFeatureSecurityService.Feature<TTypeOfFeature>()
    {
        return Feature<TTypeOfFeature>();
    }

    SecuredFeatureResult IFeatureSecurityService.Feature(Type type)
    {
        return Feature(type);
    }

    void IFeatureSecurityService.Register(IFeature feature)
    {
        Register(feature);
    }

    /// <summary>
    /// Adding a handler at once delivers any queued violations to every attached handler, so
    /// violations recorded before anyone listened still reach the first listener.
    /// </summary>
    event EventHandler<MutuallyExclusiveFeatureViolationEventArgs> IFeatureSecurityServiceIde.MutuallyExclusiveFeatureViolation
    {
        add
        {
            MutuallyExclusiveFeatureViolationIntern += value;
            RaiseMutuallyExclusiveFeatureViolationIntern();
        }

        remove
        {
            MutuallyExclusiveFeatureViolationIntern -= value;
        }
    }

    /// <summary>
    /// Capacity resolvers are ignored here and capacity reservations are not supported.
    /// </summary>
    void IFeatureSecurityService.RegisterCapacityResolver(ICapacityResolver resolver) { }

    ICapacityReservationStatusHolder IFeatureSecurityService.GetCapacityReservationStatusHolder(int index, int length)
    {
        throw new NotSupportedException();
    }

    #endregion

    /// <summary>
    /// Combines every injected resolver into one decision, consulting only those that support the
    /// feature and reach its required security level.
    /// </summary>
    private class AggregateAccessResolver : ISecuredFeatureManagementIde, ISecuredFeatureAccessResolver, ICapacityResolver
    {
        private readonly ISecuredFeatureAccessResolver[] securedFeatureAccessResolverArray;

        public AggregateAccessResolver(IEnumerable<ISecuredFeatureAccessResolver> securedFeatureAccessResolver)
        {
            var securedFeatureAccessResolverArray = securedFeatureAccessResolver.ToArray();

            Assert.IsTrue(securedFeatureAccessResolverArray.Any(), Resources.FeatureSecurityManagerResources.DEFAULTSECUREDFEATUREMANAGEMENT_ERROR_MISSING_SECUREDFEATUREACCESSRESOLVER);

            this.securedFeatureAccessResolverArray = securedFeatureAccessResolverArray;
        }

        bool ISecuredFeatureManagementIde.AddBackEndValueForFeature(ISecuredFeature securedFeature)
        {
            // Any stops at the first resolver that reports success, in ascending security level; a
            // qualifying resolver is expected, since FindAccessResolvers returns null when there
            // is none.
            return FindAccessResolvers(securedFeature).OfType<ISecuredFeatureManagementIde>().Any(securedFeatureManagement => securedFeatureManagement.AddBackEndValueForFeature(securedFeature));
        }

        bool ISecuredFeatureManagementIde.RemoveBackEndValueForFeature(ISecuredFeature securedFeature)
        {
            return FindAccessResolvers(securedFeature).OfType<ISecuredFeatureManagementIde>().Any(securedFeatureManagement => securedFeatureManagement.RemoveBackEndValueForFeature(securedFeature));
        }

        /// <summary>
        /// Grants access when any qualifying resolver grants it; no qualifying resolver means no
        /// access.
        /// </summary>
        bool ISecuredFeatureAccessResolver.HasAccess(ISecuredFeature securedFeature)
        {
            var resolverListForFeature = FindAccessResolvers(securedFeature);

            if (resolverListForFeature != null)
            {
                // check only the ones that are able to serve the required security level
                return resolverListForFeature.Any(resolver => resolver.HasAccess(securedFeature));
            }

            return false;
        }

        private IEnumerable<ISecuredFeatureAccessResolver> FindAccessResolvers(ISecuredFeature securedFeature)
        {
            // Levels are compared as integers. Example: a feature requiring level 1 with
            // supporting resolvers at 0, 1 and 2 keeps only 1 and 2, ordered 1 first.
            var resolverListForFeature = securedFeatureAccessResolverArray.Where(resolver => resolver.SupportsFeature(securedFeature) && (int)resolver.SecurityLevel >= (int)securedFeature.RequiredSecurityLevel).ToList();

            if (resolverListForFeature.IsNullOrEmpty())
            {
                return null;
            }

            return resolverListForFeature.OrderBy(resolver => resolver.SecurityLevel);
        }

        bool ISecuredFeatureAccessResolver.SupportsFeature(ISecuredFeature securedFeature)
        {
            // Single throws unless exactly one resolver supports the feature; that resolver is
            // then asked again, so the result is true whenever the call returns.
            return securedFeatureAccessResolverArray.Single(resolver => resolver.SupportsFeature(securedFeature)).SupportsFeature(securedFeature);
        }

        /// <summary>
        /// The aggregate itself always reports the Software level, whatever the wrapped resolvers
        /// report.
        /// </summary>
        SecurityLevel ISecuredFeatureAccessResolver.SecurityLevel => SecurityLevel.Software;

        public ICapacityReservationStatusHolder GetCapacityReservationStatusHolder(int index, int length)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A feature counts as active only when access is granted and it is enabled.
    /// </summary>
    private bool GetAllActiveFeatureReducePredicate(ISecuredFeature feature)
    {
        if (securedFeatureManagementIde.HasAccess(feature))
        {
            return feature.IsEnabled;
        }

        return false;
    }

    private IEnumerable<IFeature> GetAllFeatures()
    {
        return features.ToArray();
    }

    private IEnumerable<ISecuredFeature> GetAllActiveFeatures()
    {
        // Where is deferred, so access is checked again each time the result is enumerated, unlike
        // GetAllFeaturesNotBranded, which is materialised at once.
        return GetAllFeatures().OfType<ISecuredFeature>().Where(GetAllActiveFeatureReducePredicate);

    }

    private IEnumerable<IFeature> GetAllFeaturesNotBranded()
    {
        return GetAllFeatures().Where(feature => feature.IsBrandedFeature == false).ToArray();
    }

    /// <summary>
    /// Pairs a handler with the feature type it listens for; OnFeatureChanged also matches
    /// subclasses of that type.
    /// </summary>
    private sealed class EnabledChangedSubscription
    {
        public EventHandler<IsEnabledChangedEventArgs> Handler { get; private set; }

        public Type FeatureType { get; private set; }

        public EnabledChangedSubscription(EventHandler<IsEnabledChangedEventArgs> eventHandler, Type type)
        {
            Handler = eventHandler;
            FeatureType = type;
        }
    }

    #region private Methods

    private string[] GetFeatureXmlBuildFiles()
    {
        // Runtime-activated secured features can only be included when the current target has this
        // id.
        var includeRuntimeFeatures = targetService.Value.CurrentTarget.Id == TargetIdConst.PocketCE;

        // Each pair carries the feature and its secured cast (null for plain features) so
        // IsIncludedInBuild can test both without casting again.
        var buildFeatures = features
            .Select(feature => new Pair<IFeature, ISecuredFeature>(feature, feature as ISecuredFeature))
            .Where(pair => IsIncludedInBuild(pair, includeRuntimeFeatures))
            .Select(pair => pair.First);

        // Always one path, the file the writer produces, even when no feature qualifies.
        return new[] { featureSerializationService.Value.WriteFeatureXml(buildFeatures) };
    }

    /// <summary>
    /// Example: secured, RuntimeActivated, includeRuntimeFeatures false gives false; with true,
    /// access is not checked and IsEnabled &amp;&amp; IsRuntimeFeature decides. A secured feature
    /// that is not runtime-activated also needs access. Plain features are decided by the last line
    /// alone.
    /// </summary>
    private bool IsIncludedInBuild(Pair<IFeature, ISecuredFeature> pair, bool includeRuntimeFeatures)
    {
        var securedFeature = pair.Second;

        if (securedFeature != null && !(securedFeature.RuntimeActivated && includeRuntimeFeatures))
        {
            if (securedFeature.RuntimeActivated || !securedFeatureManagementIde.HasAccess(securedFeature))
            {
                return false;
            }
        }

        return pair.First.IsEnabled && pair.First.IsRuntimeFeature;
    }

    /// <summary>
    /// gets the Featrue with the given Id
    /// </summary>
    private ISecuredFeature FeatureWithIdIntern(Guid featureId)
    {
        // Single throws InvalidOperationException when the id is unknown or shared by two
        // features.
        return features.OfType<ISecuredFeature>().Single(f => f.InternalId == featureId);
    }

    /// <summary>
    /// Records a violation if the feature of the given type and any of its mutually exclusive features are activated at the same time
    /// </summary>
    private void EnableAllMutuallyExclusiveFeatures(Type featureType)
    {
        if (!IsActivated(featureType)) // if feature is disabled, although useless, do nothing
        {
            return;
        }

        List<Type> mutuallyExclusivFeatureTypeList;

        if (mutuallyExclusiveFeaturesDictionary.TryGetValue(featureType, out mutuallyExclusivFeatureTypeList) == false) // if this feature is not a key in mutuallyExclusiveFeaturesDictionary, do nothing
        {
            return;
        }

        // Only the list declared on this type's attributes is checked: if only B declares A
        // incompatible, enabling A records nothing, while enabling B records [A, B].
        var activeMutualExclusiveFeatures = mutuallyExclusivFeatureTypeList.Where(IsActivated).ToList();

        if (activeMutualExclusiveFeatures.Count == 0) // no mutually exclusive features activated do nothing
        {
            return;
        }

        activeMutualExclusiveFeatures.Add(featureType); // because each feature is mutually exclusive to each other the feature also has to be added
        // A new entry is queued each time a conflicting feature is enabled, so repeated enabling
        // queues the same conflict repeatedly.
        mutuallyExclusiveFeatureViolationList.Add(new MutuallyExclusiveFeatureViolationEventArgs(activeMutualExclusiveFeatures.ToArray()));

        RaiseMutuallyExclusiveFeatureViolationIntern();
    }

    private void AddMutuallyExclusiveFeatures(IFeature feature)
    {
        // Inherited attributes count, and each attribute contributes one incompatible type.
        var attributeList = (MutuallyExclusiveFeatureAttribute[])feature.GetType().GetCustomAttributes(typeof(MutuallyExclusiveFeatureAttribute), true);

        if (attributeList == null || attributeList.Length == 0) // if feature has no mutually exclusive features do nothing
        {
            return;
        }

        // Keyed by runtime type, so registering a second instance of a type replaces the earlier
        // list.
        mutuallyExclusiveFeaturesDictionary[feature.GetType()] = attributeList.Select(mefa => mefa.FeatureIncompatibleWith).ToList();

        EnableAllMutuallyExclusiveFeatures(feature.GetType()); // the newly registered feature may already conflict with an activated mutually exclusive feature
    }

    /// <summary>
    /// Without a listener the queue is kept; otherwise every queued violation is raised in order
    /// and the queue is emptied.
    /// </summary>
    private void RaiseMutuallyExclusiveFeatureViolationIntern()
    {
        var handler = MutuallyExclusiveFeatureViolationIntern;

        if (handler == null)
        {
            return;
        }

        if (mutuallyExclusiveFeatureViolationList.Count == 0)
        {
            return;
        }

        foreach (var args in mutuallyExclusiveFeatureViolationList)
        {
            MutuallyExclusiveFeatureViolationIntern(this, args);
        }

        mutuallyExclusiveFeatureViolationList.Clear();
    }

    #endregion private Methods


    /// <summary>
    /// Yields exactly one runtime tool type.
    /// </summary>
    IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
    {
        get
        {
            yield return typeof(FeatureSecurityToolCF);
        }
    }
}
