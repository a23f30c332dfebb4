/*
 * Describes a font by family name, pixel size and bold/italic/underline flags, with each public
 * setter going through SetAndFirePropertyChanged so edits raise property-change notifications. The
 * same values are exposed read-only through IFontSettings. Copies can be made with the copy
 * constructor or through ICloneable, which forwards to a virtual shallow Clone.
 */
using System;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
	[PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.ProjectConfiguration.FontSettingsTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	public class FontSettings : NotifyPropertyChangedCF, IFontSettings, ICloneable
	{
		private bool bold;
		private bool italic;
		private bool underline;
		private string familyName;

		private int sizePixels;

		[PeldevioCategory("Appearance")]
		[DefaultValue("Tahoma")]
		public string FamilyName
		{
			get
			{
				return familyName;
			}
			set
			{
                SetAndFirePropertyChanged(nameof(FamilyName), ref familyName, value);
			}
		}

		[PeldevioCategory("Appearance")]
		[DefaultValue(14)]
		public int SizePixels
		{
			get
			{
				return sizePixels;
			}
			set
			{
                SetAndFirePropertyChanged(nameof(SizePixels), ref sizePixels, value);
			}
		}

		[PeldevioCategory("Appearance")]
		[DefaultValue(false)]
		public bool Bold
		{
			get
			{
				return bold;
			}
			set
			{
                SetAndFirePropertyChanged(nameof(Bold), ref bold, value);
			}
		}

		[PeldevioCategory("Appearance")]
		[DefaultValue(false)]
		public bool Italic
		{
			get
			{
				return italic;
			}
			set
			{
                SetAndFirePropertyChanged(nameof(Italic), ref italic, value);
			}
		}

		[PeldevioCategory("Appearance")]
		[DefaultValue(false)]
		public bool Underline
		{
			get
			{
				return underline;
			}
			set
			{
                SetAndFirePropertyChanged(nameof(Underline), ref underline, value);
			}
		}

		/// <summary>
		/// The default constructor assigns through the property setters and starts with an empty
		/// family name and a size of 14 pixels.
		/// </summary>
		public FontSettings()
		{
			FamilyName = string.Empty;
			SizePixels = 14;
		}

		/// <summary>
		/// The copy constructor writes the backing fields directly, so no change notification is
		/// raised for the copied values; a null argument throws NullReferenceException.
		/// </summary>
		public FontSettings(FontSettings other)
		{
			bold = other.Bold;
			italic = other.Italic;
			underline = other.Underline;
			familyName = other.FamilyName;
			sizePixels = other.SizePixels;
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy, but every font field is a value type or an
		/// immutable string, so later edits to the clone's font values do not affect the source.
		/// </summary>
		protected virtual object Clone()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			// Each set flag adds its own trailing separator, so family "Arial", size 12 with only
			// Bold set gives "Arial, 12pix, Bold, ".
			return string.Format("{0}, {1}pix, {2}{3}{4}", FamilyName, SizePixels, (Bold ? "Bold, " : ""), (Italic ? "Italic, " : ""), (Underline ? "Underline" : ""));
		}

		/// <summary>
		/// The explicit ICloneable implementation forwards to the protected virtual Clone, so a
		/// derived class can change cloning by overriding that one method.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// The explicit IFontSettings members only read the public properties and give interface
		/// callers a getter-only view.
		/// </summary>
		string IFontSettings.FamilyName
		{
			get
			{
				return FamilyName;
			}
		}

		int IFontSettings.SizePixels
		{
			get
			{
				return SizePixels;
			}
		}

		bool IFontSettings.Bold
		{
			get
			{
				return Bold;
			}
		}

		bool IFontSettings.Italic
		{
			get
			{
				return Italic;
			}
		}

		bool IFontSettings.Underline
		{
			get
			{
				return Underline;
			}
		}
	}
}
