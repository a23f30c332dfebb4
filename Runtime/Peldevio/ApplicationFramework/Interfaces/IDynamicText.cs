namespace Peldevio.ApplicationFramework.Interfaces
{
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// This interface provides the ability for an object to host a dynamic string.
    /// </summary>
    public interface IDynamicText
	{
		/// <summary>
		/// Gets or sets the dynamic string.
		/// </summary>
		/// <value>The dynamic string.</value>
		IDynamicString DynamicString { get; set; }
    }
}
