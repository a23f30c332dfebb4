/*
 * Registers the system-information tags with the IDE tag service during Init, after the base
 * initialisation. Some tags are registered for every target. Others are registered as
 * target-dependent, each paired with one of the predicates below, which take a terminal and a tag
 * name. The parameterless constructor takes the services lazily from the service container, and
 * the internal constructor accepts them directly. The tag service is first resolved when Init
 * reads its Value. The core count is fixed at four here, so four per-core load tags are
 * registered.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.SystemTag;

namespace Peldevio.ApplicationFramework.Tools.SystemInformation
{
    /// <summary>
    /// ToolIde for SystemInformation. This tool registers systeminformation tags.
    /// </summary>
    [Export(typeof(ITool))]
    [DependentUpon(typeof(SystemTagToolIde))]
    public class SystemInformationToolIde : SystemInformationTool
    {
        /// <summary>
        /// Lazy handle to the tag service; Value is read afresh for each registration in Init.
        /// </summary>
        private readonly ILazy<ISystemTagServiceIde> tagService;
        private readonly ILazy<ISystemGenerationService> systemGenerationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemInformationToolIde"/> class.
        /// </summary>
        public SystemInformationToolIde()
            : this(ServiceContainerCF.GetServiceLazy<ISystemTagServiceIde>(), ServiceContainerCF.GetServiceLazy<ISystemGenerationService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemInformationToolIde"/> class.
        /// </summary>
        /// <param name="tagService">Tag service. Must not be <c>null</c>.</param>
        /// <param name="systemGenerationService">System generation service. Must not be <c>null</c>.</param>
        internal SystemInformationToolIde(ILazy<ISystemTagServiceIde> tagService, ILazy<ISystemGenerationService> systemGenerationService)
        {
            // Only the lazy wrappers are checked here; the services behind them are not resolved
            // until Value is read.
            Assert.IsNotNull(tagService, nameof(tagService));
            Assert.IsNotNull(systemGenerationService, nameof(systemGenerationService));

            this.tagService = tagService;
            this.systemGenerationService = systemGenerationService;
        }

        /// <inheritdoc/>
        protected override int NumberOfCpuCores => 4;

        /// <inheritdoc/>
        protected override void Init()
        {
            base.Init();

            // Register adds a tag with no condition, while RegisterTargetDependent pairs the tag
            // with a predicate that the tag service can call with a terminal and a tag name.
            tagService.Value.Register(UsedPhysicalMemoryTagInfo);
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = ImageVersionTagInfo, IsSupported = IsSystemTagSupported });
            tagService.Value.Register(UsedStorageMemoryTagInfo);
            tagService.Value.Register(AvailableStorageMemoryTagInfo);
            tagService.Value.Register(TotalPhysicalMemoryTagInfo);
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = PowerLedBlueIntensityTagInfo, IsSupported = IsPowerLedsSupported });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = PowerLedRedIntensityTagInfo, IsSupported = IsPowerLedsSupported });
            tagService.Value.Register(OSNameTagInfo);
            tagService.Value.Register(StorageMemoryLoadPercentTagInfo);
            tagService.Value.Register(OSVersionTagInfo);
            tagService.Value.Register(AvailablePhysicalMemoryTagInfo);
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = PowerLedGreenIntensityTagInfo, IsSupported = IsPowerLedsSupported });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = BacklightBrightnessLevelTagInfo, IsSupported = IsHardwareButtonsSupported });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = CPULoadTagInfo, IsSupported = IsCpuLoadSupported });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = FlashMemoryEolInfoTagInfo, IsSupported = IsFlashMemoryInfoSupported });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = FlashMemoryLifeTimeUsedTagInfo, IsSupported = IsFlashMemoryInfoSupported });
            tagService.Value.Register(PhysicalMemoryLoadPercentTagInfo);
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = PowerLedBlinkFrequencyTagInfo, IsSupported = IsPowerLedsSupported });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = SerialNumberTagInfo, IsSupported = IsSerialNumberSupported });
            tagService.Value.Register(DebugLoggingEnabledTagInfo);
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = InternalTemperatureTagInfo, IsSupported = IsSystemTagSupported });
            tagService.Value.Register(TotalStorageMemoryTagInfo);

            // With NumberOfCpuCores at 4, entries 0 to 3 of CpuCoreLoadTagInfo are registered, all
            // with the same predicate, so the collection needs at least that many entries or
            // indexing fails.
            for (int i = 0; i < NumberOfCpuCores; i++)
            {
                tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = CpuCoreLoadTagInfo[i], IsSupported = IsCpuCoreLoadSupported });
            }

            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = MaxScreenCacheMemoryLoadPercentTagInfo, IsSupported = IsNotHeadlessTerminal });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = DigitalOutput1, IsSupported = IsDigitalOutputSupported });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = DigitalOutput2, IsSupported = IsDigitalOutputSupported });
            tagService.Value.RegisterTargetDependent(new TargetDependentSystemTag { SystemTagInfo = CurrentUserTagInfo, IsSupported = IsNotHeadlessTerminal });
        }

        /// <summary>
        /// Shared by both flash tags: returns false for any terminal without flash lifetime info,
        /// and otherwise true only when the name matches one of the two flash tag names.
        /// </summary>
        private bool IsFlashMemoryInfoSupported(ITerminal terminal, string systemTagName)
        {
            if (!terminal.SupportFlashLifeTimeInfo)
            {
                return false;
            }

            if (Equals(systemTagName, FlashMemoryLifeTimeUsedTagInfo.Name))
            {
                return true;
            }

            if (Equals(systemTagName, FlashMemoryEolInfoTagInfo.Name))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the terminal reports serial number support and the name matches the
        /// serial number tag.
        /// </summary>
        private bool IsSerialNumberSupported(ITerminal terminal, string systemTagName)
        {
            if (terminal.SupportSerialNumber)
            {
                return Equals(systemTagName, SerialNumberTagInfo.Name);
            }

            return false;
        }

        private bool IsDigitalOutputSupported(ITerminal terminal, string systemTagName)
        {
            // The first output needs at least 1 digital output on the target, the second needs at
            // least 2; a target with 1 output offers only the first.
            if (Equals(systemTagName, ((SystemTag.SystemTagInfo)DigitalOutput1).Name) && terminal.NumberOfDigitalOutputs >= 1)
            {
                return true;
            }

            if (Equals(systemTagName, ((SystemTag.SystemTagInfo)DigitalOutput2).Name) && terminal.NumberOfDigitalOutputs >= 2)
            {
                return true;
            }

            // Any name other than the two output tags is rejected, whatever the output count.
            return false;
        }

        /// <summary>
        /// The CPU load tag is offered on every target; neither argument is read.
        /// </summary>
        private bool IsCpuLoadSupported(ITerminal terminal, string systemTagName)
        {
            return true;
        }

        /// <summary>
        /// Panelless terminals get no per-core load tags at all. For others, the name is matched
        /// against each core tag.
        /// </summary>
        private bool IsCpuCoreLoadSupported(ITerminal terminal, string systemTagName)
        {
            if (terminal.PanelTypeGroup == PanelTypeGroup.Panelless)
            {
                return false;
            }

            var numberOfCpuCores = NumberOfCpuCores;
            for (var i = 0; i < NumberOfCpuCores; ++i)
            {
                // coreIndex is one-based. For example, the name of CpuCoreLoadTagInfo[2] matches
                // at i = 2, giving coreIndex 3, which is within 4, so the method returns true.
                // Because the loop bound is the same count, the range check passes for every index
                // reached.
                var coreIndex = i + 1;
                if (Equals(systemTagName, CpuCoreLoadTagInfo[i].Name) && coreIndex <= numberOfCpuCores)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Used for the blue, red and green intensity tags and the blink frequency tag: all four
        /// follow the terminal's power-LED setting, and the name is not read.
        /// </summary>
        private bool IsPowerLedsSupported(ITerminal terminal, string systemTagName)
        {
            return terminal.DisablePowerLeds == false;
        }

        /// <summary>
        /// Gates the backlight brightness tag: it is offered only on terminals that are not
        /// headless.
        /// </summary>
        private bool IsHardwareButtonsSupported(ITerminal terminal, string systemTagName)
        {
            return IsNotHeadless(terminal);
        }

        /// <summary>
        /// Gates the screen-cache load and current-user tags by the same headless check as the
        /// backlight tag.
        /// </summary>
        private bool IsNotHeadlessTerminal(ITerminal terminal, string systemTagName)
        {
            return IsNotHeadless(terminal);
        }

        private static bool IsNotHeadless(ITerminal terminal)
        {
            return terminal.IsHeadless == false;
        }

        /// <summary>
        /// Gates the image version and internal temperature tags: they are offered only when the
        /// target is not a PC.
        /// </summary>
        private bool IsSystemTagSupported(ITerminal terminal, string systemTagName)
        {
            return terminal.IsPC == false;
        }
    }
}
