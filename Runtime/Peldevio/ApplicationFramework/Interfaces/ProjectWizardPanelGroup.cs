namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum ProjectWizardPanelGroup
    {
        /// <summary>
        /// Unknown is 0 and the rest count up from 1 in order.
        /// </summary>
        Unknown = 0,
        All,
        Recent,
        IoT,
        Base,
        Pro,
        Control,
        Motion,
        Marine,
        Extreme,
        Rugged,
        Industrial,
        PC,
        StandardPanels,
        WidePanels,
        NoGroup = Unknown,
        // The wizard group whose X3/S7 terminals the IDE's limitation validator checks as TxA; no code ties it to another group, a value of its own.
        Spark = 15
    }
}
