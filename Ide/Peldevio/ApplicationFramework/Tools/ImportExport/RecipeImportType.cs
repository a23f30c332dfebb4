/*
 * A mutable value type pairing an id with a display name. ToString returns the name, which is null
 * in a default instance.
 */
namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public struct RecipeImportType
	{
		private string id;
		private string name;

		public string Id
		{
			get => this.id; set => this.id = value;
		}

		public string Name
		{
			get => this.name; set => this.name = value;
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
