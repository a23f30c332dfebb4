using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface can be used by actions to map the requested actions to an another action object
    /// </summary>
    public interface IActionMapperService
    {
        /// <summary>
        /// Returns a list of actionNames for objects that support this action (action is queried from actionObject)
        /// </summary>
        /// <param name="actionObject">the object the action is queried from</param>
        /// <returns></returns>
        List<string> GetActionNames(object actionObject);
    }
}
