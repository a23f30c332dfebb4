namespace TransferGUI.ViewModels.Controls
{
    /// <summary>
    /// View model of the device search panel: the search text the user types filters the list of
    /// connected devices (the store's filter).
    /// </summary>
    internal class Search : ObservableBase
    {
        private string m_SearchKey;

        public string SearchKey
        {
            get => m_SearchKey;
            set
            {
                if (m_SearchKey == value)
                    return;

                m_SearchKey = value;
                RaisePropertyChanged(nameof(SearchKey));
                ServiceLocator.GetService<TransferStore>().Dispatch(new SearchKeyChangedAction { SearchKey = value });
            }
        }
    }
}
