using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using log4net;
using Core.Api.Service;


namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
	
	
	/// <summary>
	/// Adorner that provides an editor to allow the text to be edited directly.
	/// </summary>
	public class HotSpotAdorner : AdornerBase, IDisposable
	{
		#region Constants
		
		private const string c_text = "Text";
		
		#endregion // Constants
	
				
		#region Variables
		
		/// <summary>
		/// Editor/adorner that allows the operator to edit a text object.
		/// </summary>
		protected readonly TextBox m_HotSpotTextBox;
		
		/// <summary>
		/// Editor/adorner that allows the operator to edit a text object.
		/// </summary>
		protected readonly ITextItem m_HotSpotTextItem;
		
		/// <summary>
		/// Reference to a <see cref="ITextItem"/> object that have the text property set
		/// to the txtHotSpotAdorner TextBox.
		/// </summary>
		protected readonly ITextItem m_AdornedTextItem;

		
		/// <summary>
		/// Object for logging log4net.
		/// </summary>
		private static readonly ILog sm_Logger = LogManager.GetLogger(typeof(HotSpotAdorner));
		
		
		/// <summary>
		/// The undo service (lazy loaded).
		/// </summary>
		private IUndoService m_UndoService;
		
		/// <summary>
		/// The text item where any text modifications are recorded.
		/// </summary>
		private UndoTextItem m_TextUndoItem;
		
		/// <summary>
		/// Message box service for clipboard access errors.
		/// </summary>
		private readonly IMessageBoxServiceIde m_MsgBoxService;

		
		/// <summary>
		/// Text of the <see cref="m_AdornedTextItem"/>. Used for undo purposes.
		/// </summary>
		private readonly string m_EmitTextTextActualText;
		
		#endregion // Variables
		
		
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="HotSpotAdorner"/> class.
		/// </summary>
		/// <param name="adornedElement">
		/// The adorned element.
		/// </param>
		/// <param name="designerHost">
		/// Currently active designer.
		/// </param>
		public HotSpotAdorner(UIElement adornedElement, Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
			: base(adornedElement, designerHost)
		{
			m_AdornedTextItem = (ITextItem)adornedElement;

			m_HotSpotTextBox = new TextBox();
			m_HotSpotTextItem = m_HotSpotTextBox;

			m_MsgBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
			// Captured once at construction and used as the baseline for deciding whether any undo
			// step is registered.
			m_EmitTextTextActualText = m_AdornedTextItem.Text;

			// The font is copied before the text is assigned so the text box is laid out with the
			// adorned item's font from the start.
			SetupFont();
			m_AdornedTextItem.FontChanged += OnAdornedTextItemFontChanged;

			m_HotSpotTextBox.Text = m_AdornedTextItem.Text;
			// Subscribed after the initial text is set, so loading the text does not create an
			// undo item or write back to the adorned item.
			m_HotSpotTextBox.TextChanged += OnHotSpotTextBoxTextChanged;
			
			m_AdornedTextItem.TextChanged += OnAdornedTextItemTextChanged;
			
			this.SetupAlignment();
			
			m_HotSpotTextBox.LostFocus += OnHotSpotTextBoxLostFocus;

		    m_AdornedTextItem.MultiLineChanged += OnAdornedTextItemMultiLineChanged;
			m_AdornedTextItem.WordWrapChanged += OnAdornedTextItemWordWrapChanged;

			// The text box must be a visual child to be rendered and arranged, and a logical child
			// to take part in focus and inherited properties.
			m_VisualChildren.Add(m_HotSpotTextBox);
			this.AddLogicalChild(m_HotSpotTextBox);

			SetupMultiLine();
			SetupWordWrap();
			m_AdornedTextItem.AlignChanged += OnAdornedTextItemAlignChanged;
			// Must be set before the first layout pass, since ArrangeOverride reads it.
			m_LayoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(this.AdornedElement);

			// Enable the editor directly after the adorner is constructed.
			this.Loaded += OnLoaded;
		}

		#endregion // Constructor
		
		/// <summary>
		/// Checks the key commands that are needed to use the adorner.
		/// </summary> 
		/// <param name="element">
		/// The element.
		/// </param>
		/// <param name="e">
		/// The event data.
		/// </param>
		public void DoPreviewKeyDown(UIElement element, KeyEventArgs e)
		{
			// Marking the event handled stops the shortcut from reaching other handlers; keys that
			// start editing return false so the same keystroke still reaches the text box.
			e.Handled = this.CheckKeysNotRelatedToText(e.Key);
		}

		private void UpdateBorderColor()
		{
			DependencyProperty textProperty = AdornedElement.GetDependencyProperty(c_text);
			if (textProperty != null)
			{
				System.Windows.Data.Binding binding = BindingOperations.GetBinding(AdornedElement, textProperty);
				// Only a TextID binding locks editing; any other binding, or no binding, leaves
				// the text box editable.
				if (binding != null  && binding.IsTextIDBinding()) 
				{
					this.ShowBoundedTextMode();
				}
				else
				{
					this.ShowUnboundedTextMode();
				}
			} 
			else
			{
				this.ShowUnboundedTextMode();
			}
		}

		/// <summary>
		/// Shows the TextBox as having its text being bounded via
		/// tag name (TextID binding) [colored with a red border and readonly]
		/// </summary>
		private void ShowBoundedTextMode()
		{
			this.m_HotSpotTextBox.BorderBrush = Brushes.Red;
			this.m_HotSpotTextBox.IsEnabled = false;
		}

		/// <summary>
		/// Shows the TextBox as having its text being unbounded
		/// (it is either loose or through direct define text)
		/// [transparent border and not readonly]
		/// </summary>
		private void ShowUnboundedTextMode()
		{
			this.m_HotSpotTextBox.BorderBrush = Brushes.Transparent;
			this.m_HotSpotTextBox.IsEnabled = true;
			this.m_HotSpotTextBox.Background = Brushes.White;
		}

		/// <summary>
		/// Copies selected Text in <see cref="m_HotSpotTextBox"/>.
		/// </summary>
		/// <returns>True if copied else false.</returns>
		private Boolean Copy()
		{
			if(String.IsNullOrEmpty(m_HotSpotTextBox.SelectedText) == false)
			{
				this.SetCopyString(m_HotSpotTextBox.SelectedText);
			}

			// Returns true even when nothing is selected, so Ctrl+C is always consumed while the
			// text box has focus.
			return true;
		}
		
		/// <summary>
		/// Sets the copy string.
		/// </summary>
		/// <param name="text">
		/// The text.
		/// </param>
		private void SetCopyString(string text)
		{
            try
            {
                // Clipboard access can fail when another process holds the clipboard; the failure
                // is logged and shown instead of being thrown out of the key handler.
                Clipboard.Clear();
                Clipboard.SetDataObject(text);
            }
            catch (Exception ex)
            {
				sm_Logger.Error("Copy failed. ", ex);

				//If no interface check for nullreference may crash 
				if(m_MsgBoxService == null)
					return;
				
				m_MsgBoxService.Show(TextsIde.ClipboardAccessError, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Yes);
            }
		}

		/// <summary>
		/// Pastes text from Clipboard in the <see cref="m_HotSpotTextBox"/>.
		/// </summary>
		/// <returns>Always true.</returns>
		private Boolean Paste()
		{
			// Replaces the selection, or inserts at the caret when nothing is selected.
			try
			{
				m_HotSpotTextBox.SelectedText = Clipboard.GetText();
			}
			catch (Exception ex)
			{
				sm_Logger.Error("Paste failed. ", ex);

				if(m_MsgBoxService != null)
				{
					m_MsgBoxService.Show(TextsIde.ClipboardAccessError, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Yes);
				}
			}
			return true;
		}

		/// <summary>
		/// Cuts selected Text in <see cref="m_HotSpotTextBox"/>.
		/// </summary>
		/// <returns>Always true.</returns>
		private Boolean Cut()
		{
			if(String.IsNullOrEmpty(m_HotSpotTextBox.SelectedText) == false)
			{
				this.SetCopyString(m_HotSpotTextBox.SelectedText);
				// Cleared only after the copy call, which handles its own failures, so the text is
				// removed even when the copy to the clipboard did not succeed.
				m_HotSpotTextBox.SelectedText = string.Empty;
			}
			
			return true;
		}

		/// <summary>
		/// Selects all text in <see cref="m_HotSpotTextBox"/>.
		/// </summary>
		/// <returns>Always true.</returns>
		private Boolean SelectAll()
		{
			m_HotSpotTextBox.Select(0, m_HotSpotTextBox.Text.Length);
			return true;			
		}
		
		/// <summary>
		/// Check if user pressed key not related to text editing.
		/// </summary>
		/// <param name="key">Key that was pressed.</param>
		/// <returns>True if event handled.</returns>
		private bool CheckKeysNotRelatedToText(Key key)
		{
			// Only Ctrl alone matches; Ctrl+Shift or Ctrl+Alt fall through to the non-modifier
			// branch.
			if(Keyboard.Modifiers == ModifierKeys.Control)
			{
				if(m_HotSpotTextBox.IsFocused)
				{
					switch(key)
					{
						case Key.A:
							return SelectAll();

						case Key.C:
							return Copy();

						case Key.V:
							return Paste();

						case Key.X:
							return Cut();

						case Key.Y:
							return m_HotSpotTextBox.Redo();

						case Key.Z:
							return m_HotSpotTextBox.Undo();

						default:	
							// User press a key not related with text editing
							return false;
					}					
				}
				else
				{
					// User pressed a key combination not related with text editing
					return false;
				}
			}			
			else
			{
				// if text box is already focused and key relates to text
				// no need to verify if key within key range
				if(m_HotSpotTextBox.IsFocused == false)
				{					
					// Any non-excluded key pressed while the text box lacks focus starts editing
					// with all text selected, so the first typed character replaces the whole
					// text.
					if(IsControlKey(key) == false)
					{					
						// Initialize edition in "select all" mode.
						BeginEditing(true);
					}			
				}				
			}

			return false;
		}
		
		/// <summary>
		/// Check if key is a valid control key.
		/// </summary>
		/// <param name="key">Key to check.</param>
		/// <returns>True if is control key else false.</returns>
		private bool IsControlKey(Key key)
		{
			// Check if user pressed a modifier key
			switch(key)
			{
				case Key.LeftCtrl:
				case Key.RightCtrl:
					
				case Key.LWin:
				case Key.RWin:
							
				case Key.LeftAlt:
				case Key.RightAlt:
				
				case Key.LeftShift:
				case Key.RightShift:
					
				case Key.System:
					return true;
			}
			
			// Function keys, digit keys and numeric pad digits are excluded here, so they do not
			// start editing when the text box is unfocused.
			if(key >= Key.F1 && key <= Key.F12)
				return true;
			
			// Check if alpha numeric pad number key not pressed
			// except +,- and .
			if(key >= Key.D0 && key <= Key.D9)
			{
				return true;
			}
			
			// Check if alpha numeric pad number key not pressed
			if(key >= Key.NumPad0 && key <= Key.NumPad9)
			{
				return true;
			}						
			
			return false;
		}

		/// <summary>
		/// Set focus to <see cref="m_HotSpotTextBox"/>.
		/// </summary>
		private void SetTextBoxFocus()
		{
			// Try catch is required if from unit tests because the  
			// KeyboardDevice and InputManager need to be initialized.
			try
			{
				m_HotSpotTextBox.Focus();
			}
			catch(InvalidOperationException ex)
			{
				sm_Logger.Warn("Presentation Framework must be initialized before setting the Keyboard focus.", ex);
			}
		}
		#region Properties

		/// <summary>
		/// Gets a value indicating whether the editor is in text editing mode.
		/// </summary>
		public bool IsEditing
		{
			get 
			{
				// Editing is keyboard focus, so it ends as soon as focus leaves the text box.
				return m_HotSpotTextBox.IsKeyboardFocused; 
			}
		}
		
		
		/// <summary>
		/// Gets the undo service (lazy loaded).
		/// </summary>
		private IUndoService UndoService
		{
			get
			{
				if (m_UndoService == null)
				{
					// Resolved through the undo manager service and cast; when that service does
					// not implement the undo service interface, this stays null and is looked up
					// again on the next access.
					m_UndoService = ServiceContainerCF.GetServiceSafe<IUndoManager>() as IUndoService;
				}
				return m_UndoService;
			}
		}
		#endregion

		/// <summary>
		/// Invoked when an unhandled Avalon framework-level layout event occurs.
		/// </summary>
		/// <param name="finalSize">The final layout size of the unscaled designer.</param>
		/// <returns>The final size of this element.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (m_LayoutObjectAdapter.IsValid())
			{
				// The text box is offset by 2 units from the adorner origin and sized to the
				// adapted layout object; when the adapter is not valid the text box is not
				// arranged in this pass.
				Rect hostsTextBoxBounds = new Rect(2, 2, m_LayoutObjectAdapter.Width, m_LayoutObjectAdapter.Height);
				m_HotSpotTextBox.Arrange(hostsTextBoxBounds);
			}
			
			return base.ArrangeOverride(finalSize);
		}
		#region Methods

		/// <summary>
		/// The begin editing.
		/// </summary>
		/// <param name="selectAll">
		/// The select all.
		/// </param>
		public void BeginEditing(bool selectAll)
		{
			if (selectAll)
			{
				m_HotSpotTextBox.Select(0, m_HotSpotTextBox.Text.Length);
			}
			else
			{
				Point mouseDownPoint = Mouse.GetPosition(m_HotSpotTextBox);
				// Passing false returns -1 when the point is not over a character, which leaves
				// the caret where it was.
				int caretPosition = m_HotSpotTextBox.GetCharacterIndexFromPoint(mouseDownPoint, false);
				if (caretPosition >= 0)
				{
					m_HotSpotTextBox.CaretIndex = caretPosition; 
				}
			}

			/* it has to be done with a Dispatcher.BeginInvoke otherwise the first letter is not displayed. This has 
			 * been tested on several computers */
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
				new FocusDelegate(SetTextBoxFocus));

		}

		private delegate void FocusDelegate();

        /// <summary>
        /// Implements IDisposable interface.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }

		/// <summary>
		/// Implements Dispose of pattern for the HotSpotAdorner object.
		/// </summary>
		/// <param name="disposing">
		/// Indicates that whether dispose should be called.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			// Unsubscribing from the adorned item's events releases the references it holds to
			// this adorner through its handlers, so the adorner is not kept alive or updated after
			// disposal.
			m_AdornedTextItem.FontChanged -= OnAdornedTextItemFontChanged;
			
			m_HotSpotTextBox.TextChanged -= OnHotSpotTextBoxTextChanged;
			m_AdornedTextItem.TextChanged -= OnAdornedTextItemTextChanged;
			m_AdornedTextItem.AlignChanged -= OnAdornedTextItemAlignChanged;
			
			m_AdornedTextItem.MultiLineChanged -= this.OnAdornedTextItemMultiLineChanged;
			m_AdornedTextItem.WordWrapChanged -= this.OnAdornedTextItemWordWrapChanged;
			
			m_HotSpotTextBox.LostFocus -= OnHotSpotTextBoxLostFocus;

			if (disposing)
			{
				GC.SuppressFinalize(this);
			}			
		}

		/// <summary>
		/// Method sets up default font associated with the new text value.
		/// </summary>
		private void SetupFont()
		{					
			IFontInfo fontInfo = m_HotSpotTextItem.FontInfo;
			IFontInfo adornedFontInfo = m_AdornedTextItem.FontInfo;			
			
			fontInfo.Bold = adornedFontInfo.Bold; 
			fontInfo.FontSize = adornedFontInfo.FontSize;
			fontInfo.Font = adornedFontInfo.Font; 
			fontInfo.Italic = adornedFontInfo.Italic; 
			fontInfo.Underline = adornedFontInfo.Underline; 
			
			// Assigned back so the text box applies the copied font values.
			m_HotSpotTextItem.FontInfo = fontInfo;		
		}	

		/// <summary>
		/// Method sets up alignement to textBox according setted in Host text item.
		/// </summary>
		protected virtual void SetupAlignment()
		{
			m_HotSpotTextBox.HorizontalAlignment = m_AdornedTextItem.TextHorizontalAlignment;
			m_HotSpotTextBox.VerticalAlignment = m_AdornedTextItem.TextVerticalAlignment;
			m_HotSpotTextItem.TextHorizontalAlignment = m_AdornedTextItem.TextHorizontalAlignment;
			m_HotSpotTextItem.TextVerticalAlignment = m_AdornedTextItem.TextVerticalAlignment;
		}

        /// <summary>
        /// Update multi-line setting from text item.
        /// </summary>
        private void SetupMultiLine()
        {
            this.m_HotSpotTextItem.MultiLine = this.m_AdornedTextItem.MultiLine;
        }

        /// <summary>
        /// Update word wrap setting from text item.
        /// </summary>
        private void SetupWordWrap()
        {
            this.m_HotSpotTextItem.WordWrap = this.m_AdornedTextItem.WordWrap;
        }

		/// <summary>
		/// Method called when text was changed in an editor text box.
		/// </summary>
		/// <param name="sender">
		/// Object that raised the event
		/// </param>
		/// <param name="e">
		/// Event args
		/// </param>
		private void OnHotSpotTextBoxTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (m_TextUndoItem == null)
			{
				// The undo item is created on the first keystroke of an edit session, before the
				// adorned text is overwritten on the next lines, so it can capture the text as it
				// was before this edit; later keystrokes reuse it so the whole session becomes one
				// undoable step.
				m_TextUndoItem = new UndoTextItem(TextsIde.HotSpotAdorner_ChangingText, m_AdornedTextItem);
			}
			// A TextID-bound text disables the text box here, which stops further typing while the
			// bound text is shown.
			UpdateBorderColor();
			// Writing to the adorned item raises its TextChanged; the handler there sees equal
			// text and only refreshes the border, which ends the round trip.
			m_AdornedTextItem.Text = m_HotSpotTextBox.Text;
		}
		
		/// <summary>
		/// Called whenever the text box loses its focus.
		/// </summary>
		/// <param name="sender">Object that raised the event</param>
		/// <param name="e">Event args</param>
		private void OnHotSpotTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			this.CheckHotSpotEndEdit();
		}
		
		/// <summary>
		/// Checks whether the text box lost its focus and registers a new UndoTextItem if necessary.
		/// </summary>
		private void CheckHotSpotEndEdit()
		{
			if (m_TextUndoItem == null)
			{
				return;
			}
			
			if (this.UndoService != null)
			{				
				if (m_EmitTextTextActualText != m_AdornedTextItem.Text)
				{
					// The item is registered only when the text differs from the text captured at
					// construction, so focusing and leaving without a net change adds no undo
					// step. The comparison is against the construction-time text, not the start of
					// this session.
					this.UndoService.RegisterUndoUnit(m_TextUndoItem);
				}
			}
			
			// Cleared even when no undo service is found, so the next edit session starts a fresh
			// undo item.
			m_TextUndoItem = null;		
		}
		
		/// <summary>
		/// Method called when text was changed in a host TextItem and updates displayed text.
		/// </summary>
		/// <param name="sender">Object that raised the event.</param>
		/// <param name="e">Event args.</param>
		private void OnAdornedTextItemTextChanged(object sender, System.EventArgs e)
		{
			// Skipping equal text avoids re-setting the text box, which would raise its
			// TextChanged again and write the same text back to the adorned item, looping between
			// the two handlers.
			if (m_AdornedTextItem.Text != m_HotSpotTextBox.Text)
			{
				m_HotSpotTextBox.Text = m_AdornedTextItem.Text;
			}
			UpdateBorderColor();
		}

		/// <summary>
		/// Called when the font of hosted text item changes.
		/// </summary>
		/// <param name="sender">Object that raised the event.</param>
		/// <param name="e">Event args.</param>
		private void OnAdornedTextItemFontChanged(object sender, System.EventArgs e)
		{
			SetupFont();
		}

		/// <summary>
		/// Method called when text alignment was changed in a host TextItem and updates displayed text.
		/// </summary>
		/// <param name="sender">Object that raised the event</param>
		/// <param name="e">Event args</param>
		private void OnAdornedTextItemAlignChanged(object sender, System.EventArgs e)
		{
			SetupAlignment();
		}

        /// <summary>
        /// Re-sets the 'multi-line' from text item.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event args.</param>
        private void OnAdornedTextItemMultiLineChanged(object sender, EventArgs e)
        {
			this.SetupMultiLine();
        }

        /// <summary>
        /// Re-sets the 'word wrap' from text item.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event args.</param>
        private void OnAdornedTextItemWordWrapChanged(object sender, EventArgs e)
        {
            this.SetupWordWrap();
        }

		/// <summary>
		/// Method to be called if element is loaded.
		/// Ensures that the text box takes focus after adorner is loaded.
		/// </summary>
		/// <param name="sender">
		/// Object that raised the event.
		/// </param>
		/// <param name="e">
		/// Event arguments.
		/// </param>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The caret is placed at the mouse position rather than selecting all text.
			BeginEditing(false);
		}
	
		#endregion
	}
}
