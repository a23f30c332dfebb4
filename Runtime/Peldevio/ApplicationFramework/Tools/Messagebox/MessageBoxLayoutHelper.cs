/*
 * Sizes a message box window and places its icon and message text inside it, wrapping the message
 * so it fits the width left over after margins and icon. The caller first sets the margins,
 * IconBounds, CaptionLabelBounds, MainScreenSize, NumberOfButtons and Caption, then calls
 * CalculateWindowSize. That method caps the width by the caption, MaximumWidth and screen, wraps
 * the text by binary search over prefix lengths, and adds the caption, text and a fixed-size
 * button bar. It returns the window size and writes IconBounds.Y, MessageTextBounds and
 * ModifiedText as side outputs.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Tools.Messagebox;

namespace Peldevio.ApplicationFramework.Tools.Messagebox
{
	public class MessageBoxLayoutHelper
	{
		private const int ButtonSpacing = 10;

		/// <summary>
		/// Vertical space added below the message text and above the button bar when totalling the
		/// window height.
		/// </summary>
		private const int IconMessageGap = 20;

		/// <summary>
		/// Width is multiplied by this before line fitting and divided by it again before the final
		/// measurement, so at 1.0 neither step changes the width.
		/// </summary>
		private static readonly double WidthScaleFactor = 1.0;

		private Rectangle captionLabelBounds;

		private Rectangle messageTextBounds;

		private Rectangle iconBounds;

		private string modifiedText;

		private int maximumWidth;

		private int maximumHeight;

		private Size mainScreenSize;

		private int numberOfButtons;

		private string caption;

		private int captionLabelBottomMargin;

		private int leftMargin;

		private int rightMargin;

		private int topMargin;

		private int bottomMargin;

		private int leftIconMargin;

		private int rightIconMargin;

		private int defaultIconWidth;

		private int defaultIconHeight;

		private bool hasIcon;

		public int MaximumWidth
		{
			get
			{
				return maximumWidth;
			}
			set
			{
				maximumWidth = value;
			}
		}

		public int MaximumHeight
		{
			get
			{
				return maximumHeight;
			}
			set
			{
				maximumHeight = value;
			}
		}

		public Size MainScreenSize
		{
			get
			{
				return mainScreenSize;
			}
			set
			{
				mainScreenSize = value;
			}
		}

		public string ModifiedText
		{
			get
			{
				return modifiedText;
			}
			set
			{
				modifiedText = value;
			}
		}

		public int NumberOfButtons
		{
			get
			{
				return numberOfButtons;
			}
			set
			{
				numberOfButtons = value;
			}
		}

		/// <summary>
		/// The caller supplies Width and Height; CalculateWindowSize only rewrites Y, to centre the
		/// icon vertically.
		/// </summary>
		public Rectangle IconBounds
		{
			get
			{
				return iconBounds;
			}
			set
			{
				iconBounds = value;
			}
		}

		/// <summary>
		/// When HasIcon is false, CalculateWindowSize overwrites X so the caption lines up with the
		/// message text.
		/// </summary>
		public Rectangle CaptionLabelBounds
		{
			get
			{
				return captionLabelBounds;
			}
			set
			{
				captionLabelBounds = value;
			}
		}

		public Rectangle MessageTextBounds
		{
			get
			{
				return messageTextBounds;
			}
			set
			{
				messageTextBounds = value;
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		public int CaptionLabelBottomMargin
		{
			get
			{
				return captionLabelBottomMargin;
			}
			set
			{
				captionLabelBottomMargin = value;
			}
		}

		public int LeftMargin
		{
			get
			{
				return leftMargin;
			}
			set
			{
				leftMargin = value;
			}
		}

		public int RightMargin
		{
			get
			{
				return rightMargin;
			}
			set
			{
				rightMargin = value;
			}
		}

		public int TopMargin
		{
			get
			{
				return topMargin;
			}
			set
			{
				topMargin = value;
			}
		}

		public int BottomMargin
		{
			get
			{
				return bottomMargin;
			}
			set
			{
				bottomMargin = value;
			}
		}

		public int LeftIconMargin
		{
			get
			{
				return leftIconMargin;
			}
			set
			{
				leftIconMargin = value;
			}
		}

		public int RightIconMargin
		{
			get
			{
				return rightIconMargin;
			}
			set
			{
				rightIconMargin = value;
			}
		}

		public int DefaultIconWidth
		{
			get
			{
				return defaultIconWidth;
			}
			set
			{
				defaultIconWidth = value;
			}
		}

		public int DefaultIconHeight
		{
			get
			{
				return defaultIconHeight;
			}
			set
			{
				defaultIconHeight = value;
			}
		}

		public bool HasIcon
		{
			get
			{
				return hasIcon;
			}
			set
			{
				hasIcon = value;
			}
		}

		public MessageBoxLayoutHelper()
		{
			MaximumWidth = 512;
			MaximumHeight = 272;
			TopMargin = 25;
			BottomMargin = 10;
			LeftMargin = 10;
			RightMargin = 10;
			LeftIconMargin = 7;
			RightIconMargin = 5;
		}

		private int GetCaptionWidth()
		{
			if (string.IsNullOrEmpty(Caption))
			{
				return 0;
			}
			// A screen width of zero or less is taken as unknown, and the caption then wraps at
			// MaximumWidth instead.
			int width = (MainScreenSize.Width > 0) ? MainScreenSize.Width : MaximumWidth;
			SizeF sizeF = TextMeasurementHelper.MeasureString(Caption, width, ProjectUISettingsCF.TitleFont);
			// The caption's right edge in window coordinates, so a wide title can widen the
			// window.
			return (int)sizeF.Width + CaptionLabelBounds.Left;
		}

		private int GetMaximumWindowWidth()
		{
			int captionWidth = GetCaptionWidth();
			int requestedWidth = Math.Max(MaximumWidth, captionWidth);
			int maximumWindowWidth;
			// With a known screen width the window never exceeds it. For example, MaximumWidth 512
			// and screen 480 give 480, while screen 0 gives 512.
			if (MainScreenSize.Width > 0 && requestedWidth > 0)
			{
				maximumWindowWidth = Math.Min(MainScreenSize.Width, requestedWidth);
			}
			else
			{
				maximumWindowWidth = Math.Max(MainScreenSize.Width, requestedWidth);
			}
			return maximumWindowWidth;
		}

		public Size CalculateWindowSize(string text)
		{
			// With a 32-pixel icon and the default margins the text starts at 10 + 7 + 32 + 5 =
			// 54, leaving 512 - 10 - 54 = 448 pixels for wrapping.
			int messageTextLeft = HasIcon ? (LeftMargin + LeftIconMargin + IconBounds.Width + RightIconMargin) : LeftMargin;
			if (!HasIcon)
			{
				captionLabelBounds.X = messageTextLeft;
			}
			int maximumWindowWidth = GetMaximumWindowWidth();
			int captionWidth = Math.Min(CaptionLabelBounds.Width + CaptionLabelBounds.Left, maximumWindowWidth);
			int availableTextWidth = maximumWindowWidth - RightMargin - messageTextLeft;
			Size messageTextSize = MeasureMessageText(text, availableTextWidth);
			Size buttonBarSize = GetButtonBarSize();
			int textRowWidth = messageTextLeft + messageTextSize.Width + RightMargin;
			int buttonRowWidth = LeftMargin + buttonBarSize.Width + RightMargin;
			int windowWidth = Math.Max(Math.Max(textRowWidth, buttonRowWidth), captionWidth);
			// An odd width is rounded up to even, but the Min on the next lines can still bring it
			// back to an odd maximumWindowWidth.
			if (windowWidth % 2 != 0)
			{
				windowWidth++;
			}
			int contentHeight = TopMargin + CaptionLabelBounds.Height + CaptionLabelBottomMargin + messageTextSize.Height + IconMessageGap + buttonBarSize.Height + BottomMargin;
			// The height cap is the larger of MaximumHeight and the screen height, so a taller
			// screen raises it.
			int maximumWindowHeight = Math.Max(MaximumHeight, MainScreenSize.Height);
			int windowHeight = Math.Min(contentHeight, maximumWindowHeight);
			Size result = new Size(Math.Min(windowWidth, maximumWindowWidth), windowHeight);
			// The icon and text share the band between the caption and the button bar; both
			// updates depend on the final, capped height.
			int messageSpaceBottom = windowHeight - BottomMargin - buttonBarSize.Height;
			UpdateIconBounds(CaptionLabelBounds.Bottom + CaptionLabelBottomMargin, messageSpaceBottom);
			UpdateMessageTextBounds(messageTextLeft, messageTextSize.Width, messageSpaceBottom);
			return result;
		}

		private void UpdateIconBounds(int spaceTop, int spaceBottom)
		{
			// The icon is centred in the band. For example, a band from 50 to 150 and an icon 32
			// high give Y = 50 + 50 - 16 = 84.
			iconBounds.Y = spaceTop + (spaceBottom - spaceTop) / 2 - iconBounds.Height / 2;
		}

		private void UpdateMessageTextBounds(int left, int right, int spaceBottom)
		{
			messageTextBounds.X = left;
			Rectangle captionLabelBounds = CaptionLabelBounds;
			messageTextBounds.Y = TopMargin + captionLabelBounds.Height + CaptionLabelBottomMargin;
			// The height runs down to the top of the button bar and can be smaller than the
			// measured text when the window height was capped.
			messageTextBounds.Height = spaceBottom - messageTextBounds.Y;
			messageTextBounds.Width = right;
		}

		public Size MeasureMessageText(string text, int availableWidth)
		{
			if (string.IsNullOrEmpty(text))
			{
				// Empty text leaves ModifiedText as it was.
				return Size.Empty;
			}
			ModifiedText = text;
			// The out argument writes the wrapped text straight into the field, replacing the
			// value just assigned.
			return FitMessageTextToAvailableWidth(text, availableWidth, ProjectUISettingsCF.FontFamilyName, ProjectUISettingsCF.FontSizePixels, out modifiedText);
		}

		/// <summary>
		/// Returns the middle of the interval, used to bisect the range of candidate text lengths.
		/// </summary>
		private static int GetMiddle(int lower, int upper)
		{
			return lower + ((upper - lower) >> 1);
		}

		public Size FitMessageTextToAvailableWidth(string text, int availableWidth, string fontFamilyName, int fontSizeInPixels, out string textWithLineBreak)
		{
			availableWidth = (int)(availableWidth * WidthScaleFactor);
			using Font font = TextMeasurementHelper.CreateFont(fontFamilyName, fontSizeInPixels, false, false, false);
			string remainingText = text;
			StringBuilder stringBuilder = new StringBuilder();
			var lineBrokenText = default(string);
			bool endsWithLineBreak = default(bool);
			bool hasMore = default(bool);
			do
			{
				// Each pass takes the longest prefix that fits, ideally ending after a space or
				// newline, and a '\n' is inserted unless that line already ends in one.
				int lineLength = FindLineBreakPosition(remainingText, font, availableWidth);
				string line = remainingText.Substring(0, lineLength);
				endsWithLineBreak = (line.Length > 0 && line[line.Length - 1] == '\n');
				stringBuilder.Append(line);
				remainingText = remainingText.Substring(lineLength, remainingText.Length - lineLength);
				// A zero-length line means not even one character fits; stopping here keeps the
				// loop from spinning on the same text.
				hasMore = lineLength > 0 && !string.IsNullOrEmpty(remainingText);
				if (hasMore && !endsWithLineBreak)
				{
					stringBuilder.Append("\n");
				}
			}
			while (hasMore);
			Size size = Size.Empty;
			if (!string.IsNullOrEmpty(remainingText))
			{
				// When text is left over, wrapping failed, so the original text is returned with a
				// fixed 30-pixel height at the full width.
				lineBrokenText = text;
				size = new Size(availableWidth, 30);
			}
			else
			{
				lineBrokenText = stringBuilder.ToString();
				availableWidth = (int)(availableWidth / WidthScaleFactor);
				size = MeasureText(lineBrokenText, availableWidth, font);
			}
			textWithLineBreak = lineBrokenText;
			return size;
		}

		private static int FindLineBreakPosition(string text, Font font, int maxWidth)
		{
			// Binary search over prefix lengths 0..Length for the longest prefix whose measured
			// width does not exceed maxWidth.
			int upper = text.Length;
			Size measuredSize = Size.Empty;
			int lower = 0;
			while (lower <= upper)
			{
				int middle = GetMiddle(lower, upper);
				string candidate = text.Substring(0, middle);
				measuredSize = MeasureText(candidate, maxWidth, font);
				if (measuredSize.Width > maxWidth)
				{
					upper = middle - 1;
				}
				else if (measuredSize.Width < maxWidth)
				{
					lower = middle + 1;
				}
				else
				{
					return AdjustToWordBoundary(middle, text);
				}
			}
			// After the loop lower is upper + 1, so (upper - lower) >> 1 is -1 and GetMiddle
			// returns upper, the last length that fitted.
			return AdjustToWordBoundary(GetMiddle(lower, upper), text);
		}

		private static int AdjustToWordBoundary(int pos, string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return pos;
			}
			if (pos == 0)
			{
				return pos;
			}
			if (pos == text.Length)
			{
				return pos;
			}
			// The search scans backward from index pos down to index 2. A newline anywhere in that
			// range wins over a later space.
			int breakIndex = text.LastIndexOf('\n', pos, pos - 1);
			if (breakIndex < 0)
			{
				breakIndex = text.LastIndexOf(' ', pos, pos - 1);
			}
			// The break falls after the found character, so the line keeps its trailing space or
			// newline. For "hello world again" with pos 13, the space at 11 gives 12. When neither
			// character is found, -1 becomes 0 and pos is kept, splitting the word.
			breakIndex++;
			if (breakIndex != 0 && breakIndex < pos)
			{
				return breakIndex;
			}
			return pos;
		}

		private static Size MeasureText(string text, int maxWidth, Font font)
		{
			// The text is measured as a whole without any wrapping width.
			return TextMeasurementHelper.MeasureString(text, font).ToSize();
		}

		private Size GetButtonBarSize()
		{
			int height = 40;
			// Each button takes 97 pixels plus 10 spacing, less one trailing gap, so 3 buttons
			// give 3 * 107 - 10 = 311. Zero buttons give -10, making the button row 10 wide.
			return new Size(NumberOfButtons * (97 + ButtonSpacing) - ButtonSpacing, height);
		}
	}
}
