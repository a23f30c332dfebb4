using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Toolbox
{
    /// <summary>
    /// Describes a selectable style stored in a file, loaded on first read, and acts as a drag
    /// source for the toolbox item that is currently selected.
    /// </summary>
    public class ObjectStyle : IDragSource
    {
        #region private

        // The style is not laoded from the file immediately. 
        // Possibly it is not even necessary.
        private Style style;

        #region "description"
        /// <summary>
        /// Represents the text that is shown as the description of the selectable object.
        /// </summary>
        private string description;

        /// <summary>
        /// Represents the path of the file that stores the style.
        /// </summary>
        private string path;

        private ImageSource imageSource;
        private Type type;
        private bool isStyleLoaded;
        private ICommand command;
        #endregion

        /// <summary>
        /// Returns the style that is defied by the <see cref="FilePath"/>.
        /// </summary>
        /// <returns></returns>
        private Style GetStyle()
        {
            // Each call builds a fresh serializer and reads the file again; the Style getter
            // caches the result so this happens once per successful load.
            XamlSerializer xamlSerializer = new XamlSerializer(null);
            return xamlSerializer.Deserialize<Style>(FilePath);
        }

        #endregion

        #region "public access"

        #region "generic"

        /// <summary>
        /// Gets and sets a property that describes the object.
        /// <placeholder 
        /// name="description">DE_Gets and sets a property that describes the object.</placeholder>
        /// </summary>
        public string Description { get => description; set => description = value; }

        /// <summary>
        /// Gets and sets a property that contains the path that defines the style.
        /// <placeholder name="path">DE_Gets and sets a property that contains the path that defines the
        /// style.</placeholder>
        /// </summary>
        public string FilePath { get => path; set => path = value; }

        /// <summary>
        /// Gets and sets a property that stores an image that is relevant for the user decision.
        /// <placeholder 
        /// name="imageSource">Gets and sets a property that stores an image that is relevant for the user 
        /// decision.</placeholder>
        /// </summary>
        public ImageSource ImageSource { get => imageSource; set => imageSource = value; }

        public Type Type { get => type; set => type = value; }

        public bool IsStyleLoaded { get => isStyleLoaded; set => isStyleLoaded = value; }

        public ICommand Command { get => command; set => command = value; }

        public bool IsEnabled => true;
        #endregion

        /// <summary>
        /// Gets and sets a property that stores the style object.
        /// </summary>
        public Style Style
        {
            get
            {
                // A file that deserializes to null is read again on every access, because only a
                // non-null style is cached.
                if (this.style == null)
                {
                    this.style = this.GetStyle();
                    // IsStyleLoaded is set only by this getter or by callers; assigning Style
                    // through the setter leaves it unchanged.
                    this.IsStyleLoaded = true;
                }

                return this.style;
            }

            set => this.style = value;
        }

        #endregion

        #region "IDragSource"

        public DragDropEffects GetDragEffects()
        {
            return DragDropEffects.Copy;
        }

        public object GetData()
        {
            // The safe lookup can return null, for example when no toolbox manager is registered.
            var toolboxManager = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IToolboxManagerService>();

            if (toolboxManager == null)
            {
                // This path returns the boolean false instead of null, so callers cannot treat
                // both missing cases the same by a null check alone.
                return false;
            }

            // The data being dragged is the toolbox manager's selected item, not this style
            // object.
            return toolboxManager.SelectedToolboxItem != null ? new DataObject(PeldevioToolboxItem.ToolboxItemFormat, toolboxManager.SelectedToolboxItem) : null;
        }

        #endregion
    }
}
