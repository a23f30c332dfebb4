/*
 * Design-time tag interfaces: one flattens a tag hierarchy, the other manages unique IDs on tags.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public interface ITagTraverserIde : Interfaces.OpcClient.ITagTraverser
	{
		/// <summary>
		/// The function gets a tag, a structured type reference, a second tag and the running
		/// TResult, and returns the next TResult.
		/// </summary>
		IEnumerable<TResult> FlattenHierarchy<TResult>(ITag[] tags, System.Func<ITag, Peldevio.ApplicationFramework.Interfaces.StructuredType.IStructuredTypeReference, ITag, TResult, TResult> flattenFunction);
	}

	public interface ITagSynchIdAssignmentServiceIde
	{
		void EnsureUniqueIdsOnAllTags();
		bool AllTagsHaveUniqueIds();
		int GeneratedNewUniqueId();
		void RemoveIdsOnAllTags();
	}
}
