using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides service to get info about different kinds of actions.
    /// </summary>
    public interface IActionInfoService
    {
        /// <summary>
        /// Determines all the default events supported by a the given type.
        /// </summary>
        List<string> GetSupportedEvents(System.Type typeEventObject);
    }
}
