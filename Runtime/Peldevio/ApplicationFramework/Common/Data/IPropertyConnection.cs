using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Data
{
    /// <summary>
    /// Key must be unique per connection, since external property paths alone cannot serve as keys.
    /// </summary>
    public interface IPropertyConnection
    {
        /// <summary>
        /// Do the actual work to setup mapping
        /// </summary>
        /// <param name="owner">Object instance that exposes an interface to our component</param>
        void SetupConnection(IBindableComponent owner);

        /// <summary>
        /// Tears down a property map. This is only done for external properties. Every "internal" property on
        /// its own object (.NET or PeldevioRuntime) has this ability in it's description.
        /// </summary>
        void TearDownConnection();

        /// <summary>
        /// This is required so we get a unique key of the connection, which cannot be each external property path.
        /// </summary>
        string Key { get; }
    }
}
