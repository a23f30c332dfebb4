using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Specifies the type of persistence to use when serializing a property on a component at design time.
    /// </summary>
    [ComVisible(true)]
    [Serializable]    
    public enum PeldevioDesignerSerializationVisibility
    {
        /// <summary>
        /// The cod eserializer ignores the object.
        /// </summary>
        Hidden = 0,
        /// <summary>
        /// The code serializer decides how to serialize the object.
        /// </summary>
        Visible = 1,
        /// <summary>
        /// The code serializer should serialize the contents of the object,rather than the object itself.
        /// </summary>
        Content = 2
    }
}
