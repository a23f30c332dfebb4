/*
 * Property page for the printer output device taken from the device manager service. The
 * constructor fetches the device, calls ApplyDevice, copies the device's values into the controls,
 * and then enables or expands groups to match the chosen connection. When the sheet validates,
 * page sizes and code page are checked first; only if all checks pass is every control value
 * written back to the device, so a failed check leaves it unchanged. Combo selection changes
 * re-run DisableControl so that the enabled controls follow the chosen connection and printer
 * type.
 */
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.IO.Ports;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Printer.PropertyPages
{
    /// <summary>
    /// PrinterPropertyPage.xaml의 상호 작용 논리
    /// </summary>
    public partial class PrinterPropertyPage : PropertyPage
    {
        /// <summary>
        /// May be null; InitControls and OnPropertiesChanging test for that before touching it.
        /// </summary>
        private readonly IPrinterDevice _oDeviceManager;

        #region Constructor

        public PrinterPropertyPage()
        {
            InitializeComponent();
            _oDeviceManager = DeviceManagerService.GetOutputDevice<IPrinterDevice>();
            ApplyDevice();
            InitControls();
            // Must run after InitControls because it reads the connection and printer selections
            // that InitControls sets from the device.
            DisableControl();
        }

        #endregion //Constructor

        #region Private Method

        /// <summary>
        /// Control 초기화 함수 Method 입니다.
        /// </summary>
        private void InitControls()
        {
            // Without a device the controls keep their XAML defaults.
            if (null == _oDeviceManager)
                return;

            this.cmbConnection.SelectedItem = this._oDeviceManager.PrinterConnection;
            this.cmbPrinter.SelectedItem = this._oDeviceManager.Printer;
            this.txtPrinterPath.Text = this._oDeviceManager.PrinterPath;
            this.cmbCom.SelectedItem = this._oDeviceManager.COMPort;
            // Baud rate and data bits are selected by their string form, so a selection only
            // matches when the combo items hold those strings; saving converts them back with
            // Convert.ToInt32.
            this.cmbBaud.SelectedItem = this._oDeviceManager.BaudRate.ToString();
            this.cmbData.SelectedItem = this._oDeviceManager.DataBit.ToString();
            this.cmbParity.SelectedItem = this._oDeviceManager.ParityType;
            this.cmbStop.SelectedItem = this._oDeviceManager.StopBit;
            // Only NoHandshake and XOnXOff have radio buttons; any other handshake leaves both
            // unchecked, and the Handshake getter then reports XOnXOff.
            this.rdoNoHandshake.IsChecked = _oDeviceManager.Handshake == HandshakeType.NoHandshake;
            this.rdoSoftware.IsChecked = _oDeviceManager.Handshake == HandshakeType.XOnXOff;
            this.txtUserName.Text = this._oDeviceManager.UserName;
            this.txtPassword.Text = this._oDeviceManager.Password;
            this.rdoLF.IsChecked = _oDeviceManager.NewLineChar == NewLineCharType.LF;
            this.rdoCR.IsChecked = _oDeviceManager.NewLineChar == NewLineCharType.CR;
            this.rdoCRLF.IsChecked = _oDeviceManager.NewLineChar == NewLineCharType.CRLF;
            this.rdoFF.IsChecked = _oDeviceManager.NewLineChar == NewLineCharType.FF;
            this.txtCodePage.Text = _oDeviceManager.CodePage.ToString();
            this.txtPageWidth.Text = _oDeviceManager.PageWidth.ToString();
            this.txtPageLength.Text = _oDeviceManager.PageLength.ToString();
            this.cmbOrientation.SelectedItem = _oDeviceManager.Orientation;
            this.cbSupportsPCL5c.IsChecked = _oDeviceManager.SupportsPCL5c;
        }

        /// <summary>
        /// IMessageBoxServiceIde 서비스를 요청합니다.
        /// </summary>
        private IMessageBoxServiceIde MessageBoxService
        {
            get { return Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceIde>(); }
        }

        /// <summary>
        /// DeviceManagerService 서비스를 요청합니다.
        /// </summary>
        private IDeviceManagerService DeviceManagerService
        {
            get { return Core.Api.Service.ServiceContainerCF.GetServiceSafe<IDeviceManagerService>(); }
        }

        /// <summary>
        /// UI Control 비활성화 함수 Method 입니다.
        /// </summary>
        private void DisableControl()
        {
            // File connection enables and expands the output group; Network enables and expands
            // the network group and disables the printer and orientation combos.
            this.grpOutSetting.IsEnabled = (this.PrinterConnection == ConnectionType.File);
            this.grpOutSetting.IsExpanded = (this.PrinterConnection == ConnectionType.File) ? true : false;
            bool blnUseNetPrinter = (this.PrinterConnection == ConnectionType.Network);
            this.grpNet.IsExpanded = blnUseNetPrinter;
            this.cmbOrientation.IsEnabled = blnUseNetPrinter == false;
            this.grpNet.IsEnabled = blnUseNetPrinter;
            this.cmbPrinter.IsEnabled = blnUseNetPrinter == false;
            // With no printer selected, the PCL5c checkbox keeps whatever enabled state it already
            // had.
            if (cmbPrinter.SelectedValue == null)
                return;

            //PCL5c Feature는 Serial이나 File에서는 사용 할 수 없다.
            PrinterType type = (PrinterType)cmbPrinter.SelectedValue;
            // PCL5c can be enabled only when the connection is not Network and the selected
            // printer type is PCL5.
            this.cbSupportsPCL5c.IsEnabled = (blnUseNetPrinter == false)
                && type == PrinterType.PCL5;
        }

        /// <summary>
        /// 선택된 연결 방식을 반환합니다.
        /// </summary>
        private ConnectionType PrinterConnection
        {
            get
            {
                // Needs a selection in cmbConnection, because unboxing a null SelectedValue into
                // the enum throws.
                return (ConnectionType)cmbConnection.SelectedValue;
            }
        }

        /// <summary>
        /// 선택된 Handshake 방식을 반환합니다.
        /// </summary>
        private HandshakeType Handshake
        {
            get
            {
                // Anything other than a checked NoHandshake radio maps to XOnXOff, so an unchecked
                // or indeterminate state is saved as XOnXOff.
                return (rdoNoHandshake.IsChecked != true) ? HandshakeType.XOnXOff : HandshakeType.NoHandshake;
            }
        }

        /// <summary>
        /// 선택된 NewLine 정보를 반환합니다.
        /// </summary>
        private NewLineCharType NewLine
        {
            get
            {
                // Checked in the order CR, CRLF, FF; if none of them is checked the result falls
                // back to LF.
                if (rdoCR.IsChecked == true)
                    return NewLineCharType.CR;
                else if (rdoCRLF.IsChecked == true)
                    return NewLineCharType.CRLF;
                else if (rdoFF.IsChecked == true)
                    return NewLineCharType.FF;
                else
                    return NewLineCharType.LF;
            }
        }

        /// <summary>
        /// 설정 화면의 값을 장치에 저장하기 위한 함수 Method 입니다.
        /// </summary>
        public override bool Validate()
        {
            // Returns false, with nothing written to the device, when the device is missing or any
            // input check fails.
            return OnPropertiesChanging();
        }

        /// <summary>
        /// 설정 저장 Method 입니다.
        /// </summary>
        /// <returns></returns>
        private bool OnPropertiesChanging()
        {
            // A missing device fails silently, with no message box.
            if (null == this._oDeviceManager)
                return false;

            // Every check runs before the first assignment, so the device is updated either
            // completely or not at all.
            if (ValidatePositiveInteger(txtPageLength.Text, TextsIde.PrinterPropertyPage_PageLength) == false)
                return false;

            if (ValidatePositiveInteger(txtPageWidth.Text, TextsIde.PrinterPropertyPage_PageWidth) == false)
                return false;

            //Encoding Exception에 대한 Exception 처리.
            if (GetCodePage(out int codePage) == false)
                return false;

            _oDeviceManager.PrinterConnection = this.PrinterConnection;
            _oDeviceManager.Printer = (PrinterType)cmbPrinter.SelectedValue;
            _oDeviceManager.PrinterPath = this.txtPrinterPath.Text;
            // When no COM port is selected, the port already stored on the device is kept.
            _oDeviceManager.COMPort = this.cmbCom.SelectedValue?.ToString() ?? _oDeviceManager.COMPort;
            _oDeviceManager.BaudRate = System.Convert.ToInt32(cmbBaud.SelectedValue);
            _oDeviceManager.DataBit = System.Convert.ToInt32(cmbData.SelectedValue);
            _oDeviceManager.ParityType = (Parity)cmbParity.SelectedValue;
            _oDeviceManager.StopBit = (StopBits)cmbStop.SelectedValue;
            _oDeviceManager.Handshake = this.Handshake;
            _oDeviceManager.UserName = txtUserName.Text;
            _oDeviceManager.Password = txtPassword.Text;
            _oDeviceManager.NewLineChar = this.NewLine;
            _oDeviceManager.CodePage = codePage;
            // This is the same text that passed ValidatePositiveInteger, so the conversion
            // succeeds here.
            _oDeviceManager.PageWidth = System.Convert.ToInt32(txtPageWidth.Text);
            _oDeviceManager.PageLength = System.Convert.ToInt32(txtPageLength.Text);
            _oDeviceManager.Orientation = (OrientationType) cmbOrientation.SelectedValue;
            _oDeviceManager.SupportsPCL5c = cbSupportsPCL5c.IsChecked.Value;
            return true;
        }

        private bool ValidatePositiveInteger(string value, string proportyName)
        {
            try
            {
                // Zero is accepted. For example "-5" shows the negative-value warning, while
                // "abc", an empty field or "99999999999" fail to parse and show the
                // must-be-positive warning.
                if (int.Parse(value) < 0)
                {
                    MessageBoxService.Show(
                    string.Format(TextsIde.TheValueCanNotBeANegativeInteger, proportyName),
                    string.Format(TextsIde.ValueError, proportyName),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.DialogResult.No);
                    return false;
                }
            }
            catch
            {
                MessageBoxService.Show(
                    string.Format(TextsIde.TheInputValueMustBeAPositiveInteger, proportyName),
                    string.Format(TextsIde.ValueError, proportyName),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.DialogResult.No);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any combo selection change re-evaluates which groups and controls are enabled.
        /// </summary>
        private void OnComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.DisableControl();
        }

        private bool GetCodePage(out int codePage)
        {
            try
            {
                if (int.TryParse(this.txtCodePage.Text, out codePage))
                {
                    // Encoding.GetEncoding throws for an unsupported code page number, and that
                    // exception is caught below as a validation failure.
                    _ = Encoding.GetEncoding(codePage);
                }
            }
            catch (Exception)
            {
                // The out parameter must be assigned before returning; the caller ignores the
                // value when the result is false.
                codePage = Encoding.UTF8.CodePage;
                return false;
            }
            return true;
        }

        #endregion //Private Method
    }
}
