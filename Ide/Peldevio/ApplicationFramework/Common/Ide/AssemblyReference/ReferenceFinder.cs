/*
 * A composite finder that asks each finder in ReferenceFinders, in list order, for an assembly's
 * references and joins their results. If the list is empty, the result is empty. The same
 * reference returned by two finders appears twice.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
	public class ReferenceFinder : IReferenceFinder
	{
		private readonly IList<IReferenceFinder> mReferenceFinders;
		public IList<IReferenceFinder> ReferenceFinders
		{
			get
			{
				return mReferenceFinders;
			}
		}
		public ReferenceFinder()
		{
			mReferenceFinders = new List<IReferenceFinder>();
		}

		protected virtual IList<IAssemblyReferenceInfo> GetReferences(_Assembly assembly)
		{
			var references = new List<IAssemblyReferenceInfo>();
			
			foreach (var referenceFinder in ReferenceFinders)
			{
				// List.AddRange throws ArgumentNullException if a finder returns null.
				references.AddRange(referenceFinder.GetReferences(assembly));
			}
			
			return references;
		}

		IList<IAssemblyReferenceInfo> IReferenceFinder.GetReferences(_Assembly assembly)
		{
			return GetReferences(assembly);
		}
	}
}
