using System;
using System.Runtime.InteropServices;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    /// <summary>
    ///     Defines how designer serializes the targeted property.
    ///     Use it to indicate that you do not want to serialize
    ///     properties because their values will not vary
    ///     or were not set.
    /// </summary>
    [ComVisible(true)]
    public enum PeldevioDesignerSerializationVisibility
    {
        /// <summary>
        ///     Indicates that design/source serializer should not serialize
        ///     targeted property.
        /// </summary>
        Hidden = 0,

        /// <summary>
        ///     Indicates that design/source serializer should serialize
        ///     targeted property.
        /// </summary>
        Visible = 1,

        /// <summary>
        ///     Indicates that design/source serializer should viral serialize
        ///     targeted property.
        /// </summary>
        Content = 2,

        /// <summary>
        ///     The name some callers use for <see cref="Content"/>: the property's object is
        ///     serialized with its contents.
        /// </summary>
        Nested = Content,

        /// <summary>
        ///     The name some callers use for <see cref="Hidden"/>.
        /// </summary>
        None = Hidden,

        /// <summary>
        ///     The name the tag monitor's column list is marked with.
        /// </summary>
        All = 3
    }

    /// <summary>
    /// Applies to fields, properties, methods and events, not to types. Equality depends only on
    /// Visibility, and the enum's value 0 is Hidden, so default(PeldevioDesignerSerializationVisibility)
    /// means Hidden.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Event)]
    public sealed class PeldevioDesignerSerializationVisibilityAttribute : Attribute
    {
        /// <summary>
        ///     Indicates the serialization visibility of what this attribute
        ///     has been applied to.
        /// </summary>
        private readonly PeldevioDesignerSerializationVisibility m_Visibility;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PeldevioDesignerSerializationVisibilityAttribute" /> class.
        ///     using the specified visibility setting.
        /// </summary>
        /// <param name="visibility">
        ///     Indicates the serialization visibility of what this attribute
        ///     has been applied to.
        /// </param>
        public PeldevioDesignerSerializationVisibilityAttribute(PeldevioDesignerSerializationVisibility visibility)
        {
            m_Visibility = visibility;
        }

        /// <summary>
        ///     Gets the visibility setting for this attribute.
        /// </summary>
        public PeldevioDesignerSerializationVisibility Visibility
        {
            get { return m_Visibility; }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            var a = obj as PeldevioDesignerSerializationVisibilityAttribute;
            return (a != null) && (a.Visibility == m_Visibility);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
