using System.Windows.Input;

namespace Core.Api.RibbonView
{
    /// <summary>
    /// A button a feature adds to a ribbon region. The command is executed with the item as its
    /// parameter.
    /// </summary>
    public interface IRibbonItem
    {
        /// <summary>
        /// Name of the region the item is shown in.
        /// </summary>
        string Region { get; }

        string Text { get; }
        bool Visible { get; }
        ICommand Command { get; }

        /// <summary>
        /// Location (a URI) of the large image, or null.
        /// </summary>
        string ImageLocationLarge { get; }

        string ToolTipTitle { get; }
        string ToolTipDescription { get; }
    }

    /// <summary>
    /// Shows ribbon items in the regions they name.
    /// </summary>
    public interface IRibbonViewService
    {
        void AddRibbonItem(IRibbonItem ribbonItem);
    }
}
