/*
 * A symbol control that picks a bitmap by mapping the numeric Value through symbol intervals,
 * falling back to the fixed SymbolName when no intervals exist. Changing Value, the mapper or
 * LockAspectRatio calls Refresh. Refresh resolves the matching item, closes the previously opened
 * bitmap through the symbol service and clears the cache. CurrentBitmap then reopens a bitmap
 * lazily on its next read. ImageRectangle sizes that bitmap and centres it inside the control's
 * rectangle.
 */
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
	public class SymbolCF : SymbolBaseCF
	{
		private SymbolIntervalMapper _intervalMapper;

		private double _value;

		private bool m_lockAspectRatio;

		/// <summary>
		/// Bitmap opened from SymbolService; RequestType closes it and nulls it, and CurrentBitmap
		/// reopens it on demand.
		/// </summary>
		private INativeBitmap m_currentBitmap;

		private IMultiSymbolItem m_currentItem;

		public SymbolCF()
		{
			m_lockAspectRatio = true;
		}

		public IMultiSymbolItem CurrentSymbolItem
		{
			get
			{
				return m_currentItem;
			}
			private set
			{
				m_currentItem = value;
			}
		}

		public SymbolIntervalMapper SymbolIntervalMapper
		{
			get
			{
				// Also recreates an empty mapper after null is assigned, so the getter never
				// returns null.
				if (_intervalMapper == null)
				{
					_intervalMapper = new SymbolIntervalMapper();
				}
				return _intervalMapper;
			}
			set
			{
				_intervalMapper = value;
				Refresh();
			}
		}

		protected override object OptimizedValue
		{
			get
			{
				return Value;
			}
			set
			{
				// Input that cannot be converted becomes negative infinity instead of throwing,
				// because InvalidCastException and FormatException are swallowed.
				double doubleValue = double.NegativeInfinity;
				try
				{
					doubleValue = Convert.ToDouble(value);
				}
				catch (InvalidCastException)
				{
				}
				catch (FormatException)
				{
				}
				Value = doubleValue;
			}
		}

		[PeldevioBindable(PeldevioBindingDirection.OneWay), PeldevioDefaultValue(0)]
		public double Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
				Refresh();
			}
		}

		internal void SetRectageInternal(Rectangle rectangle)
		{
			m_Rectangle = rectangle;
		}

		protected override void Refresh()
		{
			// The new item is resolved before the base refresh, so any read of CurrentBitmap
			// during it reopens from the new item.
			RequestType(_value);
			base.Refresh();
		}

		protected override Rectangle ImageRectangle
		{
			get
			{
				INativeBitmap bitmap = CurrentBitmap;
				if (bitmap == null)
				{
					return Rectangle;
				}
				Size size;
				// Example: a 100x50 rectangle at (0,0) with a 40x20 bitmap and no Stretch keeps
				// 40x20, giving x = (100-40)/2 = 30 and y = 15.
				if (!Stretch && isBitmapSmallerThanRectangle())
				{
					size = new Size(bitmap.Width, bitmap.Height);
				}
				else if (LockAspectRatio)
				{
					size = ImageSizeHelper.GetImageSizeKeepAspectRatio(bitmap.Width, bitmap.Height, Rectangle.Width, Rectangle.Height, false, false);
				}
				else
				{
					size = new Size(Rectangle.Width, Rectangle.Height);
				}
				Rectangle rectangle = Rectangle;
				// Integer division centres the image, so an odd leftover loses its half pixel.
				int x = rectangle.X + (rectangle.Width - size.Width) / 2;
				int y = rectangle.Y + (rectangle.Height - size.Height) / 2;
				return new Rectangle(x, y, size.Width, size.Height);
			}
		}

		private bool isBitmapSmallerThanRectangle()
		{
			Rectangle rectangle = Rectangle;
			if (rectangle.Width >= CurrentBitmap.Width && rectangle.Height >= CurrentBitmap.Height)
			{
				return true;
			}
			return false;
		}

		private void RequestType(double value)
		{
			IMultiSymbolItem outMappedValue;
			// The boolean result is discarded. Only the out item is used, and it may be null,
			// which the readers below check.
			_ = ((IntervalMapperBase<IMultiSymbolItem, SymbolInterval, SymbolIntervalList, IntervalProvider<SymbolInterval, IMultiSymbolItem>>)SymbolIntervalMapper).GetValue(value, out outMappedValue);
			CurrentSymbolItem = outMappedValue;
			if (SymbolService != null)
			{
				// Closes the old bitmap before dropping the reference; this runs even when the
				// cache is already null.
				SymbolService.CloseSymbol(m_currentBitmap);
			}
			m_currentBitmap = null;
		}

		public override INativeBitmap CurrentBitmap
		{
			get
			{
				if (CurrentSymbolItem != null)
				{
					// A cached bitmap whose handle has become zero is reopened as well.
					if (m_currentBitmap == null || m_currentBitmap.GetHbitmap == IntPtr.Zero)
					{
						m_currentBitmap = SymbolService.GetSymbol(CurrentSymbolItem.SymbolName);
					}
				}
				// Falls back to SymbolName only when nothing is loaded and no intervals are
				// configured.
				if (m_currentBitmap == null && SymbolIntervalMapper.Intervals.Count == 0 && !string.IsNullOrEmpty(SymbolName))
				{
					m_currentBitmap = SymbolService.GetSymbol(SymbolName);
				}
				return m_currentBitmap;
			}
		}

		protected override bool ShouldMakeSymbolTransparent
		{
			get
			{
				if (CurrentSymbolItem != null)
				{
					return CurrentSymbolItem.Transparent;
				}
				if (!string.IsNullOrEmpty(SymbolName))
				{
					return Transparent;
				}
				return false;
			}
		}

		protected override bool IsSymbolTransparent
		{
			get
			{
				if (CurrentSymbolItem != null)
				{
					return SymbolService.IsTransparent(CurrentSymbolItem.SymbolName);
				}
				return base.IsSymbolTransparent;
			}
		}

		public override string SymbolName
		{
			get
			{
				return m_SymbolName;
			}
			set
			{
				m_SymbolName = value;
				// Changes refresh immediately only before initialization is complete.
				if (!IsInitialized)
				{
					Refresh();
				}
			}
		}

		[PeldevioDefaultValue(false)]
		public override bool Transparent
		{
			get
			{
				return m_Transparent;
			}
			set
			{
				if (m_Transparent != value)
				{
					m_Transparent = value;
					if (!IsInitialized)
					{
						Refresh();
					}
				}
			}
		}

		[PeldevioDefaultValue(true)]
		public bool LockAspectRatio
		{
			get
			{
				return m_lockAspectRatio;
			}
			set
			{
				if (value != m_lockAspectRatio)
				{
					m_lockAspectRatio = value;
					Refresh();
				}
			}
		}
		#region IDisposable Members
		/// <summary>
		/// Releases all unmanaged resources being used by this instance and optionally
		/// releases all managed resources.
		/// </summary>
		/// <param name="disposing">If true, releases all managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (SymbolService != null)
				{
					// Releases the cached bitmap only on explicit disposal, not from a finalizer
					// path.
					SymbolService.CloseSymbol(m_currentBitmap);
				}
			}
			base.Dispose(disposing);
		}
		#endregion IDisposable Members
	}
}
