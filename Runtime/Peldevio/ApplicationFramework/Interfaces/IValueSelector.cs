namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IValueSelector : IValue
    {
        /// <summary>
        /// Items come from Add and are removed together by Clear.
        /// </summary>
        void Add(object item);
        void Clear();
        object SelectedItem { get; set; }

        /// <summary>
        /// False until the selector has ended its initialization.
        /// </summary>
        bool IsInitialized { get; }
    }
}
