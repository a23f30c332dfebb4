/*
 * Five detectors each decide, through IsEnabled, whether a converted project uses a feature, and
 * expose fixed messages, an expandability flag and an UnsupportedFeatureVersion that describe it.
 * The checks differ in where they look. Some read attributes in the project document itself. One
 * reads OPC UA driver documents found through base-class helpers. One loads every project file in
 * the same folder. The watchdog detector reports without inspecting anything.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
	using System;
	using System.Linq;
	using System.Xml.Linq;

	using Peldevio.ApplicationFramework.Interfaces;

	internal sealed class UnsupportedFeatureVnc : IUnsupportedFeature
	{
		bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
		{
            XElement runtimeSettingsElement = document.Document.Element(XName.Get("RS_Default"));
            // Each step of the null-conditional chain turns a missing element or attribute into
            // null, so an incomplete settings tree simply reads as disabled.
            string vncServerEnabled = runtimeSettingsElement?.Element(XName.Get("GeneralSettings"))?.Element(XName.Get("VncSettings"))?.Element(XName.Get("GeneralSettings"))?.Attribute(XName.Get("VncServerEnabled"))?.Value;
            // The comparison is ordinal and case-sensitive, so "True" or "1" do not count as
            // enabled.
            return vncServerEnabled == "true";
		}

		/// <summary>
		/// Both texts use the same resource format and differ only in the argument substituted into
		/// it: "warning-large" here and "warning" for the dialog.
		/// </summary>
		string IUnsupportedFeature.ErrorListMessage => 
            string.Format(Resources.Texts.TextsIde.ConversionNotification_VncNoLongerSupported, "warning-large");

        string IUnsupportedFeature.DialogText => 
            string.Format(Resources.Texts.TextsIde.ConversionNotification_VncNoLongerSupported, "warning");

        string IUnsupportedFeature.ExpandedDialogText => string.Empty;

		bool IUnsupportedFeature.IsDialogTextExpandable => false;

		bool IUnsupportedFeature.UseCustomDisplayLogic => false;

		UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V4_0_Sp3;
	}
	
	internal sealed class UnsupportedFeatureWatchdog : IUnsupportedFeature
	{
		/// <summary>
		/// Returns true for every document without reading it.
		/// </summary>
		bool IUnsupportedFeature.IsEnabled(IProjectDocument document) => true;

		string IUnsupportedFeature.ErrorListMessage => Resources.Texts.TextsIde.WatchdogHandledByOs;

		string IUnsupportedFeature.DialogText => Resources.Texts.TextsIde.WatchdogHandledByOs;

		string IUnsupportedFeature.ExpandedDialogText => string.Empty;

		bool IUnsupportedFeature.IsDialogTextExpandable => false;

		bool IUnsupportedFeature.UseCustomDisplayLogic => false;

		UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V3_5;
	}

	internal sealed class UnsupportedFeatureWebServer : IUnsupportedFeature
    {
		bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
		{
            // The cast of a missing attribute yields null, which never equals the literal, so
            // elements without PrjName are skipped.
            var webServerSettings = document.Document.Descendants()
												.FirstOrDefault(x => 
                                                    (string)x.Attribute("PrjName") == "WebServerSettings"
                                                );
			// Any element anywhere whose Name attribute is "Enable" matches, independent of the
			// first search.
			var enableSettings = document.Document.Descendants()
                                                .FirstOrDefault(x =>
													(string)x.Attribute("Name") == "Enable"
												);

			// Either match on its own is enough to report the feature.
			return (webServerSettings != null || enableSettings != null);
		}

		string IUnsupportedFeature.ErrorListMessage => Resources.Texts.TextsIde.UnsupportedFeatureWebServer;

		string IUnsupportedFeature.DialogText => Resources.Texts.TextsIde.UnsupportedFeatureWebServer;

		string IUnsupportedFeature.ExpandedDialogText => Resources.Texts.TextsIde.UnsupportedFeatureWebServerExpandedText;

		bool IUnsupportedFeature.IsDialogTextExpandable => true;
		
		bool IUnsupportedFeature.UseCustomDisplayLogic => false;

		UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V4_0_Sp1;
	}
	

	internal class UnsupportedFeatureBrowseNameAddressing : UnsupportedFeatureOPCUA_Base, IUnsupportedFeature
	{
		bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
		{
			// When the base helper declines, no driver files are read; otherwise its out folder is
			// used to locate each driver document.
			if (!ShouldInvestigateProject(document, out string projectFolder))
				return false;

			// Stops at the first driver with a browse-name tag; drivers whose document cannot be
			// obtained are skipped.
			foreach (var driverProjectName in GetAllOpcUADriverNames(document))
			{
				if (TryGetOpcUaDriverDocument(projectFolder, driverProjectName, out XDocument driverDocument))
				{
					if (HasBrowseNameTags(driverDocument))
						return true;
				}
			}

			return false;
		}

		private static bool HasBrowseNameTags(XDocument driverDocument)
		{
			if (!IsFactoryTalkDriver(driverDocument))
				return false;

			// Only Tag elements directly under a DataSource element are checked, and tags without
			// an Address are ignored. "ns=2;s=Motor" is node-id style and does not match, while
			// "Motor.Speed" does.
			return driverDocument.Descendants("DataSource").Elements("Tag")
				.Select(x => (string)x.Attribute("Address"))
				.Any(x => !string.IsNullOrEmpty(x) && !x.StartsWith("ns="));
		}

		string IUnsupportedFeature.ErrorListMessage => Resources.Texts.TextsIde.UnsupportedFeatureBrowseNameAddressing;

		string IUnsupportedFeature.DialogText => Resources.Texts.TextsIde.UnsupportedFeatureBrowseNameAddressing;

		string IUnsupportedFeature.ExpandedDialogText => string.Empty;

		bool IUnsupportedFeature.IsDialogTextExpandable => false;

		bool IUnsupportedFeature.UseCustomDisplayLogic => false;

		UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V4_0_Sp2;
	}

	internal class UnsupportedFeatureFreeCan : IUnsupportedFeature
	{
		private const string CanOpenCynergyDriver = "Driver";
		private const string CanOpenCynergyToolNamespace = "ToolsCF";
		private const string CanOpenCynergyDriverNamespace = "Peldevio.ApplicationFramework.Tools.OpcClient";
		private const string CanOpenCynergyDataSourceContainerName = "DataSourceContainer";
		private const string CanOpenCynergyDataSourceTypeName = "DataSourceType";

		/// <summary>
		/// Holds the same two strings as CanOpenCynergyDriver and CanOpenCynergyDriverNamespace,
		/// and is matched against driverProject values.
		/// </summary>
		private readonly string[] DriverAliases;
		private readonly Core.Api.Utilities.ILazy<IBrandService> BrandService;

		/// <summary>
		/// Resolves the brand service lazily from the service container; it is first needed when
		/// IsEnabled reads FileExtension.
		/// </summary>
		public UnsupportedFeatureFreeCan()
			: this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IBrandService>())
		{ }

		public UnsupportedFeatureFreeCan(Core.Api.Utilities.ILazy<IBrandService> brandService)
		{
			this.DriverAliases = new string[] { "Driver", "Peldevio.ApplicationFramework.Tools.OpcClient" };
			this.BrandService = brandService;
		}

		/// <summary>
		/// Only the first container's DataSourceType attribute is examined. A missing attribute, or
		/// any value other than the GenericDriver name, returns true.
		/// </summary>
		private bool CheckTags(System.Collections.Generic.IEnumerable<XElement> dataSourceContainer)
		{
			var dataSourceType = this.GetDataSourceBrowsableAttributeValue(dataSourceContainer, CanOpenCynergyDataSourceTypeName);
			if (dataSourceType.FirstOrDefault()?.Value == DataSourceType.GenericDriver.ToString())
				return dataSourceType.FirstOrDefault()?.Value == DataSourceType.CanOpenGenericDriver.ToString();

			return true;
		}

		/// <summary>
		/// Yields one entry per element, namely the first attribute whose local name matches
		/// case-insensitively, or null. Callers therefore receive nulls.
		/// </summary>
		private System.Collections.Generic.IEnumerable<XAttribute> GetDataSourceBrowsableAttributeValue(System.Collections.Generic.IEnumerable<XElement> dataSourceContainer, string attributeName)
			=> dataSourceContainer.Select(x => x.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals(attributeName, StringComparison.InvariantCultureIgnoreCase)));

		bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
		{
			// Lists only the top level of the project's folder. Each file is fully loaded with
			// XDocument.Load, so a malformed file throws instead of being skipped.
			var projFiles = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(document.FilePath), "*" + this.BrandService.Value.FileExtension);
			for (int i = 0; i < projFiles.Length; i++)
			{
				var dataSource = Peldevio.ApplicationFramework.Tools.Serialization.Converters.XmlTraverserHelper.Descendants(XDocument.Load(projFiles[i], LoadOptions.PreserveWhitespace), CanOpenCynergyDataSourceContainerName, CanOpenCynergyDriver, CanOpenCynergyToolNamespace);
				if (dataSource == null || !dataSource.Any())
					continue;
				// driverProject is inspected only when CheckTags returns false. The first file
				// whose value matches an alias reports the feature.
				if (!this.CheckTags(dataSource))
				{
					var attributeValue = this.GetDataSourceBrowsableAttributeValue(dataSource, "driverProject")?.FirstOrDefault(this.IsCanOpenCynergyDriver);
					if (attributeValue != null)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Uses an exact, case-sensitive match and rejects the null entries produced by
		/// GetDataSourceBrowsableAttributeValue.
		/// </summary>
		private bool IsCanOpenCynergyDriver(XAttribute attribute)
			=> attribute != null && this.DriverAliases.Contains(attribute.Value);

		string IUnsupportedFeature.ErrorListMessage => Resources.Texts.TextsIde.UnsupportedFeatureFreeCan;

		string IUnsupportedFeature.DialogText => Resources.Texts.TextsIde.UnsupportedFeatureFreeCan;

		string IUnsupportedFeature.ExpandedDialogText => Resources.Texts.TextsIde.UnsupportedFeatureFreeCanExpandedText;

		bool IUnsupportedFeature.IsDialogTextExpandable => true;

		bool IUnsupportedFeature.UseCustomDisplayLogic => false;

		UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V4_0_Sp4;
	}
}
