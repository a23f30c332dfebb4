/*
 * Two lookup tables keyed by address descriptor. One maps an address to a tag instance path and
 * the other maps an address to a type name. Both are filled through AddMapping and then read back
 * by key. Each dictionary compares keys with its key type's own equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;
using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Misc
{
	public class AddressToTagInstancePathMapping : IAddressToTagInstancePathMapping
	{
		private readonly IDictionary<IxAddressDescriptor, string> pathsByAddressDescriptor;

		public AddressToTagInstancePathMapping()
		{
			pathsByAddressDescriptor = new Dictionary<IxAddressDescriptor, string>();
		}

		public void AddMapping(IxAddressDescriptor nodeId, string path)
		{
			// Dictionary.Add throws ArgumentException if the address is already mapped, so each
			// address can be added only once.
			pathsByAddressDescriptor.Add(nodeId, path);
		}

		public bool HasMapping(IxAddressDescriptor nodeId) => pathsByAddressDescriptor.ContainsKey(nodeId);

		/// <summary>
		/// The indexer throws KeyNotFoundException for an unmapped address, so callers can check
		/// HasMapping first.
		/// </summary>
		public string GetTagInstancePath(IxAddressDescriptor nodeId) => pathsByAddressDescriptor[nodeId];

		public IEnumerable<string> GetTagInstancePaths(Func<IxAddressDescriptor, bool> predicate)
		{
			// The filter is lazy and runs again on each enumeration. The paths come back in
			// dictionary enumeration order, which has no guaranteed sequence.
			return pathsByAddressDescriptor.Where(pair => predicate(pair.Key)).Select(pair => pair.Value);
		}
	}

	public class AddressToTypeNameMapping : IAddressToTypeNameMapping
	{
		private readonly IDictionary<IIxAddressDescriptorIde, string> typeNamesByAddressDescriptor;

		public AddressToTypeNameMapping()
		{
			typeNamesByAddressDescriptor = new Dictionary<IIxAddressDescriptorIde, string>();
		}

		public void AddMapping(IIxAddressDescriptorIde ixControlAddress, string typeName)
		{
			// Adding the same control address twice throws ArgumentException, just as a duplicate
			// does in the path mapping.
			typeNamesByAddressDescriptor.Add(ixControlAddress, typeName);
		}

		public bool HasMapping(IIxAddressDescriptorIde ixControlAddress) =>
			typeNamesByAddressDescriptor.ContainsKey(ixControlAddress);

		/// <summary>
		/// An address that was never added throws KeyNotFoundException here, so HasMapping is the
		/// way to test first.
		/// </summary>
		public string GetTypeName(IIxAddressDescriptorIde ixControlAddress) =>
			typeNamesByAddressDescriptor[ixControlAddress];
	}
}
