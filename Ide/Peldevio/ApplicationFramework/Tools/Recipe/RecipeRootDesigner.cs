using System;
using System.Windows.Forms;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Storage;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	/// <summary>
	/// This is the root designer of recipes.
	/// </summary>
	public class RecipeRootDesigner : DesignerBase, IExportableStorageTableSource, IImportableStorageTableSource
	{

		#region Construction

		/// <summary>
		/// Creates a new root designer for recipes.
		/// </summary>
		public RecipeRootDesigner()
			: base(typeof(RecipeDesignerView))
		{
		}

		#endregion

		#region Public implementation
		
		/// <summary>
		/// The new item's name comes from the item type, so repeated calls give distinct names.
		/// </summary>
		internal RecipeItem CreateItem()
		{
			RecipeItem recipeItem = new RecipeItem();
			recipeItem.Name = CreateName(typeof(RecipeItem));
			return recipeItem;
		}

		/// <summary>
		/// The copy gets its own name and the next data connection string after the source item's,
		/// so it does not end up with the same name and connection as the original.
		/// </summary>
		internal RecipeItem CloneItem(RecipeItem recipeItem)
		{
			// Only the character count, unit name and data connection are carried over; every
			// other property keeps the value a new RecipeItem starts with.
			RecipeItem result = new RecipeItem
			{
				NumberOfCharacters = recipeItem.NumberOfCharacters,
				UnitName = recipeItem.UnitName,
				DataConnection = GetNextDataConnectionString(recipeItem.DataConnection)
			};
			INameCreationService nameService = GetNameCreationService();
			// The name service derives a name that is unused in the designer container, starting
			// from the source item's name.
			result.Name = nameService.CreateName(DesignerHost.Container, recipeItem.Name);
			return result;
		}

		#endregion

		#region Protected overridables

		/// <summary>
		/// Subscribes to changes of the column data type once the component is loaded.
		/// </summary>
		protected override void LoadCompleted()
		{
			base.LoadCompleted();

			var component = Component as IRecipe;

			// Components that are not IRecipe have no column data type event, so there is nothing
			// to subscribe to.
			if (component == null)
				return;

			//HasToBeSaved must set if the property column type is changed
			component.ColumnDataTypeChanged += component_ColumnDataTypeChanged;
		}

		/// <summary>
		/// Changing a column data type does not go through the normal component change path, so the
		/// designer is marked dirty here so the change gets saved.
		/// </summary>
		private void component_ColumnDataTypeChanged(object sender, EventArgs e)
		{
			DesignerHost.SetDirty();
		}

		#endregion

		#region IExportableStorageTableSource

		/// <summary>
		/// Provides a value for <see cref="IStorageTableSource.TableName"/> if this class is implemented 
		/// by a <see cref="IDesignerProjectItem"/>, <see cref="IDesignerContainerProjectItem"/> or 
		/// <see cref="IDesignerContainerItem"/>. It is typically an override of the DesignerBase
		/// class if it is the project item at all.
		/// The value of this function is used in the <see cref="StorageAspectFilteringMetaDataTable"/> for 
		/// selecting tables to load the import/export dialog and in some other cases.
		/// </summary>
		protected virtual string DisplayName
		{
			// The export table is named after the site name of the root component, so renaming the
			// recipe renames its table.
			get { return DesignerHost.RootComponent.Site.Name; }
		}

		/// <summary>
		/// Provides a value for <see cref="IStorageTableSource.DisplayGroup"/> if this class is implemented 
		/// by a <see cref="IDesignerProjectItem"/>, <see cref="IDesignerContainerProjectItem"/> or 
		/// <see cref="IDesignerContainerItem"/>. It is typically an override of the DesignerBase
		/// class if it is the project item at all.
		/// The value of this function is used in the <see cref="StorageAspectFilteringMetaDataTable"/> for 
		/// selecting tables to load the import/export dialog and in some other cases.
		/// </summary>
		protected virtual string DisplayGroup
		{
			get { return TextsIde.RecipeActionGroup; }
		}

		/// <summary>
		/// Provides a value for <see cref="IStorageTableSource.FolderName"/> if this class is implemented 
		/// by a <see cref="IDesignerProjectItem"/>, <see cref="IDesignerContainerProjectItem"/> or 
		/// <see cref="IDesignerContainerItem"/>. It is typically an override of the DesignerBase
		/// class if it is the project item at all.
		/// The value of this function is used in the <see cref="StorageAspectFilteringMetaDataTable"/> for 
		/// selecting tables to load the import/export dialog and in some other cases.
		/// </summary>
		protected virtual string FolderName
		{
			get { return TextsIde.RecipeFolderName; }
		}

		/// <summary>
		/// Provides a value for <see cref="IStorageTableSource.Description"/> if this class is implemented 
		/// by a <see cref="IDesignerProjectItem"/>, <see cref="IDesignerContainerProjectItem"/> or 
		/// <see cref="IDesignerContainerItem"/>. It is typically an override of the DesignerBase
		/// class if it is the project item at all.
		/// The value of this function is used in the <see cref="StorageAspectFilteringMetaDataTable"/> for 
		/// selecting tables to load the import/export dialog and in some other cases.
		/// </summary>
		protected virtual string Description
		{
			get { return TextsIde.ExportRecipeDescription; }
		}

		/// <summary>
		/// Provides a value for <see cref="IStorageTableSource.DatabaseName"/> if this class is implemented 
		/// by a <see cref="IDesignerProjectItem"/>, <see cref="IDesignerContainerProjectItem"/> or 
		/// <see cref="IDesignerContainerItem"/>. It is typically an override of the DesignerBase
		/// class if it is the project item at all.
		/// The value of this function is used in the <see cref="StorageAspectFilteringMetaDataTable"/> for 
		/// selecting tables to load the import/export dialog and in some other cases.
		/// </summary>
		protected virtual string DatabaseName
		{
			// Every recipe reports the same database file name; tables are told apart by
			// TableName.
			get { return "Recipe.csv"; }
		}

		/// <summary>
		/// Provides a value for <see cref="IStorageTableSource.CsvFileInRoot"/> if this class is implemented 
		/// by a <see cref="IDesignerProjectItem"/>, <see cref="IDesignerContainerProjectItem"/> or 
		/// <see cref="IDesignerContainerItem"/>. It is typically an override of the DesignerBase
		/// class if it is the project item at all.
		/// The value of this function is used in the <see cref="StorageAspectFilteringMetaDataTable"/> for 
		/// selecting tables to load the import/export dialog and in some other cases.
		/// </summary>
		protected virtual bool CsvFileInRoot
		{
			// False means the CSV file is not placed in the root folder.
			get { return false; }
		}

		#endregion

		#region IStorageTableSource Members

		/// <summary>
		/// The explicit interface members below just forward to the protected virtual properties,
		/// so a subclass only needs to override those.
		/// </summary>
		string IStorageTableSource.TableName
		{
			get
			{
				return DisplayName;
			}
		}
		string IStorageTableSource.DisplayGroup
		{
			get
			{
				return DisplayGroup;
			}
		}
		string IStorageTableSource.FolderName
		{
			get
			{
				return FolderName;
			}
		}

		string IStorageTableSource.Description
		{
			get
			{
				return Description;
			}
		}
		string IStorageTableSource.DatabaseName
		{
			get
			{
				return DatabaseName;
			}
		}
		/// <summary>
		/// This member belongs to IStorageTableSourceIde, not IStorageTableSource.
		/// </summary>
		bool IStorageTableSourceIde.CsvFileInRoot
		{
			get
			{
				return CsvFileInRoot;
			}
		}
		#endregion
	}
}
