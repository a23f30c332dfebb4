using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for actions.
    /// </summary>
    public interface IActionCrossReferenceItem : ICrossReferenceItem
    {
        /// <summary>
        /// A string representation of for the event.
        /// </summary>
        string EventName { get; set; }

        /// <summary>
        /// A string representation of the action.
        /// </summary>
        string ActionName { get; set; }

        string ActionParam { get; set; }
    }
}
