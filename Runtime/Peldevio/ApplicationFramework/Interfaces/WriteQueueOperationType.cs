namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// What a write queue item does with its value.
    /// </summary>
    public enum WriteQueueOperationType
    {
        /// <summary>
        /// No operation.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Sets the value (a write that the controller may skip when the value is unchanged).
        /// </summary>
        Set,

        /// <summary>
        /// Writes the value.
        /// </summary>
        Write,

        /// <summary>
        /// Reads the value and writes 1 when it is 0, else 0.
        /// </summary>
        ToggleBit,

        /// <summary>
        /// Reads the value and writes it plus the item's value.
        /// </summary>
        Increment,

        /// <summary>
        /// A memory write; adjacent ones are added together.
        /// </summary>
        MemWrite,

        /// <summary>
        /// Reads before writing.
        /// </summary>
        ReadBeforeWrite,

        /// <summary>
        /// Reads and adds the item's value.
        /// </summary>
        ReadForAdd,

        /// <summary>
        /// Reads and subtracts the item's value.
        /// </summary>
        ReadForSubtract,

        /// <summary>
        /// A write of a recipe value.
        /// </summary>
        WriteFromRecipe,

        /// <summary>
        /// Same as ToggleBit.
        /// </summary>
        Toggle = ToggleBit,

        /// <summary>
        /// Same as Set.
        /// </summary>
        SetValue = Set,

        /// <summary>
        /// Same as Increment.
        /// </summary>
        DataSourceIncrement = Increment,
    }
}
