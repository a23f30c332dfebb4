using System;
using System.Diagnostics;
using System.Drawing;
using log4net;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
	using Graphics = System.Drawing.Graphics;

	/// <summary>
	/// Represents a bitmap image that can be resized by using a nine-slice technique. This allows a strict set of rules
	/// to be defined for splitting a single bitmap into nine discrete regions. This class can also construct its bitmap
	/// from 9 sub images that have been already been split.
	/// </summary>
	public class NineSliceBitmap
	{
		#region Public Methods, and Properties

		public NineSliceBitmap(Bitmap bitmap)
		{
			AllMargins = 0;
			m_singleBitmap = bitmap;
		}

		public NineSliceBitmap(Bitmap[] sliceBitmaps)
		{
			AllMargins = 0;
			m_sliceBitmaps = sliceBitmaps;
		}

		/// <summary>
		/// Gets or sets the left margin portion of the bitmap define by this instance.
		/// </summary>
		public int LeftMargin
		{
			get { return m_leftMargin; }
			set { m_leftMargin = Math.Max(0, value); }
		}

		/// <summary>
		/// Gets or sets the top margin portion of the bitmap defined by this instance.
		/// </summary>
		public int TopMargin
		{
			get { return m_topMargin; }
			set { m_topMargin = Math.Max(0, value); }
		}

		/// <summary>
		/// Gets or sets the right margin portion of the bitmap defined by this instance.
		/// </summary>
		public int RightMargin
		{
			get { return m_rightMargin; }
			set { m_rightMargin = Math.Max(0, value); }
		}

		/// <summary>
		/// Gets or sets the bottom margin portion of the bitmap defined by this instance.
		/// </summary>
		public int BottomMargin
		{
			get { return m_bottomMargin; }
			set { m_bottomMargin = Math.Max(0, value); }
		}

		/// <summary>
		/// An explicit wrapper for setting all four margins to the same value.
		/// </summary>
		public int AllMargins
		{
			set
			{
				LeftMargin = TopMargin = RightMargin = BottomMargin = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="Bitmap"/> that has been scaled to the specified target <see cref="Size"/>.
		/// </summary>
		public Bitmap Scale(Size targetSize)
		{
			//guard against wacky target sizes
			while (targetSize.Width < LeftMargin + RightMargin)
			{
				targetSize.Width = LeftMargin + RightMargin;
			}

			while (targetSize.Height < BottomMargin + TopMargin)
			{
				targetSize.Height = BottomMargin + TopMargin;
			}

			if (m_singleBitmap != null)
				return ScaleBySource(targetSize);

			// we should either have a single bitmap, or 9 bitmaps
			if ((m_sliceBitmaps == null) || (m_sliceBitmaps.Length != 9))
			{
				return null;
			}

			return ScaleByTarget(targetSize);
		}

        /// <summary>
        /// This is a variant on ScaleBySource that builds the output image from 9 sub images
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private Bitmap ScaleByTarget(Size size)
        {
            Bitmap tmp;
            tmp = new Bitmap(size.Width, size.Height);

            int[] columns = SizeColumns(size.Width);
            int[] rows = SizeRows(size.Height);
            
            using (Graphics graph = Graphics.FromImage(tmp))
            {
				using (Brush backgroundBrush = new SolidBrush(Color.Fuchsia))
				{
					graph.FillRectangle(backgroundBrush, new Rectangle(0, 0, size.Width, size.Height));

				}
				Rectangle target = new Rectangle(0, 0, 0, 0);
                Rectangle source = new Rectangle(0, 0, 0, 0);

                int slice = 0;
                int row = 0;

                while (row < rows.Length)
                {

                    if (rows[row] > 0)
                    {
                        target.Height = rows[row];
                        target.X = 0;
                        int column = 0;
                        while (column < columns.Length)
                        {
                            if (columns[column] > 0)
                            {
                                target.Width = columns[column];
                                source.Width = m_sliceBitmaps[slice].Width;
                                source.Height = m_sliceBitmaps[slice].Height;

                                // sometimes the GDIplus libraries do not scale the images
                                // correctly, this is a work-around to do the scaling using singular shots
                                DrawImageTiled(graph, m_sliceBitmaps[slice], target, source);

                                target.X += target.Width;
                            }

                            column++;
                            slice++;
                        }

                        target.Y += target.Height;
                    }

                    row++;
                }
            }

            return (tmp);
        }

        /// <summary>
        /// Scales the bitmap given one source image to an image with the target size.
        /// </summary>
        /// <param name="size">The size to be scaled to</param>
        /// <returns>the resulting image</returns>
        private Bitmap ScaleBySource(Size size)
        {
		    var _logger = LogManager.GetLogger(typeof(NineSliceBitmap));

		    var watch = new Stopwatch();
			watch.Start();
         
            Bitmap tmp;
			tmp = new Bitmap(size.Width, size.Height);

            int[] targetColumns = SizeColumns(size.Width);
            int[] targetRows = SizeRows(size.Height);
            
            int[] columns = SizeColumns(m_singleBitmap.Width);
            int[] rows = SizeRows(m_singleBitmap.Height);

			using (Graphics graph = Graphics.FromImage(tmp))
			using (Brush backgroundBrush = new SolidBrush(Color.Fuchsia))
			{
				graph.FillRectangle(backgroundBrush, new Rectangle(0, 0, size.Width, size.Height));

                Rectangle target = Rectangle.Empty;
                Rectangle source = Rectangle.Empty;
                int row = 0;

                while (row < rows.Length)
                {
                    target.Height = targetRows[row];
                    source.Height = rows[row];

                    if (target.Height > 0)
                    {
                        source.X = 0;
                        target.X = 0;

                        int column = 0;
                        while (column < columns.Length)
                        {
                            target.Width = targetColumns[column];
                            source.Width = columns[column];

                            if (target.Width > 0)
                            {
                                DrawImageTiled(graph, m_singleBitmap, target, source);

                                source.X += source.Width;
                                target.X += target.Width;
                            }

                            column++;
                        }

                        target.Y += target.Height;
                        source.Y += source.Height;
                    }

                    row++;
                }
            }
             
			watch.Stop();
            
            return (tmp);

        }

        /// <summary>
        /// Workaround for the graph not scaling DrawImage methods correctly, we'll do it manually
        /// with this.
        /// </summary>
        /// <param name="graphics">the graphics method to use</param>
        /// <param name="image">The image to draw</param>
        /// <param name="target">The target region to use for drawing</param>
        /// <param name="source">The source region of the image that is repeated over the target</param>
        public void DrawImageTiled(Graphics graphics, Image image, Rectangle target, Rectangle source)
        {
         
            //repeat the source region across the target region, clipping the last tile
            //in each row and column to the target bounds
            Rectangle tale = Rectangle.Empty;
                                    
            for (tale.Y = target.Y; tale.Y < (target.Y + target.Height); tale.Y += source.Height)
            {
                for (tale.X = target.X; tale.X < (target.X + target.Width); tale.X += source.Width)
                {
                    tale.Width = Math.Min(source.Width, target.Right - tale.X);
                    tale.Height = Math.Min(source.Height, target.Bottom - tale.Y);

                    graphics.DrawImage(image, tale, new Rectangle(source.X, source.Y, tale.Width, tale.Height), GraphicsUnit.Pixel);
                }
            }	
        }

		#endregion Public Methods, and Properties

		#region Private Methods and Data

		/// <summary>
		/// Returns an array containing column-widths based off of current margin values and the given
		/// length.
		/// </summary>
		/// <param name="length"></param>
		/// <returns></returns>
		private int[] SizeColumns(int length)
		{  
			if (length <= LeftMargin + RightMargin)
			{
				throw new Exception("Bitmap is too small to be scaled to length.");
			}

			int[] parameters = { LeftMargin, length - (LeftMargin + RightMargin), RightMargin };
			return parameters;
		}

		/// <summary>
		/// Returns an array of column-heights based off of current margin values and the given
		/// length.
		/// </summary>
		/// <param name="length"></param>
		/// <returns></returns>
		private int[] SizeRows(int length)
		{              
			if (length <= TopMargin + BottomMargin)
			{
				throw new Exception("Bitmap is too small to be scaled to length.");
			}
			
			int[] parameters = { TopMargin, length - (TopMargin + BottomMargin), BottomMargin };
			return parameters;
		}

		private readonly Bitmap m_singleBitmap;
        private readonly Bitmap[]  m_sliceBitmaps;
		private int m_leftMargin;
		private int m_topMargin;
		private int m_rightMargin;
		private int m_bottomMargin;
		#endregion Private Methods and Data
	}

}
