/*
 * Pairs a full name with an address descriptor, both set once by the constructor and exposed
 * read-only through IAddressBindingSourceDescription.
 */
using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Common.Bindings
{
  public class AddressBindingSourceDescription : IAddressBindingSourceDescription
  {
    private readonly string fullName;

    private readonly IAddressDescriptor addressDescriptor;

    #region C'tor

    /// <summary>
    /// Neither argument is checked, so null values are stored and returned as given.
    /// </summary>
    public AddressBindingSourceDescription(string fullName, IAddressDescriptor addressDescriptor)
    {
      this.fullName = fullName;
      this.addressDescriptor = addressDescriptor;
    }

    #endregion

    #region IAddressBindingSourceDescription Implementation

    public string FullName => this.fullName;

    public IAddressDescriptor AddressDescriptor => this.addressDescriptor;

    #endregion
  }
}
