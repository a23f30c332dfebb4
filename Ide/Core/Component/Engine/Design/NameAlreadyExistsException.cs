namespace Core.Component.Engine.Design
{
    using System;

    /// <summary>
    /// Thrown when a component is added to (or renamed in) a designer under a name another
    /// component of that designer already has.
    /// </summary>
    [Serializable]
    public class NameAlreadyExistsException : ArgumentException
    {
        public NameAlreadyExistsException(string name, string paramName)
            : base("A component named '" + name + "' is already in the designer.", paramName)
        {
            Name = name;
        }

        /// <summary>
        /// The name that is already taken.
        /// </summary>
        public string Name { get; private set; }
    }
}
