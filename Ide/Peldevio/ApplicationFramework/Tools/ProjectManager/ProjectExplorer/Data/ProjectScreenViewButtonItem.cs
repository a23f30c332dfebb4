/*
 * Shows a screen designer project item as a button in the project explorer, taking its caption,
 * group and enabled state from the underlying item. When the underlying item changes, the base
 * handling runs first and then a Group change is raised, because Group is read fresh from that
 * item on every get.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data
{
    public class ProjectScreenViewButtonItem : ProjectViewButtonItem, IProjectScreenViewButtonItem
    {
        private bool isStartupScreen;

        protected override void OnProjectItemChanged(object sender, System.EventArgs e)
        {
            base.OnProjectItemChanged(sender, e);

            FirePropertyChanged(() => Group);
        }
        public string Group
        {
            get
            {
                // Items that are not screen designer items, or that have no group, report an empty
                // string rather than null.
                if (!(UnderlyingProjectTreeItem is IScreenDesignerProjectItem item))
                {
                    return string.Empty;
                }

                if(item.Group == null)
                {
                    return string.Empty;
                }

                return item.Group;
            }
        }
        public override string Text
        {
            get
            {
                // With ScreenID "12" and base text "Main", the caption reads "12 Main"; because
                // groups sort by Text, this prefix decides the order.
                if (UnderlyingProjectTreeItem is IScreenDesignerProjectItem item &&
                    item.ScreenID != null)
                {
                    return $"{item.ScreenID} {base.Text}";
                }

                return base.Text;
            }
            set => base.Text = value;
        }

        public bool IsStartupScreen
        {
            get => isStartupScreen;
            set
            {
                // There is no equality check, so every set raises a notification, even when the
                // value is unchanged.
                isStartupScreen = value;
                FirePropertyChanged(() => IsStartupScreen);
            }
        }
        public bool IsEnabled
        {
            get
            {
                // Only extension screens are enabled; any other kind of underlying item is
                // disabled.
                if (!(UnderlyingProjectTreeItem is IScreenDesignerProjectItem item))
                {
                    return false;
                }

                return item.IsExtensionScreen;
            }
        }

        string IProjectScreenViewButtonItem.Group => Group;
        bool IProjectScreenViewButtonItem.IsStartupScreen
        {
            get => IsStartupScreen;
            set => IsStartupScreen = value;
        }
        bool IProjectScreenViewButtonItem.IsEnabled => IsEnabled;
    }
}
