/*
 * Pairs an address binding source description with a binding target description, both fixed at
 * construction and exposed read-only through the IAddressBindingDescription properties.
 */
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;

namespace Peldevio.ApplicationFramework.Common.Bindings
{
	#region using

	#endregion

	/// <summary>
	/// Implementation of IAddressBindingDescription
	/// </summary>
	public class AddressBindingDescription : IAddressBindingDescription
	{
		private readonly IAddressBindingSourceDescription addressBindingSourceDescription;

		private readonly BindingTargetDescription target;

		/// <summary>
		/// Neither argument is checked, so a null source or target is stored as is and later handed
		/// back by the getters.
		/// </summary>
		public AddressBindingDescription(IAddressBindingSourceDescription addressBindingSourceDescription, BindingTargetDescription target)
		{
			this.addressBindingSourceDescription = addressBindingSourceDescription;
			this.target = target;
		}

		public IAddressBindingSourceDescription AddressBindingSourceDescription
		{
			get
			{
				return this.addressBindingSourceDescription;
			}
		}

		public BindingTargetDescription Target
		{
			get
			{
				return this.target;
			}
		}


	}
}
