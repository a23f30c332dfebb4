using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Adding a component under a name that is already used replaces the old one.
    /// </summary>
    public interface IComponentContainerService : IDisposable
    {
        /// <summary>
        /// Add the component to the container, the component gets
        /// a auto generated name.
        /// </summary>
        /// <param name="component"></param>
        void AddComponent(IComponent component);

        /// <summary>
        /// Add the component to the container with the specified name.
        /// If there already is a component by that name in the container, 
        /// the old component will be removed.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="name"></param>
        void AddComponent(IComponent component, string name);

        /// <summary>
        /// Remove a component from the container.
        /// </summary>
        /// <param name="component"></param>
        void RemoveComponent(IComponent component);
    }
}
