/*
 * Narrows the base helper's keyboard layout list to what the IDE's current target can use. Each
 * read of KeyboardLayouts rebuilds a filter over the base layouts. System-default layouts are kept
 * only if the target supports them. Chinese or iQQi layouts are then dropped when the system
 * generation service treats the matching property as a gap. Target changes and project closing
 * both call ClearKeyboardLayouts, so a new target or project gets fresh layout data.
 */
namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Core.Api.DI.PlatformFactory;
    using PlatformFactoryAttribute = Core.Api.DI.PlatformFactory.PlatformFactoryAttribute;
    using PlatformFactoryDesignTimeUsageAttribute = Core.Api.DI.PlatformFactory.PlatformFactoryDesignTimeUsageAttribute;
    using Core.Api.Platform;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;

    /// <summary>
    /// Provides access to a platform specific way of accessing members of the <see cref="IKeyboardHelper"/> interface.
    /// </summary>
    [PlatformFactory(typeof(KeyboardHelperIDE), typeof(IKeyboardHelper))]
    [PlatformFactoryDesignTimeUsage]
    public class KeyboardHelperIDE : KeyboardHelper
    {
        #region Fields

        /// <summary>
        /// Consulted only through IsConsideredGapFor, which passes it reflected properties of this
        /// class.
        /// </summary>
        private readonly ISystemGenerationService systemGenerationService;

        /// <summary>
        /// Released only in the finalizer; the class does not implement IDisposable.
        /// </summary>
        private readonly IDisposable targetChangedSubsription;

        /// <summary>
        /// Matched against layout names with List.Contains, so the comparison is exact and
        /// case-sensitive.
        /// </summary>
        private readonly List<string> chineseKeyboardLayoutNames = new List<string> { DefaultKeyboardHelper.SimplifiedChineseLanguageMode, DefaultKeyboardHelper.TraditionalChineseLanguageMode };

        private readonly List<string> iQQiKeyboardLayoutNames = new List<string> { DefaultKeyboardHelper.TraditionalChineseQpQpInputContext, DefaultKeyboardHelper.SimplifiedChineseQpQpInputContext };

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardHelperIDE" /> class.
        /// </summary>
        public KeyboardHelperIDE()
            : this(ServiceContainerCF.GetService<ISystemGenerationService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardHelperIDE"/> class.
        /// </summary>
        public KeyboardHelperIDE(ISystemGenerationService systemGenerationService)
        {
            // Fails before any field is stored or any event is subscribed, so a null service never
            // leaves a half-wired helper.
            Assert.IsNotNull(systemGenerationService, "The given systemGenerationService cannot be null");
            this.systemGenerationService = systemGenerationService;

            // The handler ignores the event arguments; any target change simply clears the
            // layouts.
            targetChangedSubsription = ServiceContainerCF.GetService<IEventBrokerService>().Subscribe<TargetChangedEvent, TargetChangedEventArgs>(TargetChanged, null);

            // The project manager is fetched with the safe lookup, so it may be missing when no
            // project manager service is registered.
            var projectManager = this.ProjectManager;
            if (projectManager != null)
            {
                projectManager.ProjectClosed += this.ProjectClosed;
            }
        }

        #endregion Constructors

        ~KeyboardHelperIDE()
        {
            // Runs only when the garbage collector finalizes the instance, so the subscription
            // stays active until then.
            targetChangedSubsription.Dispose();
        }

        #region Properties

        private ITargetService TargetService
        {
            // Resolved from the container on every read, so KeyboardLayouts always sees the target
            // that is current at that moment.
            get { return ServiceContainerCF.GetService<ITargetService>(); }
        }

        private IProjectManager ProjectManager
        {
            get { return ServiceContainerCF.GetServiceSafe<IProjectManager>(); }
        }

        #endregion Properties

        #region Methods

        private void ProjectClosed(object sender, EventArgs e)
        {
            this.ClearKeyboardLayouts();
        }

        private void TargetChanged(TargetChangedEventArgs args)
        {
            this.ClearKeyboardLayouts();
        }

        /// <summary>
        /// Called only for system-default layouts. For a client device, a layout with
        /// Supports64BitOs false is rejected. For any other target, only layouts marked Ce6Only are
        /// rejected.
        /// </summary>
        private bool IsTargetSupporting(IKeyboardLayoutInfo keyboardLayoutInfo, ITarget target)
        {
            if (IsClientDevice(target))
            {           
                return keyboardLayoutInfo.Supports64BitOs;
            }

            return !keyboardLayoutInfo.Ce6Only;         
        }

        /// <summary>
        /// Determines whether the target is a client device.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>true if the target is a client; false otherwise.</returns>
        private bool IsClientDevice(ITarget target)
        {
            return target.PlatformVersion.Equals(TargetPlatformVersion.ClientDevice);
        }

        protected IEnumerable<IKeyboardLayoutInfo> GetKeyboardLayouts(ITarget target)
        {
            // Reads base.KeyboardLayouts because this.KeyboardLayouts is overridden to call this
            // method, which would recurse. The query is deferred, so it is evaluated only when
            // enumerated.
            var keyboardLayouts = from keyboardLayout in base.KeyboardLayouts
                                  where !keyboardLayout.IsSystemDefault || this.IsTargetSupporting(keyboardLayout, target)
                                  select keyboardLayout;

            // The property names come from nameof, so renaming the properties below keeps these
            // lookups in step.
            if (this.IsConsideredGapFor(nameof(SupportsChineseKeyboard)))
            {
                keyboardLayouts = from keyboardLayout in keyboardLayouts
                                  where !this.chineseKeyboardLayoutNames.Contains(keyboardLayout.Name)
                                  select keyboardLayout;
            }

            if (this.IsConsideredGapFor(nameof(SupportsiQQiKeyboard)))
            {
                keyboardLayouts = from keyboardLayout in keyboardLayouts
                                  where !this.iQQiKeyboardLayoutNames.Contains(keyboardLayout.Name)
                                  select keyboardLayout;
            }

            return keyboardLayouts;
        }

        /// <inheritdoc/>
        protected override IEnumerable<IKeyboardLayoutInfo> KeyboardLayouts
        {
            // Nothing is cached here; every read refilters against the current target.
            get { return this.GetKeyboardLayouts(this.TargetService.CurrentTarget); }
        }

        /// <inheritdoc/>
        protected override string GetKeyboardLayoutsFolderPath()
        {
            // Layouts are looked up in a "Keyboard Layouts" folder beside the application's
            // startup path.
            return Path.Combine(PeldevioApplication.StartupPath, "Keyboard Layouts");
        }

        /// <inheritdoc/>
        protected override IEnumerable<IKeyboardLayoutInfo> SystemDefaultKeyboardLayouts
        {
            get
            {
                // Unlike KeyboardLayouts, this list is not filtered by target or gap checks.
                var defaultkeyboardLayouts = base.KeyboardLayouts.Where(kbLayout => kbLayout.IsSystemDefault);
                return defaultkeyboardLayouts;
            }
        }

        private bool IsConsideredGapFor(string memberName)
        {
            // Uses the runtime type's property, so a subclass's public property of the same name
            // is what the service inspects.
            return this.systemGenerationService.IsSubjectConsideredGap(this.GetType().GetProperty(memberName));
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets a value indicating whether CE6 panels support the simplified/traditional chinese keyboards.
        /// </summary>
        [VNextGapAttribute(true, true)]
        public bool SupportsChineseKeyboard
        {
            // The returned value is not read by the filtering above; only this property's metadata
            // is passed to the gap check.
            get { return true; }
        }
        
        /// <summary>
        /// Gets a value indicating whether CE6 panels support the Qi/Qi keyboards.
        /// </summary>
        [VNextGapAttribute(true, true)]
        public bool SupportsiQQiKeyboard
        {
            // As with SupportsChineseKeyboard, only the property itself is inspected, through
            // IsConsideredGapFor.
            get { return true; }
        }

        #endregion
    }
}
