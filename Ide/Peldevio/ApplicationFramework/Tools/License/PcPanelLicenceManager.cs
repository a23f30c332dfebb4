/*
 * Checks whether a specific USB HID device is attached, and caches a positive result.
 * IsBeDidDataPresent calls CheckLicense until one check succeeds; after that it returns true
 * without touching the device. CheckLicense opens a fixed device path, tries a one-byte input
 * report first and then falls back to a larger buffered request, and closes the handle afterwards.
 * In both report checks any exception yields false.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.License
{
  public class PcPanelLicenceManager
  {

    #region Constants

    private const uint PvidPcBasedHmiDevicesDefaultTr130699PcPanelGuidMdiUmts1 = 0xcccc2000;

    private const uint PvidPcBasedCelxDefaultTr130865PcPanelCelxGxl451024 = 0xcccc2004;

    private const byte PK_Common_Misc_ID_CommitSuccessful = 0;
    private const byte PK_Common_Misc_ID_CommitFailed = 1;
    private const byte PK_Common_Misc_ID_NotInEditMode = 2;
    private const byte PK_Common_Misc_ID_CommitDenied = 3;
    private const byte PK_Common_Misc_ID_GotoAppManSuccessful = 4;
    private const byte PK_Common_Misc_ID_GotoAppManFailed = 5;

    private const byte PK_Common_Misc_ID_Scannig = 6;
    private const byte PK_Common_Misc_ID_Done = 7;

    private const byte PK_BootLicenses_FPC_Reg_Misc_ID_PcPanel = 17;

    private const byte PK_BootLicenses_FPC_Reg_Misc_ID_PcPanelCelx = 18;

    private const byte PK_BootLicenses_FPC_Reg_Misc_ID_PcPanel_FT = 19;

    private const byte PK_BootLicenses_FPC_Reg_Misc_ID_PcPanelDLC = 20;

    private const byte PK_BootLicenses_FPC_Reg_Misc_ID_NetMonSI = 21;

    private const byte PK_BootLicenses_FPC_Reg_Misc_ID_PcPanelMAV = 22;

    private const byte PK_BootLicenses_FPC_Reg_Misc_ID_PcPanelDude7 = 23;
    #endregion

    #region Fields

    /// <summary>
    /// Starts false and becomes true once a check succeeds; nothing resets it afterwards.
    /// </summary>
    private bool m_IsBeDidAvailable;

    #endregion

    #region Constructors

    public PcPanelLicenceManager()
    {
      m_IsBeDidAvailable = false;
    }
    #endregion

    #region Methods
    /// <summary>
    /// A false result is not cached, so every call made while the device is absent opens the device
    /// path again.
    /// </summary>
    public bool IsBeDidDataPresent()
    {
      if (m_IsBeDidAvailable)
      {
        return true;
      }

      m_IsBeDidAvailable = CheckLicense();

      return m_IsBeDidAvailable;
    }

    /// <summary>
    /// Check if PcPanel USB Dongle is attached
    /// </summary>
    /// <returns>True if PcPanel USB Dongle is attached; otherwise false</returns>
    bool CheckLicense()
    {
      // The path is opened for reading with no sharing; the -1 result (INVALID_HANDLE_VALUE)
      // covers an absent device and an open that fails.
      int hHandle = WINAPI.CreateFile("\\\\.\\HID#VID_1C5C&PID_FF00#7&1D69BA60&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}", (uint)WINAPI.GENERIC_READ, 0, IntPtr.Zero, (uint)WINAPI.OPEN_EXISTING, 0, IntPtr.Zero);
      if (hHandle == -1)
      {
        return false;
      }

      // The one-byte report is tried first, and the buffered request runs only if the first check
      // returns false.
      bool found = CheckGetInputReportAsynchronous(hHandle);
      if (!found)
      {
        found = CheckGetInputReport(hHandle);
      }

      // The handle is closed on every path after a successful open; the early return above has no
      // handle to close.
      WINAPI.CloseHandle(hHandle);
      return found;
    }

    /// <summary>
    /// Requests a single-byte input report, and treats report values 1 or 2 as the device being
    /// present.
    /// </summary>
    bool CheckGetInputReportAsynchronous(int hHandle)
    {
      try
      {
        var pAnswer = new byte[1];
        uint nReportLength;

        bool success = WINAPI.DeviceIoControl(hHandle,
        (uint)WINAPI.IOCTL_HID_GET_INPUT_REPORT,
          null,
          0,
          pAnswer,
          (uint)pAnswer.Length,
          out nReportLength,
          IntPtr.Zero
          );

        if (!success && nReportLength != 1)
        {
          return false;
        }

        var report = pAnswer[0];
        switch (report)
        {
          case 0x1:
          case 0x2:
            return true;
        }
      }
      catch (Exception)
      {
      }

      return false;
    }

    /// <summary>
    /// Sends a PARAM_BIOS_READ request and fills a 512-byte buffer, then looks for a WMI Plug and
    /// Play device id inside the returned bytes.
    /// </summary>
    bool CheckGetInputReport(int hHandle)
    {
      try
      {
        var pAnswer = new byte[0x0200];

        var param = new WINAPI.PARAM_BIOS_READ();
        // 0x0200 is 512, so size is 511, and it also serves as the output length passed below,
        // which leaves the last byte of pAnswer untouched by the call.
        param.size = (ushort)(pAnswer.Length - 1);
        param.offset = 0;

        uint nReportLength;

        bool success = WINAPI.DeviceIoControl(hHandle,
        (uint)WINAPI.IOCTL_HID_GET_INPUT_REPORT,
          ref param,
          0x33,
          pAnswer,
          (uint)param.size,
          out nReportLength,
          IntPtr.Zero
          );

        if (!success)
        {
          return false;
        }

        // The WMI enumeration only runs when the call reported at least one byte.
        if (nReportLength > 0)
        {
          using (var management = new System.Management.ManagementObjectSearcher("Select * From Win32_PnPEntity"))
          {
            foreach (System.Management.ManagementObject Mo in management.Get())
            {
              var DevId = Mo["DeviceID"] as string[];
              if (DevId == null)
              {
                continue;
              }

              foreach (var id in DevId)
              {
                // An id is tested only if it contains "HID" or "Vid_05EE", and the check is
                // case-sensitive.
                if (!id.Contains("HID") && !id.Contains("Vid_05EE"))
                {
                  continue;
                }

                var enc = new System.Text.ASCIIEncoding();
                // The whole buffer is decoded, trailing zero bytes included; the check is a
                // substring search, and the first id found returns true.
                var text = enc.GetString(pAnswer);
                if (text.Contains(id))
                {
                  return true;
                }
              }
            }
          }
        }
      }
      catch (Exception)
      {
      }

      return false;
    }
    #endregion
  }
}
