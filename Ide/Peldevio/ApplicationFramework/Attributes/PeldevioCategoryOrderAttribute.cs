using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Gives the order of a property category in the property grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class PeldevioCategoryOrderAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PeldevioCategoryOrderAttribute"/> class.
        /// </summary>
        public PeldevioCategoryOrderAttribute(string category, int order)
        {
            Category = category;
            Order = order;
        }

        /// <summary>
        /// Gets the category name.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Gets the order of the category.
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// One attribute per category is kept.
        /// </summary>
        public override object TypeId
        {
            get { return Category; }
        }
    }
}
