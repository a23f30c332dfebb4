using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	/// <summary>
	/// The structured tags of a global controller; each inserted tag gets the owner as its controller.
	/// </summary>
	public class StructuredDataItemsBase : DataItemsBase<ITag>
	{
		public StructuredDataItemsBase(IComponent owner) : base(owner, null) {
		}

		protected override void SetController(ITag item) {
			item.Controller = Owner as IGlobalController;
		}
	}
}
