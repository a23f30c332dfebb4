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
    /// The screen draws WPF's own Line (System.Windows.Shapes.Line), which cannot declare the
    /// attributes of an HMI control: this gives it its runtime type and its script adapter.
    /// </summary>
    public class LineAttributeProvider : IAttributeProvider
    {
        public IEnumerable<Attribute> GetAttributes(Type type)
        {
            if (type != typeof(System.Windows.Shapes.Line))
            {
                return new Attribute[0];
            }
            return new Attribute[]
            {
                new MappedCFTypeAttribute(typeof(Peldevio.ApplicationFramework.Controls.Controls.Line)),
                new ScriptAdapterAttribute(typeof(LineAdapter))
            };
        }
    }
}
