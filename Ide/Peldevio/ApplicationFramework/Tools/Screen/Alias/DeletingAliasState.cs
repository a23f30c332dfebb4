/*
 * Tracks how many items are selected for deletion and which deleting action is chosen, and clears
 * the action whenever the count is set to zero.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
    struct DeletingAliasState
    {
        public DeletingAction DeletingAction { get; set; }

        public int SelectedItemsCount
        {
            get => selectedItemsCount;
            set
            {
                selectedItemsCount = value;

                if (IsAnyItemSelected == false)
                {
                    SetNegativeSelectedItemsState();
                }
            }
        }

        /// <summary>
        /// Any nonzero count, even a negative one, counts as a selection.
        /// </summary>
        public bool IsAnyItemSelected => SelectedItemsCount != 0;

        public void SetNegativeSelectedItemsState()
        {
            DeletingAction = DeletingAction.None;
            selectedItemsCount = 0;
        }

        int selectedItemsCount;
    }
}
