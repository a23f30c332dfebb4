namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum PanelTypeGroup
    {
        /// <summary>
        /// Unknown is 0 and the rest count up in order, so add new members at the end.
        /// </summary>
        Unknown = 0,
        PC,
        QTermAx,
        ExterKx,
        ExterTx,
        TAx,
        TxA,
        TxB,
        TxC,
        TxE,
        TxF,
        TxESyveNex,
        TxFSyveNex,
        TxFSEW,
        X2,
        BoX2,
        ACP2,
        // A PC target in this group gets 1 data item from the PC runtime's licence service (LicenseService), others 40; no terminal names it here.
        Hidden,
        // The group of control panels, which the project manager does not open projects for.
        ControlPanel,
        // The headless panel groups (the IDE's Terminal class counts BuP and KP as headless); values of their own.
        BuP = 101,
        KP = 102,
        // The group the IDE's terminal limitation validator names beside the TxA/TxB groups; a value of its own.
        X3 = 103,
        // The group the IDE's system information tool gives no per-core load tags; no code ties it to another group, a value of its own.
        Panelless = 104,
        // The group the IDE's terminal limitation validator checks beside X3 (its Spark wizard group as TxA, else TxB); no code ties it to another group, a value of its own.
        S7 = 105
    }
}
