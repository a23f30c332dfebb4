/*
 * Bundles several IXmlConverter instances so that a derived class can act as one converter that
 * runs them all. The constructor stores the given converters, and each explicitly implemented
 * interface member passes its arguments unchanged to them through EachReturnTrueIfAnyTrue and
 * returns that helper's result. Because the members are explicit, they can be called only through
 * an IXmlConverter reference.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Interfaces;

    internal abstract class ReRunIXmlConverters : IXmlConverter
    {
        private readonly IEnumerable<IXmlConverter> converters;

        protected ReRunIXmlConverters(params IXmlConverter[] converters)
        {
            Assert.IsNotNull(converters, "IXmlConverter");

            // Copying the array into a new list means later changes to the caller's array do not
            // alter which converters run.
            this.converters = new List<IXmlConverter>(converters);
        }

        bool IXmlConverter.ConvertProject(string filePath, XDocument document)
        {
            // The lambda captures this one document instance, so every converter the helper calls
            // works on the same object.
            return this.converters.EachReturnTrueIfAnyTrue(c => c.ConvertProject(filePath, document));
        }

        bool IXmlConverter.ConvertTerminal(string filePath)
        {
            return this.converters.EachReturnTrueIfAnyTrue(c => c.ConvertTerminal(filePath));
        }

        bool IXmlConverter.ConvertDesigner(string filePath, XDocument document)
        {
            return this.converters.EachReturnTrueIfAnyTrue(c => c.ConvertDesigner(filePath, document));
        }

        bool IXmlConverter.ConvertXaml(XDocument document)
        {
            return this.converters.EachReturnTrueIfAnyTrue(c => c.ConvertXaml(document));
        }

        bool IXmlConverter.ConvertCrossReferenceFiles(IEnumerable<string> criFileNames)
        {
            return this.converters.EachReturnTrueIfAnyTrue(c => c.ConvertCrossReferenceFiles(criFileNames));
        }

        bool IXmlConverter.ConvertTypeReferenceFiles(IEnumerable<string> trFileNames)
        {
            return this.converters.EachReturnTrueIfAnyTrue(c => c.ConvertTypeReferenceFiles(trFileNames));
        }

        bool IXmlConverter.ConvertConfigurationFile(string filePath, XDocument document)
        {
            return this.converters.EachReturnTrueIfAnyTrue(c => c.ConvertConfigurationFile(filePath, document));
        }
    }
}
