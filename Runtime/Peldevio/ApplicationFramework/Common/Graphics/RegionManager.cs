using System;
using System.Drawing;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
	/// <summary>
	/// Manages the creation and disposal of Win32 regions for Peldevio applications that are
	/// using translucency within user interfaces.  This class is used for creating drawable regions,
	/// and then passing them to the SetWindowRgn function.  These drawable regions contain
	/// opaque pixels (by default).
	/// 
	/// If there becomes a need to create other region types, then this class should support that need,
	/// or a new class should be created to do so.  One such example would be regions that contain
	/// translucent pixels to compose a shadow effect around the edge of an object.
	/// http://forums.microsoft.com/MSDN/ShowPost.aspx?PostID=98507&SiteID=1
	/// </summary>
	public class RegionManager : IDisposable
	{
		#region Public Methods

		public RegionManager()
		{
			m_native = ServiceContainerCF.GetService<INativeAPI>();
		}

		public int ShadowPixelOffset => SHADOW_PIXEL_OFFSET;

		/// <summary>
		/// Gets the rectangle that this instance is managing the regions for.
		/// </summary>
		public Rectangle ClientRectangle
		{
			get{return m_clientRectangle;}
		}

		/// <summary>
		/// Updates the regions stored within this instance based upon the new input rectangle, and
		/// applies the resulting window region to the given window.
		/// </summary>
		/// <param name="windowHandle">Window to have regions set on</param>
		/// <param name="rectangle">Rectangle that serves as region base</param>
		public void UpdateRegions(IntPtr windowHandle, Rectangle rectangle)
		{
			DeleteAllObjects();

			m_clientRectangle = rectangle;
			m_clientRectangle.Width -= SHADOW_PIXEL_OFFSET;
			m_clientRectangle.Height -= SHADOW_PIXEL_OFFSET;

			m_windowRegionRect = rectangle;
			m_windowRegionRect.X += SHADOW_PIXEL_OFFSET;
			m_windowRegionRect.Y += SHADOW_PIXEL_OFFSET;
			m_windowRegionRect.Width -= SHADOW_PIXEL_OFFSET;
			m_windowRegionRect.Height -= SHADOW_PIXEL_OFFSET;

			m_windowRegion = m_native.CreateRectRgn(0, 0, 0, 0);

			m_clientRegion = CreateRegion(m_clientRectangle);
			m_shadowRegionRect = CreateRegion(m_windowRegionRect);	//shadow area only rectangle

			m_native.CombineRgn(m_windowRegion, m_clientRegion, m_shadowRegionRect, CombineRgnStyles.OR);

			m_native.SetWindowRgn(windowHandle, m_windowRegion, true );		 	
		}

		private readonly int[] m_cornerOffsets = new[] { 7, 5, 3, 2, 1, 1, 1 };
		private const int SHADOW_PIXEL_OFFSET = 4;

		/// <summary>
		/// When the shadow is done in hardware, we need to specify the bounds of the 
		/// the window in the 4 corners where the shadow forces us to render which pixels
		/// should be visible, and which ones shouldn't. 
		/// 
		/// A proper solution would have a single pixel wide 7-pixel long diagonal line
		/// drawn specifically using hLine and vLine, as well as the .bmp width/height
		/// in mind, but this solution suffices for now, where we split it up into seven
		/// histograms of sorts.
		/// </summary>
		private int CornerOffsetColumnTotal
		{
			get
			{
				return (m_cornerOffsets.Max() * 2);
			}
		}

		/// <summary>
		/// Gets the number of offset cells.  This value is then mutliplied by two in order
		/// to get the two offsets (top and bottom).
		/// </summary>
		private int CornerOffsetRowTotal
		{
			get
			{
				return (m_cornerOffsets.Length * 2);
			}
		}

		/// <summary>
		/// Deletes the given region, if there is one.
		/// </summary>
		/// <param name="region"></param>
		private void CleanupRegion(IntPtr region)
		{
			if (region == IntPtr.Zero)
				return;

			// if we've made it this far, clean up
			m_native.DeleteObject(region);
		}

		/// <summary>
		/// Returns a new region holding the part of the shadow area that lies outside the client region.
		/// </summary>
		/// <returns></returns>
		public IntPtr CreateShadowDrawingRegion()
		{
			if (m_shadowRegionRect == IntPtr.Zero)
				return IntPtr.Zero;

			if (m_clientRegion == IntPtr.Zero)
				return IntPtr.Zero;

			IntPtr regionHandle = m_native.CreateRectRgn(0, 0, 0, 0);
			IntPtr returnHandle = m_native.CreateRectRgn(0, 0, 0, 0);

			m_native.CombineRgn(regionHandle, m_clientRegion, m_shadowRegionRect, CombineRgnStyles.XOR);
			m_native.CombineRgn(returnHandle, regionHandle, m_shadowRegionRect, CombineRgnStyles.AND);

			m_native.DeleteObject(regionHandle);
			return returnHandle;


		}

		public void DeleteObject(IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return;

			m_native.DeleteObject(handle);
		}

		/// <summary>
		/// Given a rectangle, this returns a region.
		/// </summary>
		/// <param name="rectangle">Rectangle to convert</param>
		/// <returns>Region</returns>
		public IntPtr CreateRegion(Rectangle rectangle)
		{
			if (rectangle.Width < CornerOffsetColumnTotal)
				return IntPtr.Zero; // rectangle too small to be processed

			if (rectangle.Height < CornerOffsetRowTotal)
				return IntPtr.Zero;

			#region Inset Trimming
			// the corner rows are inset by the corner offsets, the biggest inset being the
			// outermost row, at the top and at the bottom of the rectangle
			IntPtr topRegion = CutPreTopRegion(rectangle);
			IntPtr bottomRegion = CutPreBottomRegion(rectangle);
			#endregion

			// the middle part, between the corner rows
			IntPtr outerRegion = CreateRoundedRegion(rectangle);

			// combine the corner rows with the middle part
			m_native.CombineRgn(outerRegion, outerRegion, topRegion, CombineRgnStyles.OR);
			m_native.CombineRgn(outerRegion, outerRegion, bottomRegion, CombineRgnStyles.OR);

			// clean up the memory associated
			m_native.DeleteObject(topRegion);
			m_native.DeleteObject(bottomRegion);

			return outerRegion;
		}

		/// <summary>
		/// Returns a region that has been cut away from the top.
		/// </summary>
		/// <param name="rectangle"></param>
		/// <returns></returns>
		private IntPtr CutPreTopRegion(Rectangle rectangle)
		{ 
			IntPtr topRectangle = System.IntPtr.Zero;

			for (int i = 0; i < m_cornerOffsets.Length; i++)
			{
				int rectangleLeft = rectangle.Left + m_cornerOffsets[i];
				int rectangleTop = rectangle.Top + i;
				int rectangleRight = rectangle.Left + rectangle.Width - m_cornerOffsets[i];
				int rectangleBottom = rectangle.Top + i + 1;

				topRectangle = AddRectangleRegion(topRectangle, rectangleLeft, rectangleTop, rectangleRight, rectangleBottom);
			}

			return topRectangle;
		}

		/// <summary>
		/// Returns a region that has been cut away from the bottom.
		/// </summary>
		/// <param name="rectangle"></param>
		/// <returns></returns>
		private IntPtr CutPreBottomRegion(Rectangle rectangle)
		{ 
			IntPtr bottomRectangle = System.IntPtr.Zero;

			for (int i = 0; i < m_cornerOffsets.Length; i++)
			{
				int rectangleLeft =  rectangle.Left + m_cornerOffsets[i];
				int rectangleTop = rectangle.Bottom - i;
				int rectangleRight =  rectangle.Left + rectangle.Width - m_cornerOffsets[i];
				int rectangleBottom = rectangle.Bottom - i - 1;

				bottomRectangle = AddRectangleRegion(bottomRectangle, rectangleLeft, rectangleTop, rectangleRight, rectangleBottom);
			}

			return bottomRectangle;
		}
		#endregion Public Methods

		#region Private Methods
		

		private void DeleteAllObjects()
		{ 
			CleanupRegion(m_windowRegion);
			m_windowRegion = System.IntPtr.Zero;
			CleanupRegion(m_clientRegion);
			m_clientRegion = System.IntPtr.Zero;
			CleanupRegion(m_shadowRegionRect);
			m_shadowRegionRect = System.IntPtr.Zero;

		}
		
		private IntPtr CreateRoundedRegion(Rectangle rectangle)
		{
			return m_native.CreateRectRgn(rectangle.Left, TopOffset + rectangle.Top, rectangle.Right, rectangle.Bottom - BottomOffset);
		}

		private IntPtr AddRectangleRegion(IntPtr currentRegion, int regionLeft, int regionTop, int regionRight, int regionBottom)
		{
			IntPtr tempRegion = m_native.CreateRectRgn(regionLeft, regionTop, regionRight, regionBottom);

			if (currentRegion == System.IntPtr.Zero)
				return tempRegion;

			m_native.CombineRgn(currentRegion, currentRegion, tempRegion, CombineRgnStyles.OR);

			m_native.DeleteObject(tempRegion);

			return currentRegion;
		}

		protected virtual void Dispose()
		{
			DeleteAllObjects();
		}

		void IDisposable.Dispose()
		{
		}
		#endregion Private Methods

		#region Public Properties
		public int TopOffset => m_cornerOffsets.Length;

		public int BottomOffset => m_cornerOffsets.Length;

		#endregion Public Properties

		#region Private Data
		private Rectangle m_windowRegionRect;
		private Rectangle m_clientRectangle;
		private readonly INativeAPI m_native;

		private IntPtr m_windowRegion = System.IntPtr.Zero;
		private IntPtr m_shadowRegionRect = System.IntPtr.Zero;
		private IntPtr m_clientRegion = System.IntPtr.Zero;
		#endregion Private Data
	}
}
