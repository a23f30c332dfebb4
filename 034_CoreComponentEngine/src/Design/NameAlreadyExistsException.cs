using System;

namespace Core.Component.Engine.Design
{
    /// <summary>
    /// Thrown when a component or project item is given a name another one already has.
    /// </summary>
    [Serializable]
    public class NameAlreadyExistsException : Exception
    {
        public NameAlreadyExistsException(string message, string name)
            : base(message)
        {
            Name = name;
        }

        /// <summary>
        /// The name that is taken.
        /// </summary>
        public string Name { get; }
    }
}
