using System;
using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Controls.Screen.Alias
{
    /// <summary>
    /// The alias configuration of one screen. Definitions and instances are owned lists: once the
    /// configuration is sited, their items are added to and removed from the screen's container.
    /// </summary>
    public class AliasConfiguration : Component, IAliasConfiguration
    {
        private readonly AliasDefinitions definitions;
        private readonly AliasInstanceList instances;

        public AliasConfiguration()
        {
            definitions = new AliasDefinitions(this);
            instances = new AliasInstanceList(this);
            definitions.ListChanged += (sender, e) => AliasChanged?.Invoke(this, new AliasChangedEventArgs(e.ListChangedType));
            instances.ListChanged += (sender, e) => InstanceChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The owner is the screen the configuration belongs to.
        /// </summary>
        public AliasConfiguration(IComponent owner)
            : this()
        {
            Owner = owner;
        }

        [Browsable(false)]
        public IComponent Owner { get; set; }

        public AliasDefinitions Definitions => definitions;

        public AliasInstanceList Instances => instances;

        public AliasInstance[] GetAllInstances() => instances.ToArray();

        public bool HasAliases() => definitions.Count > 0;

        public bool HasInstances() => instances.Count > 0;

        public event EventHandler InstanceChanged;

        public event EventHandler<AliasChangedEventArgs> AliasChanged;
    }
}
