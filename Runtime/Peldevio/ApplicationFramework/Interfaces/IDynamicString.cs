namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.ComponentModel;

    using Peldevio.ApplicationFramework.Interfaces.Events;

    /// <summary>
    /// The definition of the protocol for a dynamic string.
    /// </summary>
    public interface IDynamicString : ICloneable
    {
        /// <summary>
        /// Gets the dynamic items in this instance.
        /// </summary>
        BindingList<IDynamicStringItem> DynamicItems { get; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        string Text { get; set; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        object Owner { get; set; }

        /// <summary>
        /// Adds the dynamic item at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        IDynamicStringItem InsertDynamicItem(int index);

        /// <summary>
        /// Display string
        /// </summary>
        /// <param name="staticText">staticText</param>
        /// <returns>string combinde with static text and dynamic text</returns>
        string GetDynamicText(string staticText);

        /// <summary>
        /// Display string
        /// </summary>
        /// <param name="staticText">staticText</param>
        /// <param name="values">delegate that return the value for dynamic text</param>
        /// <returns>string combinde with static text and dynamic text</returns>
        string GetDynamicText(string staticText, object[] values);

        /// <summary>
        /// Event that is fired when the user add a new dynamic item.
        /// </summary>
        event DynamicStringEventHandler DynamicItemAdded;

        /// <summary>
        /// Event that is fired when the user remove a dynamic item.
        /// </summary>
        event DynamicStringEventHandler DynamicItemRemoved;

        /// <summary>
        /// Event that is fired when a DynamicItem changed. This event will propagate
        /// the events from its child. So that the owner does not need to bind to each
        /// DynamicItem beforehand
        /// </summary>
        event DynamicStringEventHandler DynamicItemChanged;

        /// <summary>
        /// Occurs when [dynamic string changed].
        /// </summary>
        event EventHandler Changed;
        
    }
}
