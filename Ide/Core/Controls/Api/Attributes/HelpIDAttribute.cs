using System;

namespace Core.Controls.Api.Attributes
{
    /// <summary>
    /// Names the help topic of a control or designer view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class HelpIDAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HelpIDAttribute"/> class.
        /// </summary>
        /// <param name="helpID">The help topic, e.g. "objects.html#button-object".</param>
        public HelpIDAttribute(string helpID)
        {
            HelpID = helpID;
        }

        /// <summary>
        /// Gets the help topic.
        /// </summary>
        public string HelpID { get; private set; }
    }
}
