using System.Collections.Generic;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.StructuredType.Model
{
    /// <summary>
    /// A structured tag: a tag made of member tags (plain or structured) of a structured type.
    /// </summary>
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.StructuredTag.Designers.TagTypeRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [PeldevioDesignerSerializer("Peldevio.ApplicationFramework.Tools.StructuredType.CodeDOM.StructuredTypeCodeDomSerializer, ToolsIde", "System.ComponentModel.Design.Serialization.TypeCodeDomSerializer, System.Design")]
    public class StructuredTypeRootComponent : DesignerItemBase, IStructuredTypeRootComponent
    {
        private readonly OwnedList<ITag> members;

        public StructuredTypeRootComponent()
        {
            members = new OwnedList<ITag>(this);
        }

        /// <summary>
        /// The member tags.
        /// </summary>
        public OwnedList<ITag> Members
        {
            get { return members; }
        }

        /// <summary>
        /// The structured type this one is made from, if any.
        /// </summary>
        public IStructuredTypeReference BaseType { get; set; }

        public string ControllerName { get; set; }

        public IGlobalController Controller { get; set; }

        public IAddressDescriptor AddressDescriptor { get; set; }

        bool ITag.IsStructured
        {
            get { return true; }
        }

        IEnumerable<ITag> IStructuredTypeRootComponent.Members
        {
            get { return members; }
        }
    }
}
