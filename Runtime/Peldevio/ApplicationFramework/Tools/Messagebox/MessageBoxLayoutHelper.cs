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

		private const int IconMessageGap = 20;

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
			int width = (MainScreenSize.Width > 0) ? MainScreenSize.Width : MaximumWidth;
			SizeF sizeF = TextMeasurementHelper.MeasureString(Caption, width, ProjectUISettingsCF.TitleFont);
			return (int)sizeF.Width + CaptionLabelBounds.Left;
		}

		private int GetMaximumWindowWidth()
		{
			int num = GetCaptionWidth();
			int val = Math.Max(MaximumWidth, num);
			Size mainScreenSize;
			int num2;
			if (MainScreenSize.Width > 0 && val > 0)
			{
				mainScreenSize = MainScreenSize;
				num2 = Math.Min(mainScreenSize.Width, val);
			}
			else
			{
				mainScreenSize = MainScreenSize;
				num2 = Math.Max(mainScreenSize.Width, val);
			}
			return num2;
		}

		public Size CalculateWindowSize(string text)
		{
			int num = HasIcon ? (LeftMargin + LeftIconMargin + IconBounds.Width + RightIconMargin) : LeftMargin;
			if (!HasIcon)
			{
				captionLabelBounds.X = num;
			}
			int num2 = GetMaximumWindowWidth();
			int captionWidth = Math.Min(CaptionLabelBounds.Width + CaptionLabelBounds.Left, num2);
			int val = num2 - RightMargin - num;
			Size size = MeasureMessageText(text, val);
			Size size2 = GetButtonBarSize();
			int num3 = num + size.Width + RightMargin;
			int num4 = LeftMargin + size2.Width + RightMargin;
			int val2 = Math.Max(Math.Max(num3, num4), captionWidth);
			if (val2 % 2 != 0)
			{
				val2++;
			}
			int num5 = TopMargin + CaptionLabelBounds.Height + CaptionLabelBottomMargin + size.Height + IconMessageGap + size2.Height + BottomMargin;
			Size mainScreenSize = MainScreenSize;
			int val3 = Math.Max(MaximumHeight, mainScreenSize.Height);
			int num6 = Math.Min(num5, val3);
			Size result = new Size(Math.Min(val2, num2), num6);
			int num7 = num6 - BottomMargin - size2.Height;
			UpdateIconBounds(CaptionLabelBounds.Bottom + CaptionLabelBottomMargin, num7);
			UpdateMessageTextBounds(num, size.Width, num7);
			return result;
		}

		private void UpdateIconBounds(int spaceTop, int spaceBottom)
		{
			iconBounds.Y = spaceTop + (spaceBottom - spaceTop) / 2 - iconBounds.Height / 2;
		}

		private void UpdateMessageTextBounds(int left, int right, int spaceBottom)
		{
			messageTextBounds.X = left;
			Rectangle captionLabelBounds = CaptionLabelBounds;
			messageTextBounds.Y = TopMargin + captionLabelBounds.Height + CaptionLabelBottomMargin;
			messageTextBounds.Height = spaceBottom;
			messageTextBounds.Width = right;
		}

		public Size MeasureMessageText(string text, int availableWidth)
		{
			if (string.IsNullOrEmpty(text))
			{
				return Size.Empty;
			}
			ModifiedText = text;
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
			string val = text;
			StringBuilder stringBuilder = new StringBuilder();
			var textWithLineBreak2 = default(string);
			bool flag = default(bool);
			bool hasMore = default(bool);
			do
			{
				int num = FindLineBreakPosition(val, font, availableWidth);
				string text2 = val.Substring(0, num);
				flag = (text2.Length > 0 && text2[text2.Length - 1] == '\n');
				stringBuilder.Append(text2);
				val = val.Substring(num, val.Length - num);
				hasMore = num > 0 && !string.IsNullOrEmpty(val);
				if (hasMore && !flag)
				{
					stringBuilder.Append("\n");
				}
			}
			while (hasMore);
			Size size = Size.Empty;
			if (!string.IsNullOrEmpty(val))
			{
				textWithLineBreak2 = text;
				size = new Size(availableWidth, 30);
			}
			else
			{
				textWithLineBreak2 = stringBuilder.ToString();
				availableWidth = (int)(availableWidth / WidthScaleFactor);
				size = MeasureText(textWithLineBreak2, availableWidth, font);
			}
			textWithLineBreak = textWithLineBreak2;
			return size;
		}

		private static int FindLineBreakPosition(string text, Font font, int maxWidth)
		{
			int num = text.Length;
			Size empty = Size.Empty;
			int num2 = 0;
			while (num2 <= num)
			{
				int num3 = GetMiddle(num2, num);
				string text2 = text.Substring(0, num3);
				empty = MeasureText(text2, maxWidth, font);
				if (empty.Width > maxWidth)
				{
					num = num3 - 1;
				}
				else if (empty.Width < maxWidth)
				{
					num2 = num3 + 1;
				}
				else
				{
					return AdjustToWordBoundary(num3, text);
				}
			}
			return AdjustToWordBoundary(GetMiddle(num2, num), text);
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
			int num = text.LastIndexOf('\n', pos, pos - 1);
			if (num < 0)
			{
				num = text.LastIndexOf(' ', pos, pos - 1);
			}
			num++;
			if (num != 0 && num < pos)
			{
				return num;
			}
			return pos;
		}

		private static Size MeasureText(string text, int maxWidth, Font font)
		{
			return TextMeasurementHelper.MeasureString(text, font).ToSize();
		}

		private Size GetButtonBarSize()
		{
			int height = 40;
			return new Size(NumberOfButtons * (97 + ButtonSpacing) - ButtonSpacing, height);
		}
	}
}
