/*
 * Supplies the storage-device detection runtime tool type for the current target. WM8 targets get
 * StorageDeviceDetectionTool and every other platform gets StorageDeviceDetectionToolCF. The
 * target service is resolved lazily, and the platform is checked again on each read of
 * RuntimeTools rather than once at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection;

namespace Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection
{
    [Export(typeof(IRuntimeToolProvider))]
    public class StorageDeviceDetectionRuntimeToolProvider : IRuntimeToolProvider
    {
        private readonly ILazy<ITargetService> targetService;

        /// <summary>
        /// Parameterless constructor used by the export; it pulls the lazy target service from the
        /// service container.
        /// </summary>
        public StorageDeviceDetectionRuntimeToolProvider() :
        this(ServiceContainerCF.GetServiceLazy<ITargetService>())
        { }

        public StorageDeviceDetectionRuntimeToolProvider(ILazy<ITargetService> targetService)
        {
            this.targetService = targetService;
        }

        /// <summary>
        /// Each read asks the target service for the current platform, so a target change between
        /// reads changes the returned type.
        /// </summary>
        IEnumerable<Type> RuntimeTools
        {
            get
            {
                if (targetService.Value.CurrentTargetInfo.TerminalDescription.Platform == TargetPlatform.WM8)
                {
                    return WM8RuntimeTools();
                }
                return DefaultRuntimeTools();
            }
        }

        /// <summary>
        /// An iterator that yields exactly one type, so callers always get a one-element sequence.
        /// </summary>
        private IEnumerable<Type> DefaultRuntimeTools()
        {
            yield return typeof(StorageDeviceDetectionToolCF);
        }

        private IEnumerable<Type> WM8RuntimeTools()
        {
            yield return typeof(StorageDeviceDetectionTool);
        }

        /// <summary>
        /// The interface property forwards to the private property, so the platform check runs here
        /// too.
        /// </summary>
        IEnumerable<Type> IRuntimeToolProvider.RuntimeTools => RuntimeTools;
    }
}
