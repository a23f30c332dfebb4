using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	/// <summary>
	/// This converter sets the NeedsUpdating property on the screens in the project file,
	/// and also deletes the bmp/png thumbnails.
	/// </summary>
    [XmlConverterVersion("2.0")]
	public class ScreenImageSizeConverter : XamlConverter
	{
		protected override bool ConvertProject(string folderPath, XDocument document)
		{
			// Only screen entries whose relative path contains the screens directory name are
			// processed.
			var screens =
				from screen in document.Descendants(ScreenManager.ScreensProperty)
				let screenPath = screen.Attribute(XmlConverterManager.RelativePathAttributeName)
				where screenPath != null && screenPath.Value.Contains(ScreenManager.ScreensDirectory)
				select screen;

			foreach (var item in screens)
			{
				var screenImageAttribute = item.Attribute(XmlConverterManager.ImageAttributeName);
				if (screenImageAttribute != null)
				{
					// Both the .bmp and .png thumbnails are deleted, whichever of them exists.
					DeleteThumbnailFile(folderPath, screenImageAttribute);
					// A screen is flagged only if its image value matches a path recorded by
					// ConvertDesigner. Designer files must therefore be converted before the
					// project file, or no screen is flagged.
					SetNeedsUpdatingIfHasScreenExtension(item, screenImageAttribute);
				}
			}

			// The recorded names are cleared after use so they do not carry over into a later
			// project conversion with this converter instance.
			_projectScreensNptOld.Clear();
			return base.ConvertProject(folderPath, document);
		}
		private void DeleteThumbnailFile(string folderPath, XAttribute screenPath)
		{
			// With folderPath "C:\P" and a screens directory "Screens", screensLocation is
			// "C:\P\Screens\". The image value and the extension are then appended to that.
			string screensLocation = string.Format(@"{0}\" + ScreenManager.ScreensDirectory + @"\", folderPath);

			DeleteFileSafe(screensLocation + string.Format("{0}" + ScreenManager.ThumbnailExtensionBmp, screenPath.Value));
			DeleteFileSafe(screensLocation + string.Format("{0}" + ScreenManager.ThumbnailExtensionPng, screenPath.Value));
		}

		/// <summary>
		/// Sets the NeedsUpdating property on the screen element if the screen was recorded
		/// as an old screen by the designer conversion.
		/// </summary>
		private void SetNeedsUpdatingIfHasScreenExtension(XElement screenElement, XAttribute screenImage)
		{
			// Matching is exact string comparison against the designer file paths recorded
			// earlier.
			if (_projectScreensNptOld.Contains(screenImage.Value))
				CreateAttributeIfItNotExistsAndSetValue(
					screenElement, 
					ScreenManager.NeedsUpdatingProperty, 
					true);
		}

		protected override bool ConvertDesigner(string folderPath, XDocument document)
		{
			return ConvertForProjectAndDesigner(document);
		}

		/// <summary>
		/// A list to keep track of the old screens names stored in the project file.
		/// </summary>
		private readonly IList<string> _projectScreensNptOld = new List<string>();

		/// <summary>
		/// Records the designer file path of the screen in the given document.
		/// </summary>
		private bool ConvertForProjectAndDesigner(XDocument document)
		{
			// Only the first ScreenWindow element is recorded. A document without one, or without
			// a designer file path attribute, is reported as unchanged.
			XName typeName = GetFullXamlTypeName(typeof(ScreenWindow));
			XElement screen = document.Descendants(typeName).FirstOrDefault();

			if (screen == null)
				return false;
			if (screen.Attribute(XamlDesignerFilePathAttributeName) == null)
				return false;

			_projectScreensNptOld.Add(
				screen.Attribute(XamlDesignerFilePathAttributeName).Value);

			return true;
		}
	}
}
