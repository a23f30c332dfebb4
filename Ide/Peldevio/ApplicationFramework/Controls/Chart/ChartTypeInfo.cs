using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Media;
using ImageSource = System.Windows.Media.ImageSource;
using Peldevio.ApplicationFramework.Common;
using WpfBitmap = System.Windows.Media.Imaging.BitmapImage;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
	/// <summary>
	/// Class represents Chart Type.
	/// </summary>
	public class ChartTypeInfo
	{
		/// <summary>
		/// Holds the cached image; it is set only by the Image getter.
		/// </summary>
		private ImageSource m_Image;

		#region ctors

		/// <summary>
		/// Creates instance of ChartTypeInfo class.
		/// </summary>
		/// <param name="chartStyle">Chart type.</param>
		public ChartTypeInfo(ChartType chartStyle)
		{
			ChartStyle = chartStyle;
		}

		#endregion


		#region properties

		/// <summary>
		/// Gets or sets chart type.
		/// </summary>
		public ChartType ChartStyle { get; set; }

		/// <summary>
		/// Gets or sets user friendly name of this chart type.
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets uri to local disk image.
		/// </summary>
		public Uri ImageUri { get; set; }

		/// <summary>
		/// Gets a value <see cref="ImageSource"/> of chart type.
		/// </summary>
		public ImageSource Image
		{
			get
			{
				// The image is loaded only once, on first read, and cached; a null ImageUri leaves
				// it null and the load is retried on each later read.
				if (m_Image == null)
					if (ImageUri != null)
					{
						// Image loading happens on first access, so a bad or missing file surfaces
						// as an exception here, not when the object is constructed.
						m_Image = new WpfBitmap(ImageUri);
					}
				return m_Image;
			}
		}
		#endregion
	}
}
