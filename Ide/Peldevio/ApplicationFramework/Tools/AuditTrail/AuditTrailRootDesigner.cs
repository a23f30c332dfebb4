/*
 * Root designer for an audit trail, built on the audit trail designer view, that also presents the
 * audit trail as a storage table source for export. Each storage table interface property is
 * implemented explicitly and only forwards to a protected virtual property. A subclass can
 * therefore change the table name, group, folder, description, database name or CSV placement by
 * overriding the virtual property, without touching the interface members.
 */
using System;
using System.ComponentModel.Design;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
	public class AuditTrailRootDesigner : DesignerBase, IExportableStorageTableSource, IStorageTableSourceIde
	{
		public AuditTrailRootDesigner()
			: base(typeof(AuditTrailDesignerView))
		{ }

		protected virtual string DisplayName
		{
			get
			{
				// Uses the site name of the designer host's root component, so it needs a loaded
				// designer whose root component is sited.
				return DesignerHost.RootComponent.Site.Name;
			}
		}

		protected virtual string TableName
		{
			get
			{
				return "NAME";
			}
		}

		protected virtual string DisplayGroup
		{
			get
			{
				return TextsIde.AuditTrailActionGroup;
			}
		}

		protected virtual string FolderName
		{
			get
			{
				return TextsIde.AuditTrailFolderName;
			}
		}

		protected virtual string Description
		{
			get
			{
				return TextsIde.AuditTrailDatabaseExportDescription;
			}
		}

		protected virtual string DatabaseName
		{
			get
			{
				return "_tmp";
			}
		}

		protected virtual Boolean CsvFileInRoot
		{
			get
			{
				return false;
			}
		}

		String IStorageTableSource.TableName
		{
			get
			{
				return TableName;
			}
		}

		String IStorageTableSource.DisplayGroup
		{
			get
			{
				return DisplayGroup;
			}
		}

		String IStorageTableSource.FolderName
		{
			get
			{
				return FolderName;
			}
		}

		String IStorageTableSource.Description
		{
			get
			{
				return Description;
			}
		}

		String IStorageTableSource.DatabaseName
		{
			get
			{
				return DatabaseName;
			}
		}

		/// <summary>
		/// The CSV placement flag belongs to the IDE-side interface only, unlike the other
		/// forwarded members.
		/// </summary>
		Boolean IStorageTableSourceIde.CsvFileInRoot
		{
			get
			{
				return CsvFileInRoot;
			}
		}
		
	}
}
