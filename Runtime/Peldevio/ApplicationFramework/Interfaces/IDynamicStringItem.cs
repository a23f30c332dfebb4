namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.ComponentModel;

    /// <summary>
    /// Interface for a Dynamic String Item.
    /// </summary>
    public interface IDynamicStringItem : IComponent
    {
        /// <summary>
        /// Occurs when [changed].
        /// </summary>
        event Events.DynamicStringEventHandler Changed;

        /// <summary>
        /// Gets or sets the dynamic index.
        /// </summary>
        /// <value>The dynamic index.</value>
        int DynamicIndex { get; set; }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        string Text { get; }
        
        /// <summary>
        /// used for indexing the Dynamicitem text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        
        int TextIndex { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        object Value { get; set; }

        /// <summary>
        /// Gets or sets the data connection.
        /// </summary>
        /// <value>The data connection.</value>
        string DataConnection { get; set; }

        /// <summary>
        /// The name of the text library group the item's replacement marks are looked up in.
        /// </summary>
        string TextLibraryGroupName { get; set; }
    }
}
