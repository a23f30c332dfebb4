namespace Transfer.Enums
{
    /// <summary>
    /// The way the transfer program (<see cref="TransferGUI.Program"/>) moves the project.
    /// </summary>
    public enum TransferDirection
    {
        /// <summary>
        /// The project files in <see cref="TransferGUI.Program.Path"/> are sent to the panel.
        /// </summary>
        ToDevice
    }
}
