using System;

namespace Peldevio.ApplicationFramework.Controls.Screen.Alias
{
    /// <summary>
    /// A screen's aliases: the definitions (name, data type, default tag) and the instances that
    /// give each alias a value.
    /// </summary>
    public interface IAliasConfiguration
    {
        AliasDefinitions Definitions { get; }
        AliasInstanceList Instances { get; }

        /// <summary>
        /// A snapshot of the instances, in list order.
        /// </summary>
        AliasInstance[] GetAllInstances();

        bool HasAliases();
        bool HasInstances();

        /// <summary>
        /// Raised when the list of instances or an instance changes.
        /// </summary>
        event EventHandler InstanceChanged;

        /// <summary>
        /// Raised when the list of definitions or a definition changes.
        /// </summary>
        event EventHandler<AliasChangedEventArgs> AliasChanged;
    }

    /// <summary>
    /// Tells how the definitions changed.
    /// </summary>
    public class AliasChangedEventArgs : EventArgs
    {
        public AliasChangedEventArgs(System.ComponentModel.ListChangedType changeType)
        {
            ChangeType = changeType;
        }

        public System.ComponentModel.ListChangedType ChangeType { get; }
    }

    /// <summary>
    /// The root component of a screen designer, which holds the screen's aliases.
    /// </summary>
    public interface IScreenRootComponent
    {
        IAliasConfiguration AliasConfiguration { get; }
    }
}
