/*
 * Holds one storage entry that can be picked: a fixed name, type, description, path and icon path,
 * plus a changeable three-state selection flag; ToString returns the description, so list controls
 * show it.
 */
namespace Peldevio.ApplicationFramework.Tools.StorageSelector.Model
{
    public sealed class Node
    {
        private readonly string _name;
        private readonly NodeType _nodeType;
        private readonly string _description;
        private readonly string _fileSystemPath;
        private readonly string _iconPath;
        /// <summary>
        /// Null means no state has been set; the form treats only true as selected.
        /// </summary>
        private bool? _isSelected;

        public Node(string name, NodeType nodeType, string? description = null, string fileSystemPath = "", string iconPath = "")
        {
            _name = name;
            _nodeType = nodeType;
            // Only a null description falls back to the name; an empty string is kept.
            _description = description ?? name;
            // A blank or whitespace path falls back to the name, so Node("E:", Usb) has
            // FileSystemPath "E:".
            _fileSystemPath = string.IsNullOrWhiteSpace(fileSystemPath) ? name : fileSystemPath;
            _iconPath = iconPath;
        }

        public string Name => _name;

        public NodeType NodeType => _nodeType;

        public string Description => _description;

        public string FileSystemPath => _fileSystemPath;

        public string IconPath => _iconPath;

        public bool? IsSelected
        {
            get => _isSelected;
            set => _isSelected = value;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
