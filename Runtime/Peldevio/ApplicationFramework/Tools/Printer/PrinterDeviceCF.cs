/*
 * Holds the settings of a printer output device, which are connection type, LAN path and
 * credentials, serial line parameters, paper, color and text encoding, and creates the matching
 * printer object for a device. Each public setter stores a value only when it differs from the
 * current one, then raises a property-change notification. The explicit IPrinterDevice members
 * route through those same setters, so both paths behave alike. On the WinCE platform, changing
 * the printer type or the PCL 5c flag, and finishing initialization through EndInit, writes the
 * PCL version into the machine registry. PrinterFactory, a lazily created single instance, reads a
 * device's connection type to get a serial or GDI printer from the platform factory service and
 * hands it that device.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Text;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Dialogs.Devices;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DeviceManager;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using Core.Api.DI.PlatformFactory;

#nullable enable

namespace Peldevio.ApplicationFramework.Tools.Printer;

[DesignerMetadataAttribute(typeof(IOutputDevice), typeof(PrinterDevice), AlwaysHidden = true, Scriptable = false)]
[PropertyPageAttribute("Peldevio.ApplicationFramework.Tools.Printer.PropertyPages.PrinterPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "PrinterPropertyPageTitle")]
[DesignerPresentation("Functions", null, "pack://application:,,,/ResourcesIde;component/Images/Designers/Printer_32x32.png", null, null, null)]
[CustomTypeCodeDomSerializerOptions(true)]
[DesignerRuntimeInstantiation(true, true)]
public class PrinterDevice : OutputDevice, IPrinterDevice, ISupportInitialize
{
    /// <summary>
    /// Backing fields for the public properties. DefaultValues writes them directly, so the initial
    /// values raise no change notifications.
    /// </summary>
    private ConnectionType _printerConnection;
    private PrinterType _printer;
    private ColorType _colorType;
    private PaperSizeType _paperSize;
    private OrientationType _orientation;
    private string _networkPath;
    private string _userName;
    private string _password;
    private HandshakeType _handshake;
    private NewLineCharType _newLineChar;
    private int _pageLength;
    private int _pageWidth;
    private int _dataBit;
    private Parity _parityType;
    private StopBits _stopBit;
    private int _retrySending;
    private int _timeInterval;
    private int _codePage;
    private string _comPort;
    private int _baudRate;
    /// <summary>
    /// Read together with _printer by SetSupportsPCL5c to choose the PCL version written to the
    /// registry.
    /// </summary>
    private bool _supportsPcL5c;

    /// <summary>
    /// Registry subkey under the local machine hive and the DWORD value name inside it that
    /// SetSupportsPCL5c writes.
    /// </summary>
    private const string PrintersRegSubKey = "Printers";
    private const string PclVersionRegKey = "PclVersion";
    /// <summary>
    /// PCL version numbers written to the registry. 3 is used in every case except a direct printer
    /// flagged for PCL 5c, which gets 5.
    /// </summary>
    private const int PclVersion30 = 3;
    private const int PclVersion50 = 5;

    public PrinterDevice()
        : base()
    {   
        Name = "Printer";
        // The constructor does not call SetSupportsPCL5c, so the registry is left untouched until
        // a setter changes PrinterType or SupportsPCL5c, or until EndInit runs.
        DefaultValues();
    }

    /// <summary>
    /// Sets the starting configuration: a LAN server printer, A4 portrait, black and white, no
    /// handshake and CR LF line ends. PageLength, PageWidth, UserName and Password are not set here
    /// and keep their field defaults.
    /// </summary>
    private void DefaultValues()
    {
        _printerConnection = ConnectionType.LAN;
        _printer = PrinterType.Server;
        _networkPath = string.Empty;
        _newLineChar = NewLineCharType.CR_LF;
        // BufferSize is inherited from the base device class.
        BufferSize = 1;
        _paperSize = PaperSizeType.A4;
        _orientation = OrientationType.Portrait;
        _colorType = ColorType.BlackAndWhite;
        _handshake = HandshakeType.None;

        // Serial settings are filled in even for the default LAN connection, so switching
        // ConnectionType to COM starts from these values.
        _comPort = @"COM2";
        _baudRate = 19200;
        _dataBit = 8;
        _parityType = Parity.None;
        _stopBit = StopBits.One;
        _retrySending = 5;
        // Encoding.GetEncoding throws if the runtime cannot supply this code page, which would
        // make the constructor fail.
        var encoding = Encoding.GetEncoding(850);

        _timeInterval = 300;
        // CodePage stores the number read back from the encoding, so it matches the value
        // requested above.
        _codePage = encoding.CodePage;
    }
    #region Public Methods & Properties
    /// <summary>
    /// Type of connection (LAN, USB, COM)
    /// </summary>
    public ConnectionType ConnectionType
    {
        get
        {
            return _printerConnection;
        }
        set
        {
            // The equality check means assigning the current value again raises no notification.
            if (_printerConnection != value)
            {
                _printerConnection = value;
                FirePropertyChanged(Properties.Resources.PrinterConnection);
            }
        }
    }
    /// <summary>
    /// Server / Direct printer - Only lan, does not apply to serial and/or usb connected.
    /// </summary>
    public PrinterType PrinterType
    {
        get
        {
            return _printer;
        }
        set
        {
            if (_printer != value)
            {
                _printer = value;
                FirePropertyChanged(Properties.Resources.Printer);
                // Runs after the notification, so the registry PCL version follows every real
                // change of printer type.
                SetSupportsPCL5c();
            }
        }
    }

    /// <summary>
    /// Notes that a direct printer supports PCL5c.
    /// </summary>
    public bool SupportsPCL5c
    {
        get
        {
            return _supportsPcL5c;
        }
        set
        {
            if (_supportsPcL5c != value)
            {
                _supportsPcL5c = value;
                FirePropertyChanged(Properties.Resources.PrinterPclVersion);
                // Reapplies the registry value, but the version rises to 5 only while PrinterType
                // is Direct. Setting the flag on a server printer still writes 3.
                SetSupportsPCL5c();
            }
        }
    }


    public ColorType ColorType
    {
        get
        {
            return _colorType;
        }
        set
        {
            if (_colorType != value)
            {
                _colorType = value;
                FirePropertyChanged(Properties.Resources.PrinterColor);
            }
        }
    }
    /// <summary>
    /// Size of the Paper
    /// </summary>
    public PaperSizeType PaperSize
    {
        get
        {
            return _paperSize;
        }
        set
        {
            if (_paperSize != value)
            {
                _paperSize = value;
                FirePropertyChanged(Properties.Resources.PrinterPaperSize);
            }
        }
    }
    /// <summary>
    /// Orientation of the Paper - Landscape / Portrait
    /// </summary>
    public OrientationType Orientation
    {
        get
        {
            return _orientation;
        }
        set
        {
            if (_orientation != value)
            {
                _orientation = value;
                FirePropertyChanged(Properties.Resources.PrinterOrientation);
            }
        }
    }
    /// <summary>
    /// Network path of the printer - Only lan, does not apply to serial and/or usb connected.
    /// </summary>
    public string NetworkPath
    {
        get
        {
            return _networkPath;
        }
        set
        {
            // String inequality compares text, so assigning equal text held in a different string
            // instance raises nothing.
            if (_networkPath != value)
            {
                _networkPath = value;
                FirePropertyChanged(Properties.Resources.PrinterNetworkPath);
            }
        }
    }

    /// <summary>
    /// User Name of the printer - enabled by Printer path only
    /// </summary>
    public string UserName
    {
        get
        {
            return _userName;
        }
        set
        {
            if (_userName != value)
            {
                _userName = value;
                FirePropertyChanged(Properties.Resources.PrinterUserName);
            }
        }
    }
    /// <summary>
    /// Password of the printer - enabled by Printer path only
    /// </summary>
    public string Password
    {
        get
        {
            return _password;
        }
        set
        {
            if (_password != value)
            {
                _password = value;
                FirePropertyChanged(Properties.Resources.PrinterPassword);
            }
        }
    }
    public HandshakeType HandshakeType
    {
        get
        {
            return _handshake;
        }
        set
        {
            if (_handshake != value)
            {
                _handshake = value;
                FirePropertyChanged(Properties.Resources.PrinterHandshake);
            }
        }
    }
    public NewLineCharType NewLineCharType
    {
        get
        {
            return _newLineChar;
        }
        set
        {
            if (_newLineChar != value)
            {
                _newLineChar = value;
                FirePropertyChanged(Properties.Resources.PrinterNewLine);
            }
        }
    }
    /// <summary>
    /// Starts at 0 because DefaultValues does not set it. The same holds for PageWidth.
    /// </summary>
    public int PageLength
    {
        get
        {
            return _pageLength;
        }
        set
        {
            if (_pageLength != value)
            {
                _pageLength = value;
                FirePropertyChanged(Properties.Resources.PrinterPageLength);
            }
        }
    }
    public int PageWidth
    {
        get
        {
            return _pageWidth;
        }
        set
        {
            if (_pageWidth != value)
            {
                _pageWidth = value;
                FirePropertyChanged(Properties.Resources.PrinterPageWidth);
            }
        }
    }
    
    public string COMPort 
    {
        get
        {
            return _comPort;
        }
        set
        {
            if (_comPort != value)
            {
                _comPort = value;
                FirePropertyChanged(Properties.Resources.COMPort);
            }
        }
    }
    
    public int BaudRate 
    {
        get
        {
            return _baudRate;
        }
        set
        {
            if (_baudRate != value)
            {
                _baudRate = value;
                FirePropertyChanged(Properties.Resources.BaudRate);
            }
        }
    }
    
    public int DataBit
    {
        get
        {
            return _dataBit;
        }
        set
        {
            if (_dataBit != value)
            {
                _dataBit = value;
                FirePropertyChanged(Properties.Resources.DataBit);
            }
        }
    }
    
    public Parity ParityType 
    {
        get
        {
            return _parityType;
        }
        set
        {
            if (_parityType != value)
            {
                _parityType = value;
                FirePropertyChanged(Properties.Resources.ParityType);
            }
        }
    }

    public StopBits StopBit 
    {
        get
        {
            return _stopBit;
        }
        set
        {
            if (_stopBit != value)
            {
                _stopBit = value;
                FirePropertyChanged(Properties.Resources.StopBit);
            }
        }
    }
    /// <summary>
    /// Together with TimeInterval, this is only stored and exposed here. Nothing in this class
    /// reads it.
    /// </summary>
    public int RetrySending
    {
        get
        {
            return _retrySending;
        }
        set
        {
            if (_retrySending != value)
            {
                _retrySending = value;
                FirePropertyChanged(Properties.Resources.PrinterRetrySending);
            }
        }
    }
    public int TimeInterval 
    {
        get
        {
            return _timeInterval;
        }
        set
        {
            if (_timeInterval != value)
            {
                _timeInterval = value;
                FirePropertyChanged(Properties.Resources.PrinterTimeInterval);
            }
        }
    }

    /// <summary>
    /// Returns one path built from sourcePath and fileName, for example "src" and "p.cs" give
    /// "src\p.cs" on Windows. buildTarget does not affect the result.
    /// </summary>
    protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
    {
        var sourceFile = Path.Combine(sourcePath, fileName);
        return new string[] { sourceFile };
    }
    public int CodePage
    {
        get 
        {
            return _codePage;
        }
        set
        {
            if (_codePage != value)
            {
                _codePage = value;
                FirePropertyChanged(Properties.Resources.PrinterCodePage);
            }
        }
    }
    #endregion
    
    #region Private Methods

    /// <summary>
    /// Set registry values
    /// </summary>
    /// <param name="userLocation"></param>
    /// <param name="subKeyPath"></param>
    /// <param name="valueName"></param>
    /// <param name="value"></param>
    private void SetRegistryValue(RegistryKey userLocation, string subKeyPath, string valueName, object value)
    {
       // Opens the subkey with write access, because SetValue needs a writable key.
       using (RegistryKey? selectedPrinter = userLocation.OpenSubKey(subKeyPath, true))
        {
            // Writes the value as a DWORD, so the object passed in must be convertible to a 32-bit
            // integer. The callers pass an int.
            selectedPrinter.SetValue(valueName, value, RegistryValueKind.DWord);
            selectedPrinter.Close();
        }
    }

    private void SetSupportsPCL5c()
    {
        // Outside WinCE this method does nothing, and no registry access happens.
        if (PeldevioApplication.IsWinCEPlatform)
        {
            int pclVersion = PclVersion30; //default.
            // Worked cases: Direct with the flag set gives 5. Direct without the flag keeps the
            // default 3. Server gives 3 whatever the flag says.
            if (SupportsPCL5c && PrinterType == PrinterType.Direct)
            {
                // Ask for PCL 5c.
                pclVersion = PclVersion50;
            }
            else if (PrinterType == PrinterType.Server)
            {
                // Ask for PCL 3.0 - default.
                pclVersion = PclVersion30;
            }
            
            // Writes into the machine-wide hive, so the value is shared by everything on the
            // device that reads this key.
            SetRegistryValue(Microsoft.Win32.Registry.LocalMachine, PrintersRegSubKey, PclVersionRegKey, pclVersion);
        }        
    }
    
    /// <summary>
    /// Thread -> show printer device configuration dialog.
    /// </summary>
    private void ShowPrinterConfiguration()
    {
        // Called from a non-UI thread, the method re-runs itself synchronously on the UI thread
        // and returns. The dialog is therefore always created on the UI thread.
        if (PeldevioApplication.InvokeRequired)
        {
            PeldevioApplication.InvokeSynchronized(ShowPrinterConfiguration);
            return;
        }

        PrinterConfiguration dialog = new();
        // Hiding the control box removes the window's title-bar buttons, so the modal dialog has
        // to be closed from its own controls.
        dialog.ControlBox = false;
        // ShowDialog blocks until the dialog closes, and because of the synchronized invoke the
        // calling thread waits as well.
        dialog.ShowDialog();        
    }
    #endregion
    #region IPrinterDevice Members

    /// <summary>
    /// Each explicit interface member forwards to the public property, so interface callers get the
    /// same change check, notification and PCL registry update.
    /// </summary>
    ConnectionType IPrinterDevice.PrinterConnection
    {
        get
        {
            return ConnectionType;
        }
        set
        {
            ConnectionType = value;
        }
    }

    PrinterType IPrinterDevice.Printer
    {
        get
        {
            return PrinterType;
        }
        set
        {
            PrinterType = value;
        }
    }

    /// <summary>
    /// The interface name PrinterPath maps onto NetworkPath. Likewise, Printer maps onto
    /// PrinterType and Handshake maps onto HandshakeType.
    /// </summary>
    string IPrinterDevice.PrinterPath
    {
        get
        {
            return NetworkPath;
        }
        set
        {
            NetworkPath = value;
        }
    }

    string IPrinterDevice.UserName
    {
        get
        {
            return UserName;
        }
        set
        {
            UserName = value;
        }
    }

    string IPrinterDevice.Password
    {
        get
        {
            return Password;
        }
        set
        {
            Password = value;
        }
    }

    HandshakeType IPrinterDevice.Handshake
    {
        get
        {
            return HandshakeType;
        }
        set
        {
            HandshakeType = value;
        }
    }

    NewLineCharType IPrinterDevice.NewLineChar
    {
        get
        {
            return NewLineCharType;
        }
        set
        {
            NewLineCharType = value;
        }
    }

    int IPrinterDevice.PageLength
    {
        get
        {
            return PageLength;
        }
        set
        {
            PageLength = value;
        }
    }

    int IPrinterDevice.PageWidth
    {
        get
        {
            return PageWidth;
        }
        set
        {
            PageWidth = value;
        }
    }

    bool IPrinterDevice.SupportsPCL5c
    {
        get
        {
            return SupportsPCL5c;
        }
        set
        {
            SupportsPCL5c = value;
        }
    }
    int IPrinterDevice.CodePage
    {
        get
        {
            return CodePage;
        }
        set
        {
            CodePage = value;
        }
    }

    PaperSizeType IPrinterDevice.PaperSize
    {
        get
        {
            return PaperSize;
        }
        set
        {
            PaperSize = value;
        }
    }

    OrientationType IPrinterDevice.Orientation
    {
        get
        {
            return Orientation;
        }
        set
        {
            Orientation = value;
        }
    }

    ColorType IPrinterDevice.ColorType
    {
        get
        {
            return ColorType;
        }
        set
        {
            ColorType = value;
        }
    }

    string IPrinterDevice.COMPort
    {
        get
        {
            return COMPort;
        }
        set
        {
            COMPort = value;
        }
    }

    int IPrinterDevice.BaudRate
    {
        get
        {
            return BaudRate;
        }
        set
        {
            BaudRate = value;
        }
    }

    int IPrinterDevice.DataBit
    {
        get
        {
            return DataBit;
        }
        set
        {
            DataBit = value;
        }
    }

    Parity IPrinterDevice.ParityType
    {
        get
        {
            return ParityType;
        }
        set
        {
            ParityType = value;
        }
    }

    StopBits IPrinterDevice.StopBit
    {
        get
        {
            return StopBit;
        }
        set
        {
            StopBit = value;
        }
    }

    [Obsolete]
    void IPrinterDevice.LegacyShowPrinterConfiguration()
    {
        // Callers reaching this through IPrinterDevice always get NotSupportedException.
        throw new NotSupportedException();
    }
    #endregion

    #region ISupportInitialize

    /// <summary>
    /// Nothing has to be prepared before properties are loaded, so this method is empty.
    /// </summary>
    public void BeginInit()
    {
    }

    /// <summary>
    /// Called after the device and its children are instantiated in MainForm.
    /// Called when the selected item is changed in Components Tab.
    /// </summary>
    public void EndInit()
    {
        // Setters call SetSupportsPCL5c only when a value changes. If the loaded PrinterType and
        // flag equal the defaults, nothing has been written yet, so this call makes the registry
        // match the final settings.
        SetSupportsPCL5c();
    }

    #endregion
}

/// <summary>
/// Chooses the printer implementation for a device configuration and resolves it through the
/// service container.
/// </summary>
public class PrinterFactory
{
    private static PrinterFactory? _Instance;


    private PrinterFactory()
    {
    }

    public static PrinterFactory Instance
    {
        get
        {
            // The instance is created on first access and reused afterwards. No lock guards this
            // creation.
            _Instance ??= new PrinterFactory();
            return _Instance;
        }
    }

    public IPrinterCF Create(IPrinterDevice printerDevice)
    {
        // This class is here only to make tests easier.
        IPrinterCF printer;

        // Only COM selects the serial printer. LAN, USB and any other connection type fall through
        // to the GDI printer.
        if (printerDevice.PrinterConnection == ConnectionType.COM)
        {
            printer = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ISerialPrinterCF>();                
        }
        else
        {                
            printer = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IGdiPrinterCF>();                
        }

        // The device is attached before returning, so the printer reads its settings from the same
        // object that callers keep changing.
        printer.Device = printerDevice;
        return printer;
    }
}
