// Stands in for the native half of the older designer's import (InformationDesignerImportNative of the C++/CLI
// import helper, not in the repository): it keeps the controller whose driver was created and hands back data
// items for addresses on it; the driver itself (the data source's controller driver) is not loaded.
namespace Peldevio.ApplicationFramework.Interop.InformationDesignerImport;

using System;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;

/// <summary>
/// Native import state: the controller a driver was created for.
/// </summary>
public unsafe struct InformationDesignerImportNative
{
    private int controller;
    private bool hasDriver;

    /// <summary>
    /// Allocates the native state; it is never freed, as the manager never frees it.
    /// </summary>
    public static InformationDesignerImportNative* Create()
    {
        var native = (InformationDesignerImportNative*)Marshal.AllocHGlobal(sizeof(InformationDesignerImportNative));
        *native = default(InformationDesignerImportNative);
        return native;
    }

    /// <summary>
    /// Selects the controller driver named by <paramref name="progID"/> for <paramref name="controllerNumber"/>;
    /// false when no driver is named.
    /// </summary>
    public bool CreateDriver(string progID, int controllerNumber)
    {
        if (string.IsNullOrEmpty(progID))
            return false;

        controller = controllerNumber;
        hasDriver = true;
        return true;
    }

    /// <summary>
    /// A data item for the address on the controller of the driver created before; null without a driver.
    /// </summary>
    public IImportDataItemLight CreateDataItemFromAddress(string address)
    {
        if (!hasDriver)
            return null;

        return new DataItemLight { Address = address, OriginalAddress = address, ControllerNumber = controller };
    }

    /// <summary>
    /// Drops the driver.
    /// </summary>
    public void CleanDrivers()
    {
        hasDriver = false;
    }
}
