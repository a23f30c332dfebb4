/*
 * Gives a component a site whose services come from the inherited ServiceContainer, with no
 * component or container, design mode off, and a settable name.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Common.Test
{
    /// <summary>
    /// Trivial implementation of <see cref="ISite"/>.
    /// </summary>
    public class TestSite : ServiceContainer, ISite
    {
        private string _name;

        public IComponent Component
        {
            get { return null; }
        }

        public IContainer Container
        {
            get { return null; }
        }

        public bool DesignMode
        {
            get { return false; }
        }

        /// <summary>
        /// Name is null until a value is set.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
