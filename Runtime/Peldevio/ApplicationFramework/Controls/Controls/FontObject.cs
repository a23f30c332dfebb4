/*
 * Holds the font and text-alignment settings for text controls and builds a new Font on every read
 * of Font. A font is created from the family, the pixel size and the style flags. If creation
 * throws ArgumentException, it switches to Tahoma and retries. Horizontal alignment is stored as
 * an enum, parsed case-insensitively with a cache shared by all instances. Vertical alignment is
 * kept as a string and mapped only when StringFormat is built. Changes to family or size set
 * m_FontChanged, which EndInit clears.
 */
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Designer;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	public class FontObject : BaseObject, ISupportInitialize, IFontObject
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(FontObject));

		/// <summary>
		/// Keyed by the exact input string, so "center" and "Center" are separate entries that map
		/// to the same value.
		/// </summary>
		private static readonly IDictionary<string, HorizontalAlignment> horizontalAlignmentCache = new Dictionary<string, HorizontalAlignment>();

		protected HorizontalAlignment m_TextHorizontalAlignment = HorizontalAlignment.Left;
		protected bool m_FontChanged = false;

		#region Private Fields

		private string m_FontFamily = null;
		private int m_FontSize;
		private bool m_Bold = false;
		private bool m_Italic = false;
		private bool m_Underline = false;

		private string textVerticalAlignment;
		#endregion

		public FontObject()
		{
			// The FontFamily setter sees null change to "Tahoma" and sets m_FontChanged. The size
			// is written to the field directly, which skips clamping and Invalidate.
			TextVerticalAlignment = "Top";
			FontFamily = "Tahoma";
			m_FontSize = 11;
			Bold = false;
			Italic = false;
			Underline = false;
		}

		#region IFontObject interface implementation

		[PeldevioDefaultValue("Tahoma")]
		public string FontFamily
		{
			get { return m_FontFamily; }
			set
			{
				if (m_FontFamily == value)
					return;

				m_FontFamily = value;
				m_FontChanged = true;
			}
		}

		public int FontSizePixels
		{
			get { return m_FontSize; }
			set
			{
				// Equality is checked before clamping, so with a current size of 128, setting 200
				// still clamps to 128, flags a change and invalidates. A value of 3 becomes 6.
				if (value == m_FontSize)
					return;

				// font size > 128 causes problems on windows mobile
				if (value > 128)
					m_FontSize = 128;
				// font size < 6 causes problems with rendering
				else if (value < 6)
					m_FontSize = 6;
				else
					m_FontSize = value;

				m_FontChanged = true;

				Invalidate();
			}
		}
		/// <summary>
		/// The style flags only store their value; unlike family and size, they set no change flag
		/// and do not invalidate.
		/// </summary>
		[PeldevioDefaultValue(false)]
		public bool Bold
		{
			get { return m_Bold; }
			set { m_Bold = value; }
		}
		[PeldevioDefaultValue(false)]
		public bool Italic
		{
			get { return m_Italic; }
			set { m_Italic = value; }
		}
		[PeldevioDefaultValue(false)]
		public bool Underline
		{
			get { return m_Underline; }
			set { m_Underline = value; }
		}

		protected Font Font
		{
			// Each read creates a font through CreateFontSafe, so callers that read Font several
			// times get separate instances.
			get { return CreateFontSafe(); }
		}


		protected Font CreateFontSafe()
		{
			Font font;
			try
			{
				font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, Bold, Italic, Underline);
			}
			catch (ArgumentException argumentException)
			{
				log.Debug(string.Format("Failed to create font, {0}. Creating default font, {1}.", FontFamily, "Tahoma"), argumentException);
				// This goes through the setter, so later reads use Tahoma directly and
				// m_FontChanged is set. The retry is not caught, so a second failure propagates.
				FontFamily = "Tahoma";
				font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, Bold, Italic, Underline);
			}
			return font;
		}

		#endregion

		#region ITextObject interface implementation

		[PeldevioDefaultValue("Left")]
		public virtual string TextHorizontalAlignment
		{
			// Returns the enum name, so a value set as "center" reads back as "Center".
			get { return m_TextHorizontalAlignment.ToString(); }
			set
			{
				try
				{
					// A null value makes ContainsKey throw, and an unknown name makes Enum.Parse
					// throw. Both are caught and give Left. Failed names are not cached, so they
					// are parsed again on each assignment.
					if (!horizontalAlignmentCache.ContainsKey(value))
					{
						m_TextHorizontalAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), value, true);
						horizontalAlignmentCache.Add(value, m_TextHorizontalAlignment);
					}
					else
					{
						m_TextHorizontalAlignment = horizontalAlignmentCache[value];
					}
				}
				catch (Exception)
				{
					m_TextHorizontalAlignment = HorizontalAlignment.Left;
				}
			}
		}

		[PeldevioDefaultValue("Top")]
		public virtual string TextVerticalAlignment
		{
			get { return textVerticalAlignment; }
			set { textVerticalAlignment = value; }
		}

		protected virtual StringFormat StringFormat
		{
			get
			{
				// A new StringFormat with NoWrap is built on each read.
				StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);

				switch (m_TextHorizontalAlignment)
				{
					case HorizontalAlignment.Center:
						stringFormat.Alignment = StringAlignment.Center;
						break;
					case HorizontalAlignment.Right:
						stringFormat.Alignment = StringAlignment.Far;
						break;
					case HorizontalAlignment.Left:
						stringFormat.Alignment = StringAlignment.Near;
						break;
					default:
						stringFormat.Alignment = StringAlignment.Near;
						break;
				}

				// The match is case-sensitive: anything other than exactly "Center" or "Bottom",
				// including "Top" and null, aligns near.
				switch (TextVerticalAlignment)
				{
					case "Center":
						stringFormat.LineAlignment = StringAlignment.Center;
						break;
					case "Bottom":
						stringFormat.LineAlignment = StringAlignment.Far;
						break;
					default:
						stringFormat.LineAlignment = StringAlignment.Near;
						break;
				}

				return stringFormat;
			}
		}

		#endregion

		#region ISupportInitialize Members

		protected virtual void BeginInit()
		{ }

		protected virtual void EndInit()
		{
			// Clearing the flag here means changes made during initialization, including the
			// constructor's, are not counted as font changes.
			m_FontChanged = false;
		}

		#endregion

		#region IFontObject Members

		string IFontObject.FontFamily
		{
			get { return FontFamily; }
			set { FontFamily = value; }
		}

		/// <summary>
		/// Forwards to FontSizePixels, so interface callers get the same clamping to the range 6 to
		/// 128.
		/// </summary>
		int IFontObject.FontSize
		{
			get { return FontSizePixels; }
			set { FontSizePixels = value; }
		}

		private string m_InitialFontFamily = null;
		string IFontObject.InitialFontFamily
		{
			get { return m_InitialFontFamily; }
			set
			{
				// Initial values are ignored in design mode and when unchanged.
				if (PeldevioDesignerProperties.IsInDesignMode || m_InitialFontFamily == value)
					return;

				m_InitialFontFamily = value;
			}
		}

		private int m_InitialFontSize;
		int IFontObject.InitialFontSize
		{
			get { return m_InitialFontSize; }
			set
			{
				if (PeldevioDesignerProperties.IsInDesignMode || m_InitialFontSize == value)
					return;

				m_InitialFontSize = value;
			}
		}

		#endregion

		/// <summary>
		/// Explicit members forward to the protected virtual methods, so subclasses can override
		/// the initialization steps.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			BeginInit();
		}

		void ISupportInitialize.EndInit()
		{
			EndInit();
		}
	}
}
