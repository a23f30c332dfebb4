namespace Peldevio.ApplicationFramework.Interop.InformationDesignerImport;

using Peldevio.ApplicationFramework.InformationDesignerImport.API;

/// <summary>
/// The information designer import manager.
/// </summary>
public unsafe class InformationDesignerImportManager
{
    /// <summary>
    /// Native instance created in the constructor; this class never frees it, so CleanDrivers is
    /// the only release step shown.
    /// </summary>
    InformationDesignerImportNative* m_InformationDesignerImportManagerNative;

    /// <summary>
    /// Initializes a new instance of the <see cref="InformationDesignerImportManager"/> class.
    /// </summary>
    public InformationDesignerImportManager() => m_InformationDesignerImportManagerNative = InformationDesignerImportNative.Create();

    /// <summary>
    /// The create driver.
    /// </summary>
    /// <param name="progID">
    /// The prog id.
    /// </param>
    /// <param name="controller">
    /// The controller.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool CreateDriver(string progID, int controller) => m_InformationDesignerImportManagerNative->CreateDriver(progID, controller);

    /// <summary>
    /// The create data item from address.
    /// </summary>
    /// <param name="address">
    /// The address.
    /// </param>
    /// <returns>
    /// The <see cref="IImportDataItemLight"/>.
    /// </returns>
    public IImportDataItemLight CreateDataItemFromAddress(string address)
    {
        // The item is built by the native side from the driver set up earlier, so CreateDriver
        // should be called first for the controller in use.
        return m_InformationDesignerImportManagerNative->CreateDataItemFromAddress(address);
    }

    /// <summary>
    /// The clean drivers.
    /// </summary>
    public void CleanDrivers() => m_InformationDesignerImportManagerNative->CleanDrivers();
}
