using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Information about a designer object.
    /// </summary>
    public interface IObjectCrossReferenceItem : ICrossReferenceItem
    {
        /// <summary>
        /// The type of the object.
        /// </summary>
        string TargetType { get; set; }
    }
}
