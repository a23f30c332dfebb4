using System.ComponentModel;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.StructuredType.Model
{
    /// <summary>
    /// A tag of a structured type: its name and the name of the type it is made from.
    /// </summary>
    public class StructuredTypeReference : DesignerItemBase, ITag, IStructuredTypeReference
    {
        protected readonly ILazy<IStructuredTypeService> m_StructuredTypeService = ServiceContainerCF.GetServiceLazy<IStructuredTypeService>();

        public StructuredTypeReference(string referenceName, string typeName)
        {
            Name = referenceName;
            TypeName = typeName;
        }

        public StructuredTypeReference(IComponent owner, string referenceName, string typeName)
            : this(referenceName, typeName)
        {
        }

        /// <summary>
        /// The name of the structured type.
        /// </summary>
        public string TypeName { get; set; }

        public IAddressDescriptor AddressDescriptor { get; set; }

        protected virtual IGlobalController Controller { get; set; }

        bool ITag.IsStructured
        {
            get { return true; }
        }

        IGlobalController ITag.Controller
        {
            get { return Controller; }
            set { Controller = value; }
        }
    }
}
