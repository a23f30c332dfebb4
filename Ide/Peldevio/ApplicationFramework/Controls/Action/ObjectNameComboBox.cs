using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Action
{
    /// <summary>
    /// Lists by name the objects of <see cref="ObjectType"/> that its <see cref="Source"/> holds (a root
    /// component's site container, or a collection of objects), and selects <see cref="SelectedObjectName"/>.
    /// </summary>
    public class ObjectNameComboBox : ImageTextComboBox
    {
        private object source;

        /// <summary>
        /// The type of the objects listed.
        /// </summary>
        public Type ObjectType { get; set; }

        /// <summary>
        /// The name of the object to select when the objects are listed.
        /// </summary>
        public string SelectedObjectName { get; set; }

        /// <summary>
        /// Where the objects come from; setting it lists its objects again.
        /// </summary>
        public object Source
        {
            get => source;
            set
            {
                source = value;
                UpdateObjects();
            }
        }

        /// <summary>
        /// Lists the objects of <see cref="ObjectType"/> from <see cref="Source"/> and selects the one named
        /// <see cref="SelectedObjectName"/>, without raising SelectionChanged.
        /// </summary>
        public void UpdateObjects()
        {
            var items = GetObjectNames().Select(name => new ImageTextItemInfo(name)).ToList();

            bool suppress = SuppressSelectionChangedEvent;
            SuppressSelectionChangedEvent = true;
            try
            {
                ItemsSource = items;
                SelectedItem = items.FirstOrDefault(item => item.Name == SelectedObjectName);
            }
            finally
            {
                SuppressSelectionChangedEvent = suppress;
            }
        }

        private IEnumerable<string> GetObjectNames()
        {
            if (source == null || ObjectType == null)
            {
                return Enumerable.Empty<string>();
            }

            IEnumerable objects = source as IEnumerable;
            if (objects == null)
            {
                // a root component: the objects sited in its container
                var container = (source as IComponent)?.Site?.Container;
                objects = container != null ? (IEnumerable)container.Components : Enumerable.Empty<object>();
            }

            var names = new List<string>();
            foreach (object item in objects)
            {
                if (item == source || !ObjectType.IsInstanceOfType(item))
                {
                    continue;
                }

                string name = (item as IComponent)?.Site?.Name ?? (item as FrameworkElement)?.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    names.Add(name);
                }
            }

            return names;
        }
    }
}
