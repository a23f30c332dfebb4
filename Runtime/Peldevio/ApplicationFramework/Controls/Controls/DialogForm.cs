/*
 * Base for popup dialogs that styles itself from project settings and drives the on-screen
 * keyboard. The constructor reads the main screen size once from global project settings, and that
 * size later decides whether large dialogs and list growth are allowed. On load, project UI
 * settings are pushed by type onto drawing primitives and child controls, then onto the header
 * font. Text-box focus handlers pass the focused control's bounds to the keyboard helper.
 * ShowDialog registers the form with the screen manager, raises it by platform, then shows it
 * modally.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
	using System;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using Common.Graphics.Logic;
	using Common.Runtime;
	using Common.Utilities;
	using Core.Api.Service;
	using Peldevio.ApplicationFramework.Controls.Settings;
	using Peldevio.ApplicationFramework.Controls.TouchCheckBox;
	using Peldevio.ApplicationFramework.Controls.TouchComboBox;
	using Peldevio.ApplicationFramework.Controls.TouchListBox;
	using Interfaces;

	public abstract class DialogForm : Form
	{
		public const int WM_NCLBUTTONDOWN = 0xa1;
		public const int HT_CAPTION = 2;
        /// <summary>
        /// Stays Size.Empty (0 by 0) when no global settings exist, which makes
        /// SupportLargeSystemDialogs false and the list growth height zero.
        /// </summary>
        private Size m_mainScreenSize;
        /// <summary>
        /// When false, ShowKeyboard does nothing; hiding and closing still reach the keyboard
        /// helper.
        /// </summary>
        protected bool m_ShowKeyboard;

		public DialogForm()
		{
			// The screen size is read once here, so later changes to project settings do not reach
			// an existing dialog.
			LoadResolution();
			 
			PopupScreen = true;

			StyleName = "Rounded";
			m_ShowKeyboard = true;
			this.SetRuntimeParent();
		}

		/// <summary>
		/// May return null, in which case the title font settings are skipped on load.
		/// </summary>
		protected abstract FontObject HeaderObject
		{
			get;
		}

		/// <summary>
		/// In key-panel mode the base registration of an outside-screen focusable control is
		/// skipped.
		/// </summary>
		protected override void AddOutsideScreenFocusableControl()
		{
			if (!IsKeyPanel)
			{
				base.AddOutsideScreenFocusableControl();
			}
		}

		protected override void InitKeyPanelNavigator()
		{
			if (IsKeyPanel)
			{
				// The strategy covers both the drawing primitives and the child controls, the same
				// two collections styled on load.
				this.NavigationStrategy = new TerminalNavigationStrategy(this.DrawingPrimitives, this.Controls);
				this.KeyPanelNavigator = new KeyPanelStyledDialogNavigator(this, NavigationStrategy);
			}
		}
		
		protected override void InitDataBindings()
		{
		}

		/// <summary>
		/// Initializes the component.
		/// </summary>
		protected void InitializeComponent()
		{
			OnInitializeComponent();
		}

		protected abstract void OnInitializeComponent();

		private void LoadResolution()
		{
            ISettings settings = GlobalsBase.Instance;

            // Without settings the size keeps its empty default.
            if (settings == null)
                return;

            var projSettings = settings.ProjectSettings;

            MainScreenSize = projSettings.MainScreenSize;  
        }

        public Size MainScreenSize
        {
            get
            {
                return m_mainScreenSize;
            }
            private set
            {
                if (m_mainScreenSize == value)
                    return;

                m_mainScreenSize = value;
            }
        }

		public bool SupportLargeSystemDialogs
		{
			get
			{
                var res = MainScreenSize;
                // Both sides must reach the threshold: 480 by 272 gives true, 800 by 240 gives
                // false.
                if (res.Width >= 480 && res.Height >= 272)
                {
                    return true;
                }
				
				return false;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// Styling happens before base.OnLoad, so the base load sees fonts and colors already
			// applied.
			TransferProjectUISettings();
			// The popup flag is set again here, so it holds at load time even if it was changed
			// after construction.
			this.PopupScreen = true;
			base.OnLoad(e);
		}

		protected override void SetInitialLocation()
		{
            this.CenterOnScreen();
        }
        
		private void TransferProjectUISettings()
		{
			this.Background = ProjectUISettingsCF.Background;
			this.ForeColor = ProjectUISettingsCF.Foreground;
			this.Font = ProjectUISettingsCF.Font;

            Action<FontObject> onlyFO = fo =>
            {
                fo.FontFamily = ProjectUISettingsCF.FontFamilyName;
                fo.FontSizePixels = ProjectUISettingsCF.FontSizePixels;
                fo.Bold = ProjectUISettingsCF.FontBold;
                fo.Italic = ProjectUISettingsCF.FontItalic;
                fo.Underline = ProjectUISettingsCF.FontUnderline;
            };
            Action<Control> onlyControl = c =>
            {
                c.Font = ProjectUISettingsCF.Font;
            };
            Action<TextBase> onlyTextBase = t =>
            {
                t.Foreground = ProjectUISettingsCF.Foreground;
            };
            Action<Button> onlyButton = b =>
            {
                b.Foreground = ProjectUISettingsCF.ControlForeground;
            };
            Action<TouchCheckBoxCF> onlyCheckBox = c =>
            {
                c.Foreground = ProjectUISettingsCF.Foreground;
            };
            Action<Button> onlyCheckBoxButton = b =>
            {
                b.Background = ProjectUISettingsCF.ControlBackground;
            };
            Action<TouchListBoxHostCF> onlyListBox = host =>
            {
                host.FontName = ProjectUISettingsCF.FontFamilyName;
                host.FontSize = ProjectUISettingsCF.FontSizePixels;
                host.ItemHeight = ProjectUISettingsCF.ListItemHeight;
            };
            Action<TouchComboBoxHostCF> onlyComboBox = host =>
            {
                host.FontName = ProjectUISettingsCF.FontFamilyName;
                host.FontSize = ProjectUISettingsCF.FontSizePixels;
                host.ItemHeight = ProjectUISettingsCF.ListItemHeight;
            };

            // An element matching several of these types gets each action in this order, so later
            // passes win on shared properties; every Button receives two passes, foreground then
            // background.
            dialogFormIterator<FontObject>(onlyFO);
            dialogFormIterator<Control>(onlyControl);
            dialogFormIterator<TextBase>(onlyTextBase);
            dialogFormIterator<Button>(onlyButton);
            dialogFormIterator<TouchCheckBoxCF>(onlyCheckBox);
            dialogFormIterator<Button>(onlyCheckBoxButton);
            dialogFormIterator<TouchListBoxHostCF>(onlyListBox);
            dialogFormIterator<TouchComboBoxHostCF>(onlyComboBox);

            // The title settings run last, so they override whatever the FontObject pass set on
            // the same header object.
            if (HeaderObject != null)
            {
                HeaderObject.FontFamily = ProjectUISettingsCF.TitleFontFamilyName;
                HeaderObject.FontSizePixels = ProjectUISettingsCF.TitleFontSizePixels;
                HeaderObject.Bold = ProjectUISettingsCF.TitleFontBold;
                HeaderObject.Italic = ProjectUISettingsCF.TitleFontItalic;
                HeaderObject.Underline = ProjectUISettingsCF.TitleFontUnderline;
            }
		}
        /// <summary>
        /// Only direct members of the two collections are visited, not nested children; an element
        /// present in both collections is acted on twice.
        /// </summary>
        private void dialogFormIterator<T>(Action<T> doAction)
        {
            foreach (var w in this.DrawingPrimitives.OfType<T>())
            {
                doAction(w);
            }
            foreach (var w in this.Controls.OfType<T>())
            {
                doAction(w);
            }
        }
		
		protected virtual void ShowKeyboard(Rectangle rectangle)
        {
			ShowKeyboard(rectangle, false);
        }

		/// <summary>
		/// The rectangle is in this form's client coordinates and is converted to screen
		/// coordinates for the helper.
		/// </summary>
		protected virtual void ShowKeyboard(Rectangle rectangle, bool showAsAsterix)
		{
			if (!m_ShowKeyboard)
				return;

			// A null helper means no keyboard is shown and no error is raised.
			var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
			if (keyboardHelper != null)
			{
				keyboardHelper.ShowFullKeyboard(RectangleToScreen(rectangle), showAsAsterix);
			}
		}	
	
		protected virtual void HideKeyboard()
        {
			var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
			if (keyboardHelper != null)
			{
				keyboardHelper.HideKeyboard();
			}
        }
		
		protected virtual void CloseKeyboard()
        {
			var keyboardServiceCF = KeyboardHelperFactory.KeyboardHelper;

			if (keyboardServiceCF != null)
			{
				keyboardServiceCF.CloseKeyboard();
			}
        }

		/// <summary>
		/// Non-Control senders give Rectangle.Empty; a control's Bounds are relative to its parent,
		/// so the keyboard position matches the control only when this form is that parent.
		/// </summary>
		protected Rectangle GetRectangle(Object sender)
		{
			Rectangle rectangle = Rectangle.Empty;			
			if (sender is Control)
			{
				Control control = sender as Control;
				if (control != null)
				{
					rectangle = control.Bounds;
				}
			}

			return rectangle;
		}
		
		protected void OnTextBoxesGotFocus( Object sender, EventArgs e )
		{
			OnShowKeyboard( sender, e );
		}
		
		protected void OnTextBoxesLostFocus( Object sender, EventArgs e )
		{
			OnHideKeyboard( sender, e );
		}
		
		protected virtual void OnShowKeyboard(Object sender, EventArgs e)
        {
			Rectangle rectangle = GetRectangle(sender);
			ShowKeyboard(rectangle);
        }
		
		protected virtual void OnShowKeyboardDisplayAsterix(Object sender, EventArgs e)
        {
			Rectangle rectangle = GetRectangle(sender);
			ShowKeyboard(rectangle,true);
        }
		
		protected virtual void OnHideKeyboard(Object sender, EventArgs e)
        {
			HideKeyboard();
        }
		
		protected virtual void OnCloseKeyboard(Object sender, EventArgs e)
        {
			CloseKeyboard();
        }

		/// <summary>
		/// How much a dialog with lists may grow on this screen: up to the screen height, but not
		/// beyond MaxHeightSystemDialogsWithLists. False on small screens or when it would not grow.
		/// </summary>
		protected bool TryGetDeltaHeightForResizingDialogDependingOnScreenResolution(out int deltaHeight)
		{
			// Example: on a 480 by 272 screen with a form 200 tall and a larger constant, the
			// limit is 272, the delta 72, and the result true.
			int maximumHeight = Math.Min(MainScreenSize.Height, Common.Constants.ApplicationConstantsCF.MaxHeightSystemDialogsWithLists);
			// The delta is assigned even when false is returned and may be zero or negative.
			deltaHeight = maximumHeight - Height;
			return SupportLargeSystemDialogs && deltaHeight > 0;
		}

		public override bool HasRoundTitleBackground()
		{
			return false;
		}

		public new DialogResult ShowDialog()
		{
			var screenManagerService = ServiceContainerCF.GetService<IScreenManager>();
			// Registration happens before the modal show, while the dialog is still open to be
			// tracked.
			screenManagerService.RegisterDialog(this);
			
			bool topmost = GlobalsBase.Instance.ProjectSettings.Topmost;

			// TopMost is used only off Windows CE; on Windows CE the form is brought to front
			// instead, whatever the setting.
			if (topmost)
				if (!PeldevioApplication.IsWinCEPlatform)
					this.TopMost = true;
			
			if (PeldevioApplication.IsWinCEPlatform)
				this.BringToFront();
			
		    // Blocks until the dialog closes and returns its result.
		    return this.ShowDialogWithActiveWindowOwner();
        }
	}
}
