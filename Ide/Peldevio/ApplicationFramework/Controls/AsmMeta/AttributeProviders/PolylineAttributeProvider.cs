using System;
using System.Collections.Generic;
using Core.Controls.Api.AsmMeta;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Script;

namespace Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders
{
    /// <summary>
    /// The screen draws WPF's own Polyline (System.Windows.Shapes.Polyline), which cannot declare the
    /// attributes of an HMI control: this gives it its runtime type and its script adapter.
    /// </summary>
    public class PolylineAttributeProvider : IAttributeProvider
    {
        public IEnumerable<Attribute> GetAttributes(Type type)
        {
            if (type != typeof(System.Windows.Shapes.Polyline))
            {
                return new Attribute[0];
            }
            return new Attribute[]
            {
                new MappedCFTypeAttribute(typeof(PolylineCF)),
                new ScriptAdapterAttribute(typeof(PolylineAdapter))
            };
        }
    }
}
