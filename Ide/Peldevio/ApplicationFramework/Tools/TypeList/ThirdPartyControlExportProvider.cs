/*
 * Holds one gallery export definition per resolvable control type and keeps that set matched to
 * the latest list it is given. UpdateTypes compares the incoming remote types with the inherited
 * m_ExportDefinitions dictionary, which is keyed by resolved Type. Types no longer named are
 * dropped, and newly resolvable ones get an export built from fixed gallery metadata. Both changes
 * are reported in one NotifyExportsChanged call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
	/// <summary>
	/// Container for exports coming from user's developed third party controls
	/// </summary>
	public class ThirdPartyControlExportProvider : CustomExportProvider
	{
		private static readonly ILog s_logger = LogManager.GetLogger(typeof(ThirdPartyControlExportProvider));
		private readonly string[] m_MetaDataTagsToMatch = { "Gallery_Category" };

		/// <summary>
		/// The gallery contract the exports are offered under; no importer of it is in this build,
		/// so it stands as its own name.
		/// </summary>
		public const string ContractName = "ContractName";

		public ThirdPartyControlExportProvider()
		{
		}

		/// <summary>
		/// Both sets are computed before the dictionary changes. For example, holding Ns.A and Ns.B
		/// and receiving Ns.B and Ns.C removes A, keeps B's existing export, and adds C if it
		/// resolves.
		/// </summary>
		public void UpdateTypes(params IRemoteType[] remoteTypes)
		{
			var exportsToAdd = GetExportsToAdd(remoteTypes);
			var exportsToRemove = GetExportsToRemove(remoteTypes);

			foreach (var export in exportsToRemove)
			{
				m_ExportDefinitions.Remove(export.Key);
			}

			foreach (var export in exportsToAdd)
			{
				m_ExportDefinitions.Add(export.Key, export.Value);
			}

			NotifyExportsChanged(exportsToAdd.Values, exportsToRemove.Values);
		}

		private Dictionary<Type, ExportDefinition> GetExportsToAdd(IEnumerable<IRemoteType> remoteTypes)
		{
			var exportsToAdd = new Dictionary<Type, ExportDefinition>();
			foreach (var remoteType in remoteTypes)
			{
				Type type = GetRemoteTypeTargetType(remoteType);
				if (type == null)
					continue;

				// A type that is already exported keeps its existing definition and is not
				// announced again.
				if (m_ExportDefinitions.ContainsKey(type))
					continue;

				ExportDefinition exportDefinition = CreateExportDefinition(remoteType, type);
				exportsToAdd.Add(type, exportDefinition);
			}

			return exportsToAdd;
		}

		private Dictionary<Type, ExportDefinition> GetExportsToRemove(IEnumerable<IRemoteType> remoteTypes)
		{
			var exportsToRemove = new Dictionary<Type, ExportDefinition>();
			foreach (var typeInExportDefinitionCollection in m_ExportDefinitions)
			{
				// Matches by full name only, so an export stays while the list still names its
				// type, even if that entry's assembly no longer resolves. An empty list removes
				// everything.
				if (remoteTypes.Where((remoteType) => remoteType.FullName == typeInExportDefinitionCollection.Key.FullName).FirstOrDefault() == null)
				{
					exportsToRemove.Add(typeInExportDefinitionCollection.Key, typeInExportDefinitionCollection.Value);
				}
			}

			return exportsToRemove;
		}

		private Type GetRemoteTypeTargetType(IRemoteType remoteType)
		{
			Type targetType = null;
			try
			{
				// Reads the assembly name from the file at Location and joins it with the type
				// name. Type.GetType then resolves that through normal assembly loading and
				// returns null when the type is not found.
				targetType = Type.GetType(Assembly.CreateQualifiedName(AssemblyName.GetAssemblyName(remoteType.Assembly.Location).FullName, remoteType.FullName));
			}
			catch (Exception exception)
			{
				// GetAssemblyName throws on a missing file or one that is not an assembly; the
				// error is logged and the type is treated as unresolved.
				s_logger.Error(string.Format("Error trying to load the type: {0}", remoteType.Assembly.Location), exception);
			}
			// A null result makes GetExportsToAdd skip this entry.
			if (targetType == null)
			{
				s_logger.WarnFormat("The assembly: {0} could not be loaded", remoteType.FullName);
			}

			return targetType;
		}

		private ExportDefinition CreateExportDefinition(IRemoteType remoteType, Type targetType)
		{
			// The title is the short type name, so Ns.Foo shows as Foo. Every export goes under
			// the CustomPOUs category and records its source path.
			var metadata = new Dictionary<string, object>
			{
				{ "Gallery_CreatorType", targetType },
				{ "Gallery_RuntimeLoad_ParameterIndex", 0 },
				{ "Gallery_RuntimeLoad_ParameterValueIndex", 1 },
				{ "Gallery_RuntimeLoad_ParameterName", "OrganizeGroup" },
				{ "Gallery_Title", targetType.Name },
				{ "Gallery_SourceAssemblyPath", remoteType.Assembly.Location },
				{ "Gallery_Category", "CustomPOUs" },
			};
			return new ExportDefinition(ContractName, metadata);
		}
	}
}
