/*
 * Exported tool that owns a StorageDeviceDetectionAuditTrail. Init creates the audit trail once,
 * raises Initialized and, outside design mode, registers StorageDeviceDetectionAuditTrailCF as an
 * action type. Run must come after Init and starts the audit trail's listeners. IStoppable.Stop
 * disposes the audit trail. The IAdditionalStorage members add no storage of their own, and only
 * GetBuildFiles returns any entries: the locations of the two tool assemblies.
 */
using Core.Api.Lifecycle;
using Core.Api.ProjectOutput;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection
{
    [Export(typeof(ITool))]
    public class StorageDeviceDetectionTool : ITool, IAdditionalStorage, IStoppable
    {
        private readonly ILazy<IActionService> actionService;
        private readonly ILazy<IBrandService> brandService;
        /// <summary>
        /// Stays null until Init runs, which is why IStoppable.Stop uses a null-conditional
        /// dispose.
        /// </summary>
        StorageDeviceDetectionAuditTrail StorageDeviceDetectionAuditTrail;
        /// <summary>
        /// Makes repeated Init calls return early, and makes Run throw if Init has not run first.
        /// </summary>
        private bool bInitialized = false;
        private IServiceContainerCF owner;

		public StorageDeviceDetectionTool() :
            this(ServiceContainerCF.GetServiceLazy<IActionService>(), ServiceContainerCF.GetServiceLazy<IBrandService>())
        { 
        }

        public StorageDeviceDetectionTool(ILazy<IActionService> actionService, ILazy<IBrandService> brandService)
        {
            this.actionService = actionService;
            this.brandService = brandService;
        }

        public string Name => "StorageDeviceDetectionTool";

        public IServiceContainerCF Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public event EventHandler<ToolEventArgs> Initialized;

        /// <summary>
        /// Unlike ITool.Stop, this disposes the audit trail, which stops and unhooks any device
        /// watchers. Before Init it does nothing because the field is null.
        /// </summary>
        void IStoppable.Stop()
        {
            StorageDeviceDetectionAuditTrail?.Dispose();
        }

        bool ITool.IsInitialized()
        {
            return bInitialized;
        }

        void ITool.RegisterServices()
        {
        }

        /// <summary>
        /// Repeat calls return early, so only one audit trail is ever created and Initialized fires
        /// only once.
        /// </summary>
        void ITool.Init()
        {
            if (bInitialized)
            {
                return;
            }

            StorageDeviceDetectionAuditTrail = new StorageDeviceDetectionAuditTrail();

            bInitialized = true;
            // The flag is set before the event is raised, so handlers that call IsInitialized see
            // true.
            Initialized?.Invoke(this, new ToolEventArgs(this));

            // In design mode the action type is not registered; the audit trail and the event
            // still happen.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                actionService.Value.AddActionTypeFromTool(typeof(StorageDeviceDetectionAuditTrailCF));
            }
        }

        /// <summary>
        /// With the default name the message reads "Unable to run StorageDeviceDetectionTool as it
        /// has not been initialized".
        /// </summary>
        void ITool.Run()
        {
            if (!bInitialized)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Unable to run {0} as it has not been initialized", Name));
            }

            // Returns without creating watchers when no disk drive is found. Otherwise it starts
            // insertion and removal watchers for USB controller devices that poll every second.
            StorageDeviceDetectionAuditTrail.InitializeListeners();
        }

        void ITool.Stop()
        {
            // Nothing to do but add to this if anything need be stopped in the future.
        }

        void IAdditionalStorage.Load(string buildOutputFolder, string scratchDir)
        {
            /// <summary>
            /// No additional storage for this tool, just return
            /// </summary>
        }

        void IAdditionalStorage.Save(string buildOutputFolder, string scratchDir)
        {
            /// <summary>
            /// No additional storage for this tool, just return
            /// </summary>
        }

        void IAdditionalStorage.Delete(string buildOutputFolder, string scratchDir)
        {
            /// <summary>
            /// No additional storage for this tool, just return
            /// </summary>
        }

        /// <summary>
        /// No referenced assemblies are added, whatever the platform.
        /// </summary>
        string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform _)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// For one specific brand name no files are returned. Every other brand gets both the file
        /// location of this tool's assembly and that of the CF tool's assembly.
        /// </summary>
        string[] IAdditionalStorage.GetBuildFiles(string solutionDir, string scratchDir, TargetPlatform targetPlatform)
        {
            if (brandService.Value.BrandName == "TotalAutomationAudit")
            {
                return Array.Empty<string>();
            }

            return new[]
            {
                typeof(StorageDeviceDetectionTool).Assembly.Location,
                typeof(StorageDeviceDetectionToolCF).Assembly.Location
            };
        }

        string[] IAdditionalStorage.GetBuildDirectories(string solutionDir, string scratchDir, TargetPlatform targetPlatform)
        {
            return Array.Empty<string>();
        }

        string[] IAdditionalStorage.GetFilesToIgnore(string solutionDir, TargetPlatform platform)
        {
            return Array.Empty<string>();
        }

        string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform _)
        {
            return Array.Empty<string>();
        }
    }
}
