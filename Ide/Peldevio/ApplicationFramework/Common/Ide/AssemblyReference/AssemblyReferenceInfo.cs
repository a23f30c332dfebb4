/*
 * A serializable node in a graph of assembly references: it holds a full name, a location, a set
 * of flags and a collection of child references that is handed this node when it is built.
 * TargetsCompactFramework looks at this node and its direct children only. GetUniqueReferences
 * walks the whole graph depth-first and keeps each node once. GetAllReferences walks it the same
 * way but yields a node again for every branch that reaches it. Equality and hashing both defer to
 * the RemoteAssembly base, and the explicit interface members forward to the virtual properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
	[DebuggerDisplay("Name = {FullName}, Children = {References.Count}, Location = {Location}")]
	[Serializable]
	public class AssemblyReferenceInfo : RemoteAssembly, IAssemblyReferenceInfo
	{
		public AssemblyReferenceInfo()
		{
			FullName = string.Empty;
			Location = string.Empty;
			// The new collection is given this node, so it is not shared with any other node.
			References = new AssemblyReferenceInfoCollection(this);
			GlobalAssemblyCache = false;
			IsDesignerReference = false;
		}

		public AssemblyReferenceInfo(string assemblyFullName)
			: this()
		{ 
			FullName = assemblyFullName;
		}

		#region IAssemblyReferenceInfo Implementation
		public virtual IAssemblyReferenceInfo Parent { get; set; }
		public virtual bool IsInvalidReference { get; set; }
		public virtual bool IsDesignerReference { get; set; }
		public virtual bool IsMicrosoftCompactFrameworkAssembly { get; set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IAssemblyReferenceInfoCollection References { get; set; }
		
		/// <summary>
		/// Only one level is checked. For A → B → C, where only C is flagged, A reports false while
		/// B reports true.
		/// </summary>
		public override bool TargetsCompactFramework
		{
			get
			{
				if (IsMicrosoftCompactFrameworkAssembly)
				{
					return true;
				}

				foreach (var assemblyReference in References)
				{
					if (assemblyReference.IsMicrosoftCompactFrameworkAssembly)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// The result starts with this node itself and then lists each other node in the order it
		/// is first reached.
		/// </summary>
		protected virtual IEnumerable<IAssemblyReferenceInfo> GetUniqueReferences()
		{
			var uniqueReferences = new List<IAssemblyReferenceInfo>();
			EnumerateAllReferences(this, uniqueReferences);
			return uniqueReferences;
		}

		private void EnumerateAllReferences(IAssemblyReferenceInfo parent, List<IAssemblyReferenceInfo> references)
		{
			// Repeats are found with the list's default equality, which ends in the class's
			// Equals. This also ends the walk when the references form a cycle.
			if (references.Contains(parent))
			{
				return;
			}

			references.Add(parent);

			for (int i = 0; i < parent.References.Count(); i++)
			{
				EnumerateAllReferences(parent.References[i], references);
			}
		}
		#endregion

		#region IEquatable
		/// <summary>
		/// Equality is whatever RemoteAssembly defines. GetHashCode below also defers to the base,
		/// so the two stay consistent.
		/// </summary>
		bool IEquatable<IAssemblyReferenceInfo>.Equals(IAssemblyReferenceInfo other)
		{
			return base.Equals(other);
		}
		#endregion

		#region Object Overrides

		public override bool Equals(object obj)
		{
			// Any object that is not an IAssemblyReferenceInfo is passed on as null.
			return Equals(obj as IAssemblyReferenceInfo);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		#region Explicit IAssemblyReferenceInformation Implementation
		/// <summary>
		/// These explicit members forward to the virtual properties, so a subclass override also
		/// takes effect for callers that go through the interface.
		/// </summary>
		bool IAssemblyReferenceInfo.IsInvalidReference
		{
			get
			{
				return this.IsInvalidReference;
			}
			set
			{
				this.IsInvalidReference = value;
			}
		}

		bool IAssemblyReferenceInfo.IsDesignerReference
		{
			get
			{
				return this.IsDesignerReference;
			}
			set
			{
				this.IsDesignerReference = value;
			}
		}

		IAssemblyReferenceInfo IAssemblyReferenceInfo.Parent
		{
			get
			{
				return this.Parent;
			}
			set
			{
				this.Parent = value;
			}
		}

		bool IAssemblyReferenceInfo.IsMicrosoftCompactFrameworkAssembly
		{
			get
			{
				return IsMicrosoftCompactFrameworkAssembly;
			}
			set
			{
				IsMicrosoftCompactFrameworkAssembly = value;
			}
		}

		IAssemblyReferenceInfoCollection IAssemblyReferenceInfo.References
		{
			get
			{
				return References;
			}
			set
			{
				References = value;
			}
		}

		IEnumerable<IAssemblyReferenceInfo> IAssemblyReferenceInfo.GetUniqueReferences()
		{
			return GetUniqueReferences();
		}

		/// <summary>
		/// This assembly, then each reference with its own references, depth-first; an assembly
		/// reached on several branches comes once per branch.
		/// </summary>
		IEnumerable<IAssemblyReferenceInfo> IAssemblyReferenceInfo.GetAllReferences()
		{
			yield return this;
			foreach (IAssemblyReferenceInfo reference in References)
			{
				foreach (IAssemblyReferenceInfo child in reference.GetAllReferences())
				{
					yield return child;
				}
			}
		}
		#endregion
	}
}
