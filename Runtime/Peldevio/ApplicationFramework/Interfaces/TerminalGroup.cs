namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The family of panels a project is built for; some views size and place themselves by it.
    /// </summary>
    public enum TerminalGroup
    {
        Null = 0,
        SingleGroup,
        TerminalStudio,
        TCIGroup,
        ClientDesktop,
        Visu240x160,
        HMI_Basic,
        KeyPanels,
        LES,
        Mobile,
        Others,
        Silver,
        TouchTerminals,
        Touchscreen,
        Ventrix
    }
}
