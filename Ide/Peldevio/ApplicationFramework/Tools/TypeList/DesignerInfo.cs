/*
 * Wraps designer metadata as an IDesignerInfo whose Type is the metadata's designer type. Explicit
 * interface members forward to protected virtual properties that subclasses can override.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
    public class DesignerInfo : IDesignerInfo
    {
        private readonly IDesignerMetadata _metadata;

        public DesignerInfo ( IDesignerMetadata metadata )
        {
            this._metadata = metadata;
        }

        protected virtual IDesignerMetadata Metadata => this._metadata;

        protected virtual Type Type => this.Metadata.DesignerType;

        IDesignerMetadata IDesignerInfo.Metadata => this.Metadata;

        Type ITypeInfo.Type => this.Type;
    }
}
