/*
 * Wraps layout objects behind a common adapter interface and picks the right adapter for a given
 * object. LayoutObjectAdapterBase declares the layout operations (position, size, rotation, move,
 * resize, value access, offset adjustment) as protected abstract members. It then exposes them to
 * outside callers only through explicit ILayoutObjectAdapter members that forward one-to-one.
 * LayoutObjectAdapterFactory is reached through its lazily created Instance. It maps an object to
 * an adapter by runtime type, then seeds the adapter's AllowChangingBoundProperties from one of
 * two global flags, depending on whether the object sits directly in a Group.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Controls.Layout
{
	#region LayoutObjectAdapterBase Class
	/// <summary>
	/// LayoutObjectAdapterBase Class
	/// </summary>
	public abstract class LayoutObjectAdapterBase : LayoutObjectAdapterBaseCF, ILayoutObjectAdapter, Peldevio.ApplicationFramework.Interfaces.ILayoutObjectAdapterCF
	{
		#region Properties

		/// <summary>
		/// Concrete adapters supply the storage and geometry behind these members; code outside the
		/// class hierarchy can reach them only through the explicit interface members further down.
		/// </summary>
		protected abstract double Right { get; set; }
		protected abstract double Bottom { get; set; }
		protected abstract int ZIndex { get; set; }
		protected abstract double HorizontalCenter { get; set; }
		protected abstract double VerticalCenter { get; set; }
		protected abstract double BoundingWidth { get; set; }
		protected abstract double BoundingHeight { get; set; }
		protected abstract bool AllowChangingBoundProperties { get; set; }
		
		/// <summary>
		/// These are read-only here and stay read-only through the interface, so callers can
		/// inspect the bounding box, offsets and original geometry but cannot assign them.
		/// </summary>
		protected abstract Rect BoundingBox { get; }
		protected abstract Size ScaledSize { get; }
		protected abstract Point Offset { get; }
		protected abstract Point ScaledOffset { get; }
		protected abstract double OriginalLeft { get; }
		protected abstract double OriginalTop { get; }
		protected abstract double OriginalWidth { get; }
		protected abstract double OriginalHeight { get; }
		protected abstract Point TransformOrigin { get; set; }
		protected abstract double RotationAngle { get; set; }

		/// <summary>
		/// Unlike the abstract members, this is a virtual auto-property, so it keeps its own flag
		/// (false until set) unless a subclass overrides it.
		/// </summary>
		protected virtual bool IsResizing { get; set; }

		#endregion

		
		#region Methods

		protected abstract void Resize(double width, double height, Corner fixedCorner);
		protected abstract Size MinimumSize { get; }
		
		protected abstract void Move(double left, double top);
		protected abstract void Move(double left, double top, bool targetAdjustOffsetPosition);
		protected abstract void MoveBy(double left, double top);
		protected abstract void MoveBy(double leftOffset, double topOffset, bool targetAdjustOffsetPosition);

		protected abstract double GetValue(DependencyProperty dependencyProperty);
		protected abstract void SetValue(DependencyProperty dependencyProperty, double value);

		protected abstract bool IsValid();
		protected abstract bool HasDynamics{ get; }

		protected abstract void UpdateLayoutIfNeeded();

		protected abstract double TargetAdjustPosition(double position);
		protected abstract Point TargetAdjustPosition(Point position);
		protected abstract bool TargetAdjustOffsetPositionEnabled { get; }
		protected abstract void TargetAdjustOffsetPosition();
		protected abstract double TargetAdjustOffsetPosition(double position);
		

		public abstract void Translate(double scaleFactorX, double scaleFactorY, double leftOffset, double topOffset, double originalWidth, double originalHeight);
		public abstract Point GetTranslatedPosition(double scaleFactorX, double scaleFactorY, double leftOffset, double topOffset);


		#region ILayoutObjectAdapter Members

		/// <summary>
		/// Inside an explicit interface member, this.Right binds to the protected property above,
		/// not back to the interface member, so the forwarding does not recurse.
		/// </summary>
		double ILayoutObjectAdapter.Right
		{
			get { return this.Right; }
			set { this.Right = value; }
		}

		double ILayoutObjectAdapter.Bottom
		{
			get { return this.Bottom; }
			set { this.Bottom = value; }
		}

		int ILayoutObjectAdapter.ZIndex
		{
			get { return this.ZIndex; }
			set { this.ZIndex = value; }
		}

		double ILayoutObjectAdapter.HorizontalCenter
		{
			get { return this.HorizontalCenter; }
			set { this.HorizontalCenter = value; }
		}

		double ILayoutObjectAdapter.VerticalCenter
		{
			get { return this.VerticalCenter; }
			set { this.VerticalCenter = value; }
		}

		double ILayoutObjectAdapter.BoundingWidth
		{
			get { return this.BoundingWidth; }
			set { this.BoundingWidth = value; }
		}

		double ILayoutObjectAdapter.BoundingHeight
		{
			get { return this.BoundingHeight; }
			set { this.BoundingHeight = value; }
		}

		bool ILayoutObjectAdapter.AllowChangingBoundProperties
		{
			get { return this.AllowChangingBoundProperties; }
			set { this.AllowChangingBoundProperties = value; }
		}

		Rect ILayoutObjectAdapter.BoundingBox
		{
			get { return this.BoundingBox; }
		}

		Size ILayoutObjectAdapter.ScaledSize
		{
			get { return this.ScaledSize; }
		}

		Point ILayoutObjectAdapter.Offset
		{
			get { return this.Offset; }
		}

		Point ILayoutObjectAdapter.ScaledOffset
		{
			get { return this.ScaledOffset; }
		}

		double ILayoutObjectAdapter.OriginalLeft
		{
			get { return this.OriginalLeft; }
		}

		double ILayoutObjectAdapter.OriginalTop
		{
			get { return this.OriginalTop; }
		}

		double ILayoutObjectAdapter.OriginalWidth
		{
			get { return this.OriginalWidth; }
		}

		double ILayoutObjectAdapter.OriginalHeight
		{
			get { return this.OriginalHeight; }
		}

		Point ILayoutObjectAdapter.TransformOrigin
		{
			get { return this.TransformOrigin; }
			set { this.TransformOrigin = value; }
		}

		double ILayoutObjectAdapter.RotationAngle
		{
			get { return this.RotationAngle; }
			set { this.RotationAngle = value; }
		}

		bool ILayoutObjectAdapter.IsResizing
		{
			get { return this.IsResizing; }
			set { this.IsResizing = value; }
		}

		/// <summary>
		/// The arguments pass straight through in the same order, so the fixed-corner semantics are
		/// whatever the subclass's Resize defines.
		/// </summary>
		void ILayoutObjectAdapter.Resize(double a, double b, Corner c)
		{
			this.Resize(a, b, c);
		}

		void ILayoutObjectAdapter.Move(double a, double b)
		{
			this.Move(a, b);
		}
		void ILayoutObjectAdapter.Move(double a, double b, bool c)
		{
			this.Move(a, b, c);
		}

		/// <summary>
		/// Calling without "this." binds the same way, to the protected MoveBy overload with
		/// matching parameters.
		/// </summary>
		void ILayoutObjectAdapter.MoveBy(double a, double b)
		{
			MoveBy(a, b);
		}

		void ILayoutObjectAdapter.MoveBy(double a, double b, bool c)
		{
			MoveBy(a, b, c);
		}

		double ILayoutObjectAdapter.GetValue(DependencyProperty a)
		{
			return this.GetValue(a);
		}

		void ILayoutObjectAdapter.SetValue(DependencyProperty a, double b)
		{
			this.SetValue(a, b);
		}

		bool ILayoutObjectAdapter.IsValid()
		{
			return this.IsValid();
		}

		bool ILayoutObjectAdapter.HasDynamics
		{
			get { return this.HasDynamics; }
		}

		void ILayoutObjectAdapter.UpdateLayoutIfNeeded()
		{
			this.UpdateLayoutIfNeeded();
		}

		Point ILayoutObjectAdapter.TargetAdjustPosition(Point a)
		{
			return this.TargetAdjustPosition(a);
		}

		bool ILayoutObjectAdapter.TargetAdjustOffsetPositionEnabled
		{
			get { return this.TargetAdjustOffsetPositionEnabled; }
		}

		double ILayoutObjectAdapter.TargetAdjustOffsetPosition(double a)
		{
			return this.TargetAdjustOffsetPosition(a);
		}

		void ILayoutObjectAdapter.TargetAdjustOffsetPosition()
		{
			this.TargetAdjustOffsetPosition();
		}

		#endregion

		#endregion
	}
	#endregion

	#region LayoutObjectAdapterFactory Class
	/// <summary>
	/// LayoutObjectAdapterFactory Class
	/// </summary>
	public class LayoutObjectAdapterFactory : ILayoutObjectAdapterFactory, ILayoutObjectAdapterFactoryCF
	{
		#region Fields

		/// <summary>
		/// Holds the one factory handed out by Instance; it stays null until the first read.
		/// </summary>
		private static ILayoutObjectAdapterFactory singleton;

		#endregion

		#region Constructors

		private LayoutObjectAdapterFactory()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// The factory is created on first access and the same object is returned afterwards; the
		/// private constructor leaves this as the only way to obtain one from outside the class.
		/// </summary>
		public static ILayoutObjectAdapterFactory Instance
		{
			get
			{
				if (singleton == null)
					singleton = new LayoutObjectAdapterFactory();

				return singleton;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Anything that is not a DependencyObject, including null, yields null. After the cast,
		/// the call binds to the DependencyObject overload because its parameter type is the more
		/// specific match, so this does not recurse.
		/// </summary>
		protected virtual Peldevio.ApplicationFramework.Interfaces.ILayoutObjectAdapterCF GetLayoutObjectAdapter(object layoutObject)
		{
			DependencyObject dependencyObject = layoutObject as DependencyObject;

			if (dependencyObject == null)
				return null;

			return GetLayoutObjectAdapter(dependencyObject);
		}

		/// <summary>
		/// A null input returns null without reaching any type check.
		/// </summary>
		protected virtual ILayoutObjectAdapter GetLayoutObjectAdapter(DependencyObject layoutObject)
		{
			if (layoutObject != null)
			{
				ILayoutObjectAdapter layoutObjectAdapter = null;

				// The first matching branch wins. Line and Polyline are Shapes and therefore
				// FrameworkElements, so they must be tested before the general FrameworkElement
				// branch or they would get the plain adapter.
				if (layoutObject is System.Windows.Shapes.Line)
				{
					layoutObjectAdapter = new LayoutObjectAdapterLine((System.Windows.Shapes.Line)layoutObject);
				}
				else if (layoutObject is System.Windows.Shapes.Polyline)
				{
					layoutObjectAdapter = new LayoutObjectAdapterPolyline((System.Windows.Shapes.Polyline)layoutObject);
				}
				else if (layoutObject is Peldevio.ApplicationFramework.Controls.Symbol.Picture)
				{
					layoutObjectAdapter = new LayoutObjectAdapterPicture((Peldevio.ApplicationFramework.Controls.Symbol.Picture)layoutObject);
				}
				else if (layoutObject is Peldevio.ApplicationFramework.Controls.Symbol.Symbol)
				{
					layoutObjectAdapter = new LayoutObjectAdapterSymbol((Peldevio.ApplicationFramework.Controls.Symbol.Symbol)layoutObject);
				}
				else if (layoutObject is System.Windows.FrameworkElement)
				{
					layoutObjectAdapter = new LayoutObjectAdapter((System.Windows.FrameworkElement)layoutObject);
				}

				// The default is applied only when an adapter was created, so a null result is
				// returned untouched.
				if (layoutObjectAdapter != null)
					layoutObjectAdapter.AllowChangingBoundProperties = GetDefaultAllowChangingBoundProperties(layoutObject);

				return layoutObjectAdapter;
			}

			return null;
		}

		/// <summary>
		/// Only the direct logical Parent is examined. An element whose Parent is a Group reads the
		/// group resize flag; an element further down inside a Group, or under any other parent,
		/// reads the general resize flag.
		/// </summary>
		private bool GetDefaultAllowChangingBoundProperties(DependencyObject layoutObject)
		{
			FrameworkElement child = layoutObject as FrameworkElement;

			if (child != null && child.Parent is Group)
				return DataConverter.ToBoolean(AppInfomation.GlobalObjects[(int)eInfoOfGlobal.FOR_GROUP_OBJECT_RESIZE_FLAG]);

			return DataConverter.ToBoolean(AppInfomation.GlobalObjects[(int)eInfoOfGlobal.RESIZE_FLAG]);
		}

        #region ILayoutObjectAdapterFactory Members

        /// <summary>
        /// Forwards to the protected virtual overload, which is the typed path for callers that
        /// already hold a DependencyObject.
        /// </summary>
        ILayoutObjectAdapter ILayoutObjectAdapterFactory.GetLayoutObjectAdapter(DependencyObject a)
		{
			return this.GetLayoutObjectAdapter(a);
		}

		/// <summary>
		/// Goes through the object overload, so inputs that are not DependencyObjects produce null
		/// here rather than an error.
		/// </summary>
		ILayoutObjectAdapterCF ILayoutObjectAdapterFactoryCF.GetLayoutObjectAdapter(object a)
		{
			return this.GetLayoutObjectAdapter(a);
		}

		#endregion

		#endregion
	}
	#endregion
}
