/*
 * Registers the alarm server as an IDE tool. It hooks the alarm code extender into the
 * extender-provider service, registers two system tags limited to terminals that are not headless,
 * and registers feature access. At build time it uses the cross-reference service's alarm viewers
 * to pick the alarm images file and to decide whether the web files are left out; without that
 * service, both steps fall back to the base.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using log4net;
using Core.Api.GlobalReference;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Engine.Design;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Tools.SystemTag;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	[Export(typeof(ITool))]
	public partial class AlarmServerTool : ToolBaseIde
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(AlarmServerTool));

		private ISystemTagServiceIde SystemTagService => GetService<ISystemTagServiceIde>();

		public AlarmServerTool()
		{
			base.Name = ToolsIdeConstants.ALARM_SERVER_TOOL_NAME;
		}

		protected override void RegisterServices()
		{
			base.RegisterServices();
			// The extender type is added through the intercept callback, when the lazily created
			// service is actually created.
			InterceptLazyServiceCreated<Core.Component.Engine.Design.IExtenderProviderTypeService>(delegate(Core.Component.Engine.Design.IExtenderProviderTypeService valueService)
			{
				valueService.AddExtenderProviderType(typeof(CodeProviderExtender));
			});
		}

		protected override void Init()
		{
			base.Init();
			SystemTagService.RegisterTargetDependent(new TargetDependentSystemTag
			{
				SystemTagInfo = new NumberOfDisabledAlarmsSystemTag().NumberOfDisabledAlarmsTagInfo,
				IsSupported = IsSupportedOnTerminal
			});
			SystemTagService.RegisterTargetDependent(new TargetDependentSystemTag
			{
				SystemTagInfo = AlarmServerStateService.RemoteAlarmServerConnectionErrorsTagInfo,
				IsSupported = IsSupportedOnTerminal
			});
		}

		protected override void RegisterFeatureAccess()
		{
			// One feature is registered before the base registrations and one after them.
			RegisterFeatureAccess(new ShowMillisecondsInAlarmViewerFeature());
			base.RegisterFeatureAccess();
			RegisterFeatureAccess(new AlarmDistributerShowConfigureDevicesFeature(true));
		}

		protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
		{
			ICrossReferenceQueryService serviceSafe = ServiceContainerCF.GetServiceSafe<ICrossReferenceQueryService>();
			if (serviceSafe == null)
			{
				return base.GetBuildFiles(sourcePath, fileName, buildTarget);
			}
			// With the service present, the build files are only the alarm images path computed
			// from all alarm viewers.
			return new string[1]
			{
				GetAlarmImagesPath(serviceSafe.GetAlarmViewers(), sourcePath)
			};
		}

		protected override string[] GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
		{
			ICrossReferenceQueryService serviceSafe = ServiceContainerCF.GetServiceSafe<ICrossReferenceQueryService>();
			if (serviceSafe == null)
			{
				return base.GetFilesToIgnore(sourcePath, buildTarget);
			}
			IEnumerable<IAlarmViewerCrossReferenceItem> alarmViewers = serviceSafe.GetAlarmViewers();
			IAlarmServer alarmServer = AlarmServer;
			// Web files stay in the build when some viewer names its server by an IP literal or
			// the server mode includes the Server flag. A null server leaves the decision to the
			// viewers alone.
			if (IsAnyViewerUsingIpAdress(alarmViewers) || (alarmServer != null && alarmServer.ServerMode.HasFlag(AlarmServerMode.Server)))
			{
				return base.GetFilesToIgnore(sourcePath, buildTarget);
			}
			// In every other case, WwwZip and WwwPath are ignored, and this list replaces the base
			// list.
			return new string[2]
			{
				AlarmServerService.WwwZip,
				AlarmServerService.WwwPath
			};
		}

		private bool IsAnyViewerUsingIpAdress(IEnumerable<IAlarmViewerCrossReferenceItem> crossReferenceItems)
		{
			IPAddress result;
			// Duplicate server IDs are collapsed before parsing. An ID such as Server fails
			// IPAddress.TryParse and does not count, and an empty viewer list gives false.
			return crossReferenceItems.Select((IAlarmViewerCrossReferenceItem m) => m.ServerID).Distinct().Any((string s) => IPAddress.TryParse(s, out result));
		}

		/// <summary>
		/// Looked up by the global reference name Server on each access; callers must allow for
		/// null.
		/// </summary>
		private IAlarmServer AlarmServer => ServiceContainerCF.GetService<IGlobalReferenceService>().GetObject<IAlarmServer>("Server");

		private bool IsSupportedOnTerminal(ITerminal terminal, string tag)
		{
			// The tag argument is not used; only headless terminals are excluded.
			return !terminal.IsHeadless;
		}
	}
}
