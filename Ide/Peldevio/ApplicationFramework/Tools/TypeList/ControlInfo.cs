/*
 * Wraps control metadata as an IControlInfo. It exposes the control type, a group name translated
 * through the IDE text resources, and the type to create, which falls back to the control type
 * when the metadata names none. Explicit interface members forward to protected virtual
 * properties, so subclasses can override each value.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
    public class ControlInfo : IControlInfo
    {
        private readonly IControlMetadata _metadata;

        public ControlInfo ( IControlMetadata metadata )
        {
            this._metadata = metadata;
        }

        protected virtual IControlMetadata Metadata => this._metadata;

        protected virtual Type Type => this.Metadata.ControlType;

        protected virtual string GroupName
        {
            get
            {
                // The untranslated group name is the resource key; when the lookup returns null or
                // empty, that key itself is shown.
                string translatedGroupName = TextsIde.ResourceManager.GetString(this.Metadata.GroupName, TextsIde.Culture);
                return string.IsNullOrEmpty(translatedGroupName) ? this.Metadata.GroupName : translatedGroupName;
            }
        }

        protected virtual Type CreateType => this.Metadata.CreateType != null ? this.Metadata.CreateType : this.Type;

        IControlMetadata IControlInfo.Metadata => this.Metadata;

        string IControlInfo.GroupName => this.GroupName;

        Type ITypeInfo.Type => this.Type;

        Type IControlInfo.CreateType => this.CreateType;
    }
}
