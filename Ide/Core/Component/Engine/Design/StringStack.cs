namespace Core.Component.Engine.Design
{
    using System.Collections.Generic;

    /// <summary>
    /// The descriptions of the open designer transactions, innermost on top.
    /// </summary>
    public class StringStack : Stack<string>
    {
    }
}
