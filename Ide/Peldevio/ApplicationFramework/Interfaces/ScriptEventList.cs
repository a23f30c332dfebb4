using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This class is used to support the creation of lists of ScriptEvents
    /// </summary>
    [Serializable]
    public class ScriptEventList : List<IEventHandlerInfo>
    {
    }//end of ScriptEventList
}
