/*
 * Keeps the gallery's third-party exports in step with an XML list of control types on disk. Each
 * project open, and each change to or creation of the watched file, runs UpdateControls.
 * UpdateControls reads the file's add entries into remote type descriptions and hands the whole
 * set to the export provider. The file watcher is set up on the first update that finds the
 * provider ready, and a missing file clears the exported set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using log4net;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
	/// <summary>
	/// Class that manages the 3rd party custom controls that should appear in the Controls Gallery.
	/// </summary>
	public class ThirdPartyControlExportManager
	{
		private static readonly ILog s_logger = LogManager.GetLogger(typeof(ThirdPartyControlExportManager));

		/// <summary>
		/// Builds the path again on every call, so a new folder returned by the folder-path
		/// delegate is used at the next update.
		/// </summary>
		private readonly Func<string> m_ThirdpartyCustomControlsTypeFilePath;
		private readonly Func<bool> m_IsThirdPartyProviderReady;
		/// <summary>
		/// Set just before the first watcher attempt, so that attempt is never repeated, even if it
		/// throws.
		/// </summary>
		private bool m_FileWatcherInitialized = false;
		private FileSystemWatcher m_FileWatcher;
		private readonly ThirdPartyControlExportProvider m_ExportProvider;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ThirdPartyControlExportManager(Func<bool> isThirdPartyProviderReady, Func<string> thirdPartyFolderPathProvider, string thirdPartyTypesFileName, ThirdPartyControlExportProvider exportProvider, IProjectManager projectManager)
		{
			m_ThirdpartyCustomControlsTypeFilePath = () => Path.Combine(thirdPartyFolderPathProvider(), thirdPartyTypesFileName);
			m_IsThirdPartyProviderReady = isThirdPartyProviderReady;
			m_ExportProvider = exportProvider;

			RegisterForProjectOpenEvents(projectManager);
		}

		private void RegisterForProjectOpenEvents(IProjectManager projectManager)
		{
			projectManager.ProjectOpened += OnProjectOpened;
		}

		private void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// Returns without a watcher when the provider is not ready.
		/// </summary>
		private void InitializeFileWatcher()
		{
			if (!m_IsThirdPartyProviderReady())
				return;

			var thirdPartyControlsTypeFilePath = m_ThirdpartyCustomControlsTypeFilePath();
			var fileToWatch = Path.GetFileName(thirdPartyControlsTypeFilePath);
			var folderToWatch = Path.GetDirectoryName(thirdPartyControlsTypeFilePath);

			// FileSystemWatcher needs an existing directory, so the folder is created here. The
			// watcher can then start before the types file exists and raise Created when the file
			// first appears.
			if(!Directory.Exists(folderToWatch))
			{
				Directory.CreateDirectory(folderToWatch);
			}

			m_FileWatcher = new FileSystemWatcher(folderToWatch, fileToWatch);
			m_FileWatcher.EnableRaisingEvents = true;
			// Both events trigger a full reload. A single save can raise several Changed events,
			// and each one rereads the file.
			m_FileWatcher.Changed += FileWatcherOnChanged;
			m_FileWatcher.Created += FileWatcherOnChanged;
		}

		private void UpdateControls()
		{
			if (!m_IsThirdPartyProviderReady())
				return;

			XDocument document = null;
			var path = m_ThirdpartyCustomControlsTypeFilePath();

			if (!m_FileWatcherInitialized)
			{
				m_FileWatcherInitialized = true;
				InitializeFileWatcher();
			}

			// With no file, the call passes an empty array, so the provider removes every export
			// it holds.
			if (!File.Exists(path))
			{
				m_ExportProvider.UpdateTypes();
				return;
			}

			var projectManager = ServiceContainerCF.GetService<IProjectManager>();
			
			
			try
			{
				// FileShare.ReadWrite allows the read while another process still has the file
				// open for writing.
				using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var reader = XmlReader.Create(fs))
				{
					document = XDocument.Load(reader);
				}
			}
			catch (IOException exception)
			{
				// After a read or parse failure the current exports stay as they are, and a later
				// file event tries again.
				s_logger.Warn("Third party Control Gallery Adding Failed", exception);
				return;
			}
			catch (XmlException exception)
			{
				s_logger.Warn($"Third party Control Gallery Adding Failed, invalid XML file", exception);
				return;
			}

			// Entries without an assembly or type attribute are skipped.
			var types = document.Root.Elements("add")
				.Where(element => element.Attribute("assembly") != null && element.Attribute("type") != null)
				.Select(element => new
				{
					Location = element.Attribute("assembly").Value,
					Name = element.Attribute("type").Value,
				});

			// For example, an add element with assembly "Foo.dll" and type "Ns.Foo" becomes a
			// RemoteType whose FullName is "Ns.Foo" and whose assembly Location is "Foo.dll".
			var remoteTypes = new List<IRemoteType>();
			foreach (var type in types)
			{
				var assembly = new RemoteAssembly
				{
					Location = type.Location,
				};

				var remoteType = new RemoteType()
				{
					FullName = type.Name,
					Assembly = assembly,
				};

				remoteTypes.Add(remoteType);
			}

			// The provider receives the complete list and works out the additions and removals
			// itself.
			m_ExportProvider.UpdateTypes(remoteTypes.ToArray());
		}

		private void FileWatcherOnChanged(object sender, FileSystemEventArgs e)
		{
			UpdateControls();
		}
	}
}
