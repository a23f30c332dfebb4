using System;
using System.ComponentModel.Composition;
using Core.Utilities.Assertion;
using Core.Utilities.CoreService;

namespace Core.Engine.CoreService {
    /// <summary>
    /// ExportCoreServiceAttribute.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportCoreServiceAttribute : ExportAttribute {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportCoreServiceAttribute"/> class.
        /// </summary>
        /// <param name="interfaceType">Type of the interface.</param>
        public ExportCoreServiceAttribute(Type interfaceType)
            : base(typeof(ICoreService)) {
            // Every class with this attribute is exported under the ICoreService contract, so the
            // interface it serves lives only in this metadata and a null type is rejected before
            // it is stored.
            Assert.IsNotNull(interfaceType, Resource.ERROR_TYPE_NOTNULL);
            this.InterfaceType = interfaceType;
        }

        /// <summary>
        /// Gets the type of the interface.
        /// </summary>
        /// <value>The type of the interface.</value>
        public Type InterfaceType {
            // MetadataAttribute exposes this property as export metadata, letting importers choose
            // a service by interface.
            get;
            private set;
        }
    }
}
