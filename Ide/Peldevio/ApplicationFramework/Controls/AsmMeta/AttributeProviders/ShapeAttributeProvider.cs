using System;
using System.Collections.Generic;
using Core.Controls.Api.AsmMeta;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;

namespace Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders
{
    /// <summary>
    /// Every shape (System.Windows.Shapes.Shape) is scripted through its colours, like the HMI
    /// shapes that declare <see cref="ColorElementAdapter"/> themselves; a shape's own attribute
    /// and the line and polyline providers, added before this one, take precedence.
    /// </summary>
    public class ShapeAttributeProvider : IAttributeProvider
    {
        public IEnumerable<Attribute> GetAttributes(Type type)
        {
            if (!typeof(System.Windows.Shapes.Shape).IsAssignableFrom(type))
            {
                return new Attribute[0];
            }
            return new Attribute[] { new ScriptAdapterAttribute(typeof(ColorElementAdapter)) };
        }
    }
}
