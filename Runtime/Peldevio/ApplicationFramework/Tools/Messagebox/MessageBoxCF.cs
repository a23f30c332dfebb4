/*
 * Shows a modal popup with a caption, a message, an optional icon and a row of buttons chosen by a
 * MessageBoxButtons value, and closes with the DialogResult of the button pressed. The constructor
 * builds the designer controls and copies their geometry into a layout helper. It then swaps the
 * designer labels for text blocks, disposes the designer buttons, creates one button per
 * descriptor from MessageBoxLayouts and translates the button captions. Sizing waits for OnLoad,
 * where the helper computes the window size from the message text before the icon, text, caption
 * and buttons are placed. Letter keys close the dialog only when a matching button is shown, and
 * an optional timer closes it with OK unless disposal has started.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;

namespace Peldevio.ApplicationFramework.Tools.Messagebox {
    /// <summary>
    /// Hidden from IntelliSense; callers read the outcome from the DialogResult that
    /// CloseWithResult sets before closing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MessageBoxCF : DialogForm {
  
       
        /// <summary>
        /// Shared by CreateButton and LayoutButtons. LayoutButtons steps 107 pixels between
        /// buttons, so a width of 97 leaves a 10-pixel gap between neighbours.
        /// </summary>
        private const int ButtonWidth = 97;
        private const int ButtonHeight = 40;
        private const int ButtonFontSize = 10;

        /// <summary>
        /// The shorter constructors all chain into the five-argument one, with an empty caption, an
        /// OK button, no icon and the first button as default.
        /// </summary>
        public MessageBoxCF(String text)
            : this(text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) {
           
        }

        public MessageBoxCF(String text, String caption)
            : this(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) {
        }

        public MessageBoxCF(String text, String caption, MessageBoxButtons buttons)
            : this(text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) {
        }

        public MessageBoxCF(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            : this(text, caption, buttons, icon, MessageBoxDefaultButton.Button1) {
        }
   
        /// <summary>
        /// These are parallel lists: buttons[i] was created from buttonDescriptors[i]. Translate
        /// depends on that pairing, and CloseWithShownResult searches the descriptors to learn
        /// which results are on screen.
        /// </summary>
        private List<ButtonDescriptor> buttonDescriptors = new List<ButtonDescriptor>();
        private List<Button> buttons = new List<Button>();
        private readonly TextBlockCF messageTextBlock;
        private readonly TextBlockCF captionTextBlock;
        /// <summary>
        /// These margins are only starting values. ReplaceDesignerControls overwrites RightMargin,
        /// LeftIconMargin and RightIconMargin from the designer geometry and adds the top and
        /// bottom margins, while LeftMargin stays at 10.
        /// </summary>
        private readonly MessageBoxLayoutHelper layoutHelper = new MessageBoxLayoutHelper(){LeftMargin = 10, RightMargin = 10, LeftIconMargin = 7, RightIconMargin = 5};
        private MessageBoxButtons messageBoxButtons;
        private readonly MessageBoxIcon messageBoxIcon;
        private MessageBoxDefaultButton messageBoxDefaultButton;
        /// <summary>
        /// The two buttons and two labels serve only as geometry templates during construction and
        /// are disposed and nulled in ReplaceDesignerControls. iconPicture is the only designer
        /// control still used after that.
        /// </summary>
        private Button buttonOk;
        private Button buttonCancel;
        private Label captionLabel;
        private Label messageLabel;
        private PictureCF iconPicture;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order matters here. InitializeComponent must create the designer controls before
        /// ReplaceDesignerControls measures and disposes them. LoadIcon needs iconPicture, and
        /// CreateButtons must run before Translate because Translate walks the created buttons.
        /// KeyPreview makes the form receive key presses before a focused button does, so OnKeyDown
        /// sees the letter shortcuts.
        /// </summary>
        public MessageBoxCF(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton messageBoxDefaultButton) {
            InitializeComponent();
            KeyPreview = true;
            layoutHelper.MaximumWidth = ScreenSize.Width;
            layoutHelper.MaximumHeight = ScreenSize.Height;
            layoutHelper.MainScreenSize = GetMainScreenSize();
            messageTextBlock = new TextBlockCF();
            captionTextBlock = new TextBlockCF();
            ScreenTitle = caption;
            captionLabel.Text = caption;
            layoutHelper.Caption = caption;
            MessageBoxButtons = buttons;
            messageBoxIcon = icon;
            layoutHelper.HasIcon = icon != MessageBoxIcon.None;
            MessageBoxDefaultButton = messageBoxDefaultButton;

            ReplaceDesignerControls(text, caption);
            LoadIcon(icon);
            CreateButtons(buttons);
            Translate();
            this.CenterOnScreen();
        }

        /// <summary>
        /// Returns Size.Empty when there is no screen manager or it has no main screen, so the
        /// layout helper gets an empty main screen size rather than a null reference.
        /// </summary>
        private System.Drawing.Size GetMainScreenSize() {
            var manager = ScreenManager;
            if(manager == null) {
                return System.Drawing.Size.Empty;
            }

            var mainScreen = manager.MainScreen;
            if(mainScreen == null) {
                return System.Drawing.Size.Empty;
            }

            return mainScreen.Size;
        }

        private System.Windows.Forms.Timer timeoutTimer;
        private bool isDisposed = false;
        private bool isDisposing = false;
        /// <summary>
        /// The timeout is in milliseconds and the dialog has only an OK button and no icon. A value
        /// of 0 leaves the timer disabled with no Tick handler, so only a button or key closes the
        /// dialog. Any other value replaces the 2000 default, so 5000 closes the dialog with OK
        /// after about five seconds.
        /// </summary>
        public MessageBoxCF(String text, String caption, int timeOut)
            : this(text, caption) {

            timeoutTimer = new System.Windows.Forms.Timer();
            timeoutTimer.Interval = 2 * 1000;
            if(timeOut != 0) {
                timeoutTimer.Interval = timeOut;
                timeoutTimer.Tick += new System.EventHandler(OnTimeoutTick);
                timeoutTimer.Enabled = true;
            } else {
                timeoutTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Points the base class's header font handling at the text block that replaced
        /// captionLabel.
        /// </summary>
        protected override FontObject HeaderObject {
            get { return captionTextBlock; }
        }

        /// <summary>
        /// Only the constructor sets this, and it is not read again in this class after
        /// CreateButtons has used the same value.
        /// </summary>
        public MessageBoxButtons MessageBoxButtons {
            get {
                return messageBoxButtons;
            }
            private set {
                messageBoxButtons = value;
            }
        }

        public MessageBoxIcon MessageBoxIcon {
            get {
                return messageBoxIcon;
            }
        }

        public MessageBoxDefaultButton MessageBoxDefaultButton {
            get {
                return messageBoxDefaultButton;
            }
            private set {
                messageBoxDefaultButton = value;
            }
        }


        /// <summary>
        /// Each ExecutionPhase is cast to int and used as an index into
        /// MessageBoxLayouts.DialogButtons, and Select keeps the phase order. A MessageBoxButtons
        /// value with no entry in ButtonGroups gives zero descriptors, zero buttons and
        /// NumberOfButtons 0.
        /// </summary>
        private void CreateButtons(MessageBoxButtons buttons) {
            var phases = GetButtonPhases(buttons);
            buttonDescriptors = phases.Select(d => MessageBoxLayouts.DialogButtons[(int)d]).ToList();
            this.buttons = buttonDescriptors.Select(CreateButton).ToList();
            layoutHelper.NumberOfButtons = this.buttons.Count;
        }

        /// <summary>
        /// Each of the four listed icon kinds resolves its own image name. None and any other value
        /// take the default branch, and UpdateIcon later hides the picture for None.
        /// </summary>
        private void LoadIcon(MessageBoxIcon messageBoxIcon) {
            string image;
            switch(messageBoxIcon) {
                case MessageBoxIcon.Warning:
                    image = StringResolver.Resolve("", 62427); break;
                case MessageBoxIcon.Error:
                    image = StringResolver.Resolve("", 61423); break;
                case MessageBoxIcon.Question:
                    image = StringResolver.Resolve("", 57355); break;
                case MessageBoxIcon.Information:
                    image = StringResolver.Resolve("", 57881); break;
                default:
                    image = ""; break;
            }
            iconPicture.Transparent = true;
            iconPicture.LoadSystemImage(image);
        }

        /// <summary>
        /// Falls back to an empty array rather than null, so callers can use LINQ on the result
        /// without a null check.
        /// </summary>
        private IEnumerable<ExecutionPhase> GetButtonPhases(MessageBoxButtons buttons) {
            ExecutionPhase[] ret;
            if(!MessageBoxLayouts.ButtonGroups.TryGetValue(buttons, out ret)) {
                ret = new ExecutionPhase[0];
            }
            return ret;
        }

        /// <summary>
        /// All properties are set inside BeginInit/EndInit, and adding the button to
        /// DrawingPrimitives is what makes it drawn. Left and Top stay unset here because
        /// LayoutButtons places every button during OnLoad.
        /// </summary>
        private Button CreateButton(ButtonDescriptor r) {
            var newButton = new Button();
            ((ISupportInitialize)newButton).BeginInit();
            var symbolIntervalMapper = new SymbolIntervalMapper { };
           
            newButton.Background = new BrushCF(System.Drawing.Color.FromArgb(0xFF, 0xFF, 0xFF), System.Drawing.Color.FromArgb(0xD4, 0xD0, 0xC8), FillDirection.Top);
            newButton.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(0x70, 0x70, 0x70), System.Drawing.Color.Empty, FillDirection.Biased);
            newButton.BorderThickness = new ThicknessCF(1.0, 1.0, 1.0, 1.0);
            newButton.FontSizePixels = MessageBoxCF.ButtonFontSize;
            newButton.Height = MessageBoxCF.ButtonHeight;
            newButton.IndicatorMargin = null;
            newButton.Name = r.Key;
            newButton.ScreenOwnerName = StringResolver.Resolve("", 61623);
            newButton.SymbolIntervalMapper = symbolIntervalMapper;
            newButton.TextValue = 0;
            newButton.Value = 0;
            newButton.Width = MessageBoxCF.ButtonWidth;
            newButton.Visible = true;
            DrawingPrimitives.Add(newButton);
            ((ISupportInitialize)newButton).EndInit();
            // The lambda captures r, so each button closes the dialog with the result from its own
            // descriptor.
            newButton.Click += (sender, e) => CloseWithResult(r.Result);
            return newButton;
        }

        /// <summary>
        /// DialogResult is stored before Close so that the caller that showed the dialog modally
        /// can read it afterwards.
        /// </summary>
        private void CloseWithResult(DialogResult dialogResult) {
            DialogResult = dialogResult;
            Close();
        }

        /// <summary>
        /// Keeps keyboard shortcuts to the results that are actually on screen. For example,
        /// pressing Y on an OK-only box finds no descriptor with Yes and does nothing.
        /// </summary>
        private void CloseWithShownResult(DialogResult dialogResult) {
            if(buttonDescriptors.Any(d => d.Result == dialogResult)) {
                CloseWithResult(dialogResult);
            }
        }

        /// <summary>
        /// Each descriptor's Caption is looked up in this type's resources under the English
        /// culture and then passed to GetTranslation. With the parameterless constructor the button
        /// list is empty, so only ApplyResourcesOnForm runs. ApplyLanguage calls this again when
        /// the language changes.
        /// </summary>
        private void Translate() {
            var manager = new System.ComponentModel.ComponentResourceManager(typeof(MessageBoxCF));
            for(var i = 0; i < buttons.Count; i++) {
                var r = buttonDescriptors[i];
                buttons[i].Text = manager.GetString(r.Caption, MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            }
            this.ApplyResourcesOnForm();
        }

        /// <summary>
        /// Layout runs before base.OnLoad, so sizes and positions are final by the time the base
        /// load logic runs.
        /// </summary>
        protected override void OnLoad(System.EventArgs e) {
            LayoutDialog();
            base.OnLoad(e);
        }

        /// <summary>
        /// Each letter maps to one DialogResult, such as A for Abort, O for OK and Y for Yes.
        /// base.OnKeyDown still runs whether or not the dialog closed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            var keycode = e.KeyCode;
            switch(keycode) {
                case Keys.A:
                    CloseWithShownResult(DialogResult.Abort);
                    break;
                case Keys.C:
                    CloseWithShownResult(DialogResult.Cancel);
                    break;
                case Keys.N:
                    CloseWithShownResult(DialogResult.No);
                    break;
                case Keys.O:
                    CloseWithShownResult(DialogResult.OK);
                    break;
                case Keys.I:
                    CloseWithShownResult(DialogResult.Ignore);
                    break;
                case Keys.R:
                    CloseWithShownResult(DialogResult.Retry);
                    break;
                case Keys.Y:
                    CloseWithShownResult(DialogResult.Yes);
                    break;
            }
            base.OnKeyDown(e);
        }

        private void OnTimeoutTick(Object sender, EventArgs args) {
            CloseOnTimeout();
        }

        /// <summary>
        /// Dispose sets isDisposing before it stops the timer and sets isDisposed at the end, so a
        /// tick that arrives during or after disposal does not close a disposed form.
        /// </summary>
        private void CloseOnTimeout() {
            if(!isDisposed) {
                if(!isDisposing) {
                    CloseWithResult(DialogResult.OK);
                }
            }
        }

        /// <summary>
        /// The margins are measured from the designer layout. With the designer values, buttonOk
        /// ends at 416 and 239 inside a 425x250 client, giving RightMargin 9 and BottomMargin 11.
        /// The icon's left of 8 minus LeftMargin 10 gives LeftIconMargin -2, RightIconMargin is
        /// 66-56=10, and CaptionLabelBottomMargin is 34-22=12.
        /// </summary>
        private void ReplaceDesignerControls(String text, String caption) {
            layoutHelper.TopMargin = captionLabel.Top;
            layoutHelper.RightMargin = ClientSize.Width - buttonOk.Right;
            layoutHelper.BottomMargin = ClientSize.Height - buttonOk.Bottom;
            layoutHelper.LeftIconMargin = iconPicture.Left - layoutHelper.LeftMargin;
            layoutHelper.RightIconMargin = messageLabel.Left - iconPicture.Right;
            layoutHelper.CaptionLabelBottomMargin = messageLabel.Top - captionLabel.Bottom;
            layoutHelper.CaptionLabelBounds = new System.Drawing.Rectangle(captionLabel.Left, captionLabel.Top, captionLabel.Width, captionLabel.Height);
            layoutHelper.IconBounds = new System.Drawing.Rectangle(iconPicture.Left, iconPicture.Top, iconPicture.Width, iconPicture.Height);

            ((ISupportInitialize)messageTextBlock).BeginInit();
            messageTextBlock.Text = text;
            messageTextBlock.Left = messageLabel.Left;
            messageTextBlock.Top = messageLabel.Top;
            messageTextBlock.FontFamily = messageLabel.FontFamily;
            messageTextBlock.FontSizePixels = messageLabel.FontSizePixels;
            messageTextBlock.Foreground = messageLabel.Foreground;
            messageTextBlock.MultiLine = messageLabel.MultiLine;
            messageTextBlock.WordWrap = messageLabel.WordWrap;
            messageTextBlock.Height = messageLabel.Height;
            messageTextBlock.Width = messageLabel.Width;

            ((ISupportInitialize)captionTextBlock).BeginInit();
            captionTextBlock.Text = caption;
            captionTextBlock.Left = captionLabel.Left;
            captionTextBlock.Top = captionLabel.Top;
            captionTextBlock.Width = captionLabel.Width;
            captionTextBlock.Height = captionLabel.Height;
            captionTextBlock.FontFamily = captionLabel.FontFamily;
            captionTextBlock.FontSizePixels = captionLabel.FontSizePixels;
            captionTextBlock.Foreground = captionLabel.Foreground;

            // The designer controls are removed from the draw list before they are disposed, so
            // the list never holds a disposed control.
            DrawingPrimitives.Remove(messageLabel);
            DrawingPrimitives.Remove(captionLabel);
            DrawingPrimitives.Remove(buttonCancel);
            DrawingPrimitives.Remove(buttonOk);
            DrawingPrimitives.Add(messageTextBlock);
            DrawingPrimitives.Add(captionTextBlock);
            ((ISupportInitialize)messageTextBlock).EndInit();
            ((ISupportInitialize)captionTextBlock).EndInit();

            ((IDisposable)buttonCancel).Dispose();
            ((IDisposable)buttonOk).Dispose();
            ((IDisposable)messageLabel).Dispose();
            ((IDisposable)captionLabel).Dispose();
            // Nulled so that any later use fails at once instead of touching a disposed control.
            buttonCancel = null;
            buttonOk = null;
            messageLabel = null;
            captionLabel = null;
        }

        /// <summary>
        /// Only None hides the picture. Warning, Error, Information, Question and any other value
        /// keep it visible. Left is recomputed as LeftMargin plus LeftIconMargin, which is 10 + -2
        /// = 8 with the designer values, and IconBounds is refreshed before the window size is
        /// calculated.
        /// </summary>
        private void UpdateIcon() {
            var messageBoxIcon = MessageBoxIcon;
            var showIcon = true;
            switch(messageBoxIcon) {
                case MessageBoxIcon.Warning:
                   
                case MessageBoxIcon.Error:
                 
                case MessageBoxIcon.Information:
                    break;
                case MessageBoxIcon.None:
                    showIcon = false;
                    break;
                default:
                    break;
            }
            iconPicture.Enabled = showIcon;
            iconPicture.Visible = showIcon;
            iconPicture.Left = layoutHelper.LeftMargin + layoutHelper.LeftIconMargin;
            layoutHelper.IconBounds = new System.Drawing.Rectangle(iconPicture.Left, iconPicture.Top, iconPicture.Width, iconPicture.Height);
        }

        /// <summary>
        /// Places the caption from the helper's CaptionLabelBounds, which ReplaceDesignerControls
        /// first filled from the designer label.
        /// </summary>
        private void LayoutCaption() {
            captionTextBlock.Left = layoutHelper.CaptionLabelBounds.Left;
            captionTextBlock.Top = layoutHelper.CaptionLabelBounds.Top;
            captionTextBlock.Width = layoutHelper.CaptionLabelBounds.Width;
            captionTextBlock.Height = layoutHelper.CaptionLabelBounds.Height;
        }

        /// <summary>
        /// Buttons are right-aligned and placed from the last one leftwards. With a 425x250 client,
        /// RightMargin 9 and BottomMargin 11, the last button lands at x 319 and y 199, and the one
        /// before it at x 212.
        /// </summary>
        private void LayoutButtons() {
            var availableClientSize = ClientSize;

            var y = availableClientSize.Height - layoutHelper.BottomMargin - MessageBoxCF.ButtonHeight;
            var x = availableClientSize.Width - layoutHelper.RightMargin - MessageBoxCF.ButtonWidth;
            foreach(var b in buttons.AsEnumerable().Reverse()) {
                b.Left = x; x -= 107;
                b.Top = y;
            }
        }

        /// <summary>
        /// The displayed text comes from the helper's ModifiedText, not from the constructor
        /// argument. LayoutDialog calls this only after CalculateWindowSize.
        /// </summary>
        private void LayoutMessageText() {
            messageTextBlock.Left = layoutHelper.MessageTextBounds.Left;
            messageTextBlock.Top = layoutHelper.MessageTextBounds.Top;
            messageTextBlock.Width = layoutHelper.MessageTextBounds.Width;
            messageTextBlock.Height = layoutHelper.MessageTextBounds.Height;
            messageTextBlock.Text = layoutHelper.ModifiedText;
        }

        /// <summary>
        /// The icon is updated first so that CalculateWindowSize sees the current IconBounds.
        /// IconBounds is read back afterwards, and the button row is placed last because it is
        /// anchored to the final ClientSize.
        /// </summary>
        private void LayoutDialog() {
            UpdateIcon();
            // messageTextBlock is only assigned by the main constructor, so after the
            // parameterless constructor the window keeps its designer size.
            if(messageTextBlock != null) {
                var size = layoutHelper.CalculateWindowSize(messageTextBlock.Text);
                ClientSize = size;
            }
            iconPicture.Left = layoutHelper.IconBounds.Left;
            iconPicture.Top = layoutHelper.IconBounds.Top;
            LayoutMessageText();
            LayoutCaption();
            LayoutButtons();
        }

        /// <summary>
        /// Builds only the designer layout and translates the form. No text blocks, buttons or
        /// layout helper settings are set up.
        /// </summary>
        public MessageBoxCF() {
            InitializeComponent();
            this.Translate();
        }

        /// <summary>
        /// Designer layout: a 425x250 modal popup with two template buttons, a caption label, a
        /// multiline message label and a 48x48 icon, all added to DrawingPrimitives. The main
        /// constructor measures this geometry to set the layout margins.
        /// </summary>
        protected override void OnInitializeComponent() {
            var buttonOkMapper = new SymbolIntervalMapper { };
            var buttonCancelMapper = new SymbolIntervalMapper { };
            this.components = new System.ComponentModel.Container();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.captionLabel = new Label();
            this.messageLabel = new Label();
            this.iconPicture = new PictureCF();
            ((System.ComponentModel.ISupportInitialize)(this.buttonOk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.captionLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.messageLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iconPicture)).BeginInit();
            this.SuspendLayout();
            this.Background = new BrushCF(System.Drawing.Color.FromArgb(0x00, 0x72, 0xbc), System.Drawing.Color.FromArgb(0x56, 0xbc, 0xff), FillDirection.TopLeftToBottomRight);
            this.BorderStyle = ScreenBorderStyle.Normal;
            this.ClientSize = new System.Drawing.Size(425, 250);
            this.ControlBox = false;
            // 
            // buttonOk
            // 
            this.buttonOk.Background = new BrushCF(System.Drawing.Color.FromArgb(0x7f, 0x7f, 0x7f), System.Drawing.Color.FromArgb(0x00, 0x00, 0x00), FillDirection.Top);
            this.buttonOk.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(0x00, 0x00, 0x00), System.Drawing.Color.Empty, FillDirection.Biased);
            this.buttonOk.BorderThickness = new ThicknessCF(1.0, 1.0, 1.0, 1.0);
            this.buttonOk.FontSizePixels = 12;
            this.buttonOk.Foreground = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
            this.buttonOk.Height = 40;
            this.buttonOk.IndicatorMargin = null;
            this.buttonOk.Left = 319;
            this.buttonOk.Name = StringResolver.Resolve("", 58266);
            this.buttonOk.ScreenOwnerName = StringResolver.Resolve("", 57985);
            this.buttonOk.SymbolIntervalMapper = buttonOkMapper;
            this.buttonOk.TextHeight = 14;
            this.buttonOk.TextValue = 0.0D;
            this.buttonOk.TextWidth = 91;
            this.buttonOk.Top = 199;
            this.buttonOk.Value = 0.0D;
            this.buttonOk.Width = 97;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Background = new BrushCF(System.Drawing.Color.FromArgb(0x7f, 0x7f, 0x7f), System.Drawing.Color.FromArgb(0x00, 0x00, 0x00), FillDirection.Top);
            this.buttonCancel.BorderBrush = new BrushCF(System.Drawing.Color.FromArgb(0x00, 0x00, 0x00), System.Drawing.Color.Empty, FillDirection.Biased);
            this.buttonCancel.BorderThickness = new ThicknessCF(1.0, 1.0, 1.0, 1.0);
            this.buttonCancel.FontSizePixels = 12;
            this.buttonCancel.Foreground = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
            this.buttonCancel.Height = 40;
            this.buttonCancel.IndicatorMargin = null;
            this.buttonCancel.Left = 217;
            this.buttonCancel.Name = StringResolver.Resolve("", 58102);
            this.buttonCancel.ScreenOwnerName = StringResolver.Resolve("", 57985);
            this.buttonCancel.SymbolIntervalMapper = buttonCancelMapper;
            this.buttonCancel.TextHeight = 14;
            this.buttonCancel.TextValue = 0.0D;
            this.buttonCancel.TextWidth = 91;
            this.buttonCancel.Top = 199;
            this.buttonCancel.Value = 0.0D;
            this.buttonCancel.Width = 97;
            // 
            // captionLabel
            // 
            this.captionLabel.FontSizePixels = 22;
            this.captionLabel.Foreground = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
            this.captionLabel.Height = 21;
            this.captionLabel.Left = 63;
            this.captionLabel.Name = StringResolver.Resolve("", 61522);
            this.captionLabel.ScreenOwnerName = StringResolver.Resolve("", 57985);
            this.captionLabel.Top = 1;
            this.captionLabel.Width = 55;
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = false;
            this.messageLabel.FontSizePixels = 11;
            this.messageLabel.Foreground = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
            this.messageLabel.Height = 135;
            this.messageLabel.Left = 66;
            this.messageLabel.MultiLine = true;
            this.messageLabel.Name = StringResolver.Resolve("", 58143);
            this.messageLabel.ScreenOwnerName = StringResolver.Resolve("", 57985);
            this.messageLabel.Top = 34;
            this.messageLabel.Width = 343;
            this.messageLabel.WordWrap = true;
            // 
            // iconPicture
            // 
            this.iconPicture.Height = 48;
            this.iconPicture.Left = 8;
            this.iconPicture.Name = StringResolver.Resolve("", 60287);
            this.iconPicture.ScreenOwnerName = StringResolver.Resolve("", 57985);
            this.iconPicture.Stretch = true;
            this.iconPicture.Top = 78;
            this.iconPicture.Width = 48;
            // 
            // MessageBoxCF
            // 
            this.DrawingPrimitives.Add(this.buttonOk);
            this.DrawingPrimitives.Add(this.buttonCancel);
            this.DrawingPrimitives.Add(this.captionLabel);
            this.DrawingPrimitives.Add(this.messageLabel);
            this.DrawingPrimitives.Add(this.iconPicture);
            this.Location = new System.Drawing.Point(0, 0);
            this.ModalScreen = true;
            this.Name = StringResolver.Resolve("", 57985);
            this.PopupScreen = true;
            this.ScreenID = null;
            this.ScreenTitle = "";
            this.WindowState = FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)(this.buttonOk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.captionLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.messageLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iconPicture)).EndInit();
            this.ResumeLayout(false);
        }
    
  
        #region "IDispose"

        /// <summary> 
        /// Release all the resources used by this class.
        /// </summary> 
        protected override void Dispose(bool disposing) {
            // The isDisposed flag makes repeated Dispose calls release resources only once, while
            // base.Dispose still runs on every call.
            if(!isDisposed) {
                // Release managed resources.
                if(disposing) {
                    // Set first so that a tick racing with disposal is ignored by CloseOnTimeout.
                    isDisposing = true;
                    if(timeoutTimer != null) {
                        timeoutTimer.Enabled = false;
                        // The Tick handler is detached before the timer is disposed, so no closing
                        // of the dialog can be triggered through it afterwards.
                        timeoutTimer.Tick -= new System.EventHandler(OnTimeoutTick);
                        timeoutTimer.Dispose();
                        timeoutTimer = null;
                    }

                    if(components != null) { components.Dispose(); }
                }
                isDisposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Re-reads the button captions for the new language before the base class applies its own
        /// language changes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ApplyLanguage() {
            Translate();
            base.ApplyLanguage();
        }

      

        /// <summary>
        /// Adds nothing to the base data binding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConnectDataBindings() {
            base.ConnectDataBindings();
        }

    }
}
