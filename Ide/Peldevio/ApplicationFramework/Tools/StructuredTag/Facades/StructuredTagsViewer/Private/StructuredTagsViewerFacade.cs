/*
 * Builds a tree of structured tags for a viewer. Each global structured tag becomes a root node,
 * and its children come from a recursive walk of the tag's structured type: inherited members
 * first, then its own members, descending into members that are themselves structured. Delete and
 * rename requests are passed to the tag and name services. Change events from the tag service are
 * relayed to this facade's subscribers, and the facade subscribes to the service only while it has
 * handlers of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Model;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTagsViewer.Private
{
	internal partial class StructuredTagsViewerFacade : IStructuredTagsViewerFacade
	{
		#region Constructors and Destructor
		/// <summary>
		/// Resolves all four services from the service container; the other constructor takes them
		/// directly.
		/// </summary>
		public StructuredTagsViewerFacade()
			: this(ServiceContainerCF.GetService<IOpcClientServiceIde>(), ServiceContainerCF.GetService<IStructuredTypeService>(), ServiceContainerCF.GetService<IStructuredTagService>(), ServiceContainerCF.GetService<INameService>())
		{
		}
		
		public StructuredTagsViewerFacade(IOpcClientServiceIde opcClientServiceIde, IStructuredTypeService structuredTypeService, IStructuredTagService structuredTagService, INameService nameService)
		{
			this.opcClientServiceIde = opcClientServiceIde;
			this.structuredTypeService = structuredTypeService;
			this.structuredTagService = structuredTagService;
			this.nameService = nameService;
		}
		#endregion
		readonly IStructuredTagService structuredTagService;
		
		readonly INameService nameService;
		
		readonly IStructuredTypeService structuredTypeService;
		
		private event EventHandler myTagsChanged;
		
		public event EventHandler TagsChanged
		{
			add
			{
				// Subscribes to the service only when the first handler is added, so the service
				// holds a single reference to this facade however many handlers are added.
				if (this.myTagsChanged == null)
				{
					this.structuredTagService.TagsChanged += this.structuredTagService_TagsChanged;
				}
				this.myTagsChanged += value;
			}
			remove
			{
				this.myTagsChanged -= value;
				// Once the last handler is gone, the facade detaches, so the service stops calling
				// it.
				if (this.myTagsChanged == null)
				{
					this.structuredTagService.TagsChanged -= this.structuredTagService_TagsChanged;
				}
			}
		}
		
		#region Methods
		public IEnumerable<ITagEntity> GetTags()
		{
			// A new tree is built on every call; earlier results are not updated.
			List<TagEntity>	result						=	new List<TagEntity>();
			
			// Only the structured tags (TagsPredicate.TagsOfTypeStructured) are listed. Each one
			// becomes a root node whose children come from its structured type.
			foreach(StructuredTagInstance tag in this.opcClientServiceIde.GlobalController.GetAllTags<ITag>(TagsPredicate.TagsOfTypeStructured))
			{
				TagEntity	node			=	new TagEntity { Name = tag.Name };
				node.AddRange(this.CreateChildrenNode(tag));
				result.Add(node);
			}
			return result;
		}
		
		public void DeleteStructuredTag(string name)
		{
			this.structuredTagService.DeleteStructuredTagInstance(name);
		}
		
		public bool RenameTag(string oldName ,string newName)
		{
			// Matching is by exact name, and the first match wins; if no tag matches, nothing is
			// renamed.
			ITag	tag					=	this.opcClientServiceIde.GlobalController.GlobalStructuredTags.FirstOrDefault(ti => ti.Name == oldName);
			if(tag == null)
			{
				return false;
			}
			
			this.nameService.RenameObject(tag, newName);
			return true;
			
		}
		
		List<TagEntity> CreateChildrenNode(IStructuredTypeReference structuredTypeReference)
		{
			List<TagEntity> result	= new List<TagEntity>();
			// A null reference yields no children; this is also where the base-type recursion
			// stops.
			if (structuredTypeReference == null)
			{
				return result;
			}
			
			IStructuredTypeRootComponent structuredTypeRootComponent = this.structuredTypeService.GetType(structuredTypeReference.TypeName);
			// The structured type named by the reference is expected to exist.
			Assert.IsNotNull(structuredTypeRootComponent, string.Empty);
			
			return CreateChildrenNode(structuredTypeRootComponent);
		}
		
		List<TagEntity> CreateChildrenNode(IStructuredTypeRootComponent structuredTypeRootComponent)
		{
			// Base-type members come first, so a base with member A and a derived type with member
			// B give [A, B].
			List<TagEntity> result	= CreateChildrenNode(structuredTypeRootComponent.BaseType);
			foreach(ITag tag in structuredTypeRootComponent.Members)
			{
				TagEntity entity	=	new TagEntity() { Name	=	tag.Name };
				if(tag.IsStructured)
				{
					// If the member is not an IStructuredTypeReference, `as` yields null and the
					// node gets no children.
					entity.AddRange(this.CreateChildrenNode(tag as IStructuredTypeReference));
				}
				result.Add(entity);
			}
			
			return result;
			
		}
		
		/// <summary>
		/// Relays the service's event with this facade as the sender.
		/// </summary>
		void structuredTagService_TagsChanged(object sender, EventArgs e)
		{
			this.OnTagsChanged();
		}
		
		void OnTagsChanged()
		{
			this.myTagsChanged.Fire(this,new EventArgs());
		}
		#endregion
		
		private class TagEntity : ITagEntity, IName
		{
			/// <summary>
			/// Children exposes this same list, so nodes added later are visible through it.
			/// </summary>
			private readonly List<ITagEntity> children;
			private string name;
			
			public TagEntity()
			{
				this.children = new List<ITagEntity>();
			}
			
			public string Name
			{
				get { return this.name; }
				set { this.name = value; }
			}
			
			public IEnumerable<ITagEntity> Children
			{
				get { return this.children; }
			}
			
			public void Add(ITagEntity child)
			{
				this.children.Add(child);
			}
			
			public void AddRange(IEnumerable<ITagEntity> items)
			{
				this.children.AddRange(items);
			}
		}
	}
}
