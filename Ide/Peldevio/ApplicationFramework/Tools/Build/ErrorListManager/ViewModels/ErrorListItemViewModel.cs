using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build.ErrorListManager.ViewModels
{
    /// <summary>
    /// Error-list row holding one error list entry.
    /// </summary>
    public class ErrorListItemViewModel
    {
        public ErrorListItemViewModel(ErrorListItem errorListItem)
        {
            ErrorListItem = errorListItem;
        }

        public ErrorListItem ErrorListItem { get; }
    }
}
