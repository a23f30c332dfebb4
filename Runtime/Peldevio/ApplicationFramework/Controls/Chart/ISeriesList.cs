namespace Peldevio.ApplicationFramework.Controls.Chart
{
    using Interfaces;

    /// <summary>
    /// Defines a container for a series.
    /// </summary>
    public interface ISeriesList : IExtendedBindingList<ISeries> 
    {
		/// <summary>
		/// Gets the item with the specified name.
		/// </summary>
		/// <value>The item with the specified name.</value>
        ISeries this[string name] { get; }
    }
}
