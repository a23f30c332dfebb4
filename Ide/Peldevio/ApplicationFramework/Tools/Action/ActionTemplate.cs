using System;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// An action template read from a "{type}_Templates.xml" file: its texts, its image and the XAML
    /// of its action list, the form actions are stored in project files.
    /// </summary>
    public class ActionTemplate : IActionTemplate
    {
        /// <summary>Folder (under the common documents folder) holding the template files.</summary>
        public const string DefaultActionTemplateDirectory = DirectoryConstants.ActionTemplatesRootPath;

        private string actionsData;
        private ActionList actions;

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string ImageUri { get; set; }

        /// <summary>XAML of the template's action list.</summary>
        public string ActionsData
        {
            get { return actionsData; }
            set
            {
                actionsData = value;
                actions = null;
            }
        }

        [XmlIgnore]
        public ImageSource ImageSource
        {
            get { return string.IsNullOrEmpty(ImageUri) ? null : new BitmapImage(new Uri(ImageUri, UriKind.RelativeOrAbsolute)); }
        }

        /// <summary>The actions built from <see cref="ActionsData"/> (null when there is none).</summary>
        [XmlIgnore]
        public ActionList Actions
        {
            get
            {
                if (actions == null && !string.IsNullOrEmpty(actionsData))
                {
                    actions = XamlReader.Parse(actionsData) as ActionList;
                }
                return actions;
            }
        }
    }
}
