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

        bool IsInitialized { get; }
    }
}
