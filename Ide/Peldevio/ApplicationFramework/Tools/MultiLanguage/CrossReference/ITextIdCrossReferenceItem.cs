using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using System.Linq;
using Core.Api.GlobalReference;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    /// <summary>
    /// Cross reference to a text id that can also be detached from the item that uses it.
    /// </summary>
    public interface ITextIdCrossReferenceItem : ICrossReferenceItem
    {
        /// <summary>
        /// Remove the text id reference from its target.
        /// </summary>
        /// <param name="targetProvider">The target provider</param>
        /// <param name="propertyBinder">The property binder used by the cross reference</param>
        void RemoveReference(IGlobalReferenceService targetProvider,
            IMultiLanguagePropertyBinder propertyBinder);
    }
}
