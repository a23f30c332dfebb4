/*
 * Holds a controller name and an address on that controller, plus optionally one associated data
 * item name. AddAssociatedDataItemName stores a single name, so a second call replaces the first,
 * and the name is null until the first call.
 */
namespace Peldevio.ApplicationFramework.Interfaces.Tag
{
    public sealed class ControllerAddress
    {
        public string ControllerName { get; private set; }
        public string Address { get; private set; }
        public string AssociatedDataItemName { get; private set; }

        public ControllerAddress(string controllerName, string address)
        {
            ControllerName = controllerName;
            Address = address;
        }

        public void AddAssociatedDataItemName(string dataItemName)
        {
            AssociatedDataItemName = dataItemName;
        }
    }
}
