// Stand-in for the WPF property grid library (System.Windows.Controls.WpfPropertyGrid, not served): one row per TypeDescriptor property shared by the selected objects, edited as text through the property's converter.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace System.Windows.Controls.WpfPropertyGrid
{
    /// <summary>Keeps the favourite property names of an object type.</summary>
    public interface IFavoritePropertiesStore
    {
        string[] Load(string type);
        void Save(string type, string[] properties);
    }

    /// <summary>Copies property values of an object (the grid's Copy command).</summary>
    public interface ICopyPropertiesService
    {
        bool IsCopySupported(object obj);
        bool IsCopySupported(object obj, PropertyDescriptor propDescriptor);
        void Copy(object obj, IEnumerable<PropertyDescriptor> propDescriptors);
    }

    /// <summary>The value of one grid row, handed to editors.</summary>
    public class PropertyItemValue
    {
        public PropertyItemValue(object owner, PropertyDescriptor descriptor)
        {
            Owner = owner;
            Descriptor = descriptor;
        }

        public object Owner { get; }
        public PropertyDescriptor Descriptor { get; }
        public object Value
        {
            get => Descriptor.GetValue(Owner);
            set => Descriptor.SetValue(Owner, value);
        }
    }

    /// <summary>Cache of the property descriptors the grid shows, per described class.</summary>
    public static class MetadataRepository
    {
        private static readonly Dictionary<string, PropertyDescriptorCollection> Cache = new Dictionary<string, PropertyDescriptorCollection>();

        internal static PropertyDescriptorCollection GetProperties(object component)
        {
            var key = TypeDescriptor.GetClassName(component) ?? component.GetType().FullName;
            if (component is ICustomTypeDescriptor)
            {
                // A described wrapper may filter per instance: ask it every time.
                return TypeDescriptor.GetProperties(component, new Attribute[] { BrowsableAttribute.Yes });
            }
            lock (Cache)
            {
                if (!Cache.TryGetValue(key, out var properties))
                {
                    properties = TypeDescriptor.GetProperties(component, new Attribute[] { BrowsableAttribute.Yes });
                    Cache[key] = properties;
                }
                return properties;
            }
        }

        /// <summary>Drops all cached metadata so the next selection reads it anew.</summary>
        public static void Clear()
        {
            lock (Cache)
            {
                Cache.Clear();
            }
        }
    }

    /// <summary>
    /// Grid of the properties of <see cref="SelectedObject"/> / <see cref="SelectedObjects"/>: favourites first,
    /// then by category and name; a value typed into a row is converted and set on every selected object.
    /// </summary>
    public class PropertyGridControl : ContentControl, IDisposable
    {
        private readonly Grid _rows = new Grid();
        private object[] _selectedObjects = new object[0];
        private PropertyDescriptor _focused;

        public PropertyGridControl()
        {
            _rows.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _rows.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Content = new ScrollViewer { Content = _rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, (s, e) => CopyFocused(), (s, e) => e.CanExecute = CanCopyFocused()));
        }

        public IFavoritePropertiesStore FavoritePropertiesStore { get; set; }

        public ICopyPropertiesService CopyPropertiesService { get; set; }

        public object SelectedObject
        {
            get => _selectedObjects.FirstOrDefault();
            set => SelectedObjects = value == null ? new object[0] : new[] { value };
        }

        public object[] SelectedObjects
        {
            get => _selectedObjects;
            set
            {
                _selectedObjects = value ?? new object[0];
                Rebuild();
            }
        }

        private static object Owner(object component, PropertyDescriptor descriptor)
        {
            return component is ICustomTypeDescriptor custom ? custom.GetPropertyOwner(descriptor) ?? component : component;
        }

        private List<PropertyDescriptor> CommonProperties()
        {
            if (_selectedObjects.Length == 0)
            {
                return new List<PropertyDescriptor>();
            }
            var first = MetadataRepository.GetProperties(_selectedObjects[0]).Cast<PropertyDescriptor>();
            var others = _selectedObjects.Skip(1).Select(MetadataRepository.GetProperties).ToList();
            return first.Where(p => others.All(o => o[p.Name] != null && o[p.Name].PropertyType == p.PropertyType)).ToList();
        }

        private void Rebuild()
        {
            _rows.Children.Clear();
            _rows.RowDefinitions.Clear();
            _focused = null;
            var favorites = new HashSet<string>();
            if (FavoritePropertiesStore != null && _selectedObjects.Length > 0)
            {
                var className = TypeDescriptor.GetClassName(_selectedObjects[0]) ?? _selectedObjects[0].GetType().FullName;
                favorites.UnionWith(FavoritePropertiesStore.Load(className.Substring(className.LastIndexOf('.') + 1)) ?? new string[0]);
            }
            var properties = CommonProperties()
                .OrderBy(p => favorites.Contains(p.Name) ? 0 : 1)
                .ThenBy(p => p.Category)
                .ThenBy(p => p.DisplayName);
            foreach (var descriptor in properties)
            {
                AddRow(descriptor);
            }
        }

        private void AddRow(PropertyDescriptor descriptor)
        {
            var row = _rows.RowDefinitions.Count;
            _rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var label = new TextBlock { Text = descriptor.DisplayName, ToolTip = descriptor.Description };
            var values = _selectedObjects.Select(o => SafeGet(descriptor, Owner(o, descriptor))).ToList();
            var same = values.All(v => Equals(v, values[0]));
            var editor = new TextBox
            {
                Text = same ? ToText(descriptor, values[0]) : string.Empty,
                IsReadOnly = descriptor.IsReadOnly || !descriptor.Converter.CanConvertFrom(typeof(string))
            };
            editor.GotKeyboardFocus += (s, e) => _focused = descriptor;
            editor.LostFocus += (s, e) => Apply(descriptor, editor);
            editor.KeyDown += (s, e) => { if (e.Key == Key.Enter) Apply(descriptor, editor); };
            Grid.SetRow(label, row);
            Grid.SetRow(editor, row);
            Grid.SetColumn(editor, 1);
            _rows.Children.Add(label);
            _rows.Children.Add(editor);
        }

        private static object SafeGet(PropertyDescriptor descriptor, object owner)
        {
            try
            {
                return descriptor.GetValue(owner);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string ToText(PropertyDescriptor descriptor, object value)
        {
            return value == null ? string.Empty : descriptor.Converter.ConvertToString(value);
        }

        private void Apply(PropertyDescriptor descriptor, TextBox editor)
        {
            if (editor.IsReadOnly)
            {
                return;
            }
            object value;
            try
            {
                value = descriptor.Converter.ConvertFromString(editor.Text);
            }
            catch (Exception)
            {
                // Not a value of the property's type: show the current value again.
                editor.Text = ToText(descriptor, SafeGet(descriptor, Owner(_selectedObjects[0], descriptor)));
                return;
            }
            foreach (var component in _selectedObjects)
            {
                var owner = Owner(component, descriptor);
                if (!Equals(descriptor.GetValue(owner), value))
                {
                    descriptor.SetValue(owner, value);
                }
            }
        }

        private bool CanCopyFocused()
        {
            return CopyPropertiesService != null && _focused != null && _selectedObjects.Length == 1
                && CopyPropertiesService.IsCopySupported(Owner(_selectedObjects[0], _focused))
                && CopyPropertiesService.IsCopySupported(Owner(_selectedObjects[0], _focused), _focused);
        }

        private void CopyFocused()
        {
            CopyPropertiesService.Copy(Owner(_selectedObjects[0], _focused), new[] { _focused });
        }

        public void Dispose()
        {
            _selectedObjects = new object[0];
            _rows.Children.Clear();
        }
    }
}
