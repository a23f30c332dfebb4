/*
 * A drawing surface for trend curves that stretches every child to the canvas's own size and
 * carries the value and time scale ranges as dependency properties shared with TrendViewer.
 * Callers add curves one at a time with AddCurve and prune the children to a given set with
 * RemoveCurves. Each later render-size change resizes all children again, and the
 * ITrendViewerCanvas members forward to the public properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
	public class TrendViewerCanvas : Canvas, global::Peldevio.ApplicationFramework.Interfaces.ITrendViewerCanvas
	{
		private static readonly ILog Log;

		public static readonly DependencyProperty ValueScaleMaximumProperty;
		public static readonly DependencyProperty ValueScaleMinimumProperty;
		public static readonly DependencyProperty TimeScaleMaximumProperty;
		public static readonly DependencyProperty TimeScaleMinimumProperty;

		/// <summary>
		/// AddOwner reuses TrendViewer's properties rather than registering new ones. The
		/// value-scale defaults are copied from TrendViewer's metadata, and the time-scale defaults
		/// come from TrendViewerLogic. Options.None means changing these values does not itself
		/// invalidate layout or rendering of the canvas.
		/// </summary>
		static TrendViewerCanvas()
		{
			Log = LogManager.GetLogger(typeof(TrendViewerCanvas));

			FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(TrendViewer.ValueScaleMaximumProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.None);
			ValueScaleMaximumProperty = TrendViewer.ValueScaleMaximumProperty.AddOwner(typeof(TrendViewerCanvas), metadata);

			metadata = new FrameworkPropertyMetadata(TrendViewer.ValueScaleMinimumProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.None);
			ValueScaleMinimumProperty = TrendViewer.ValueScaleMinimumProperty.AddOwner(typeof(TrendViewerCanvas), metadata);

			metadata = new FrameworkPropertyMetadata(TrendViewerLogic.DefaultXScaleMaximum, FrameworkPropertyMetadataOptions.None);
			TimeScaleMaximumProperty = TrendViewer.TimeScaleMaximumProperty.AddOwner(typeof(TrendViewerCanvas), metadata);

			metadata = new FrameworkPropertyMetadata(TrendViewerLogic.DefaultXScaleMinimum, FrameworkPropertyMetadataOptions.None);
			TimeScaleMinimumProperty = TrendViewer.TimeScaleMinimumProperty.AddOwner(typeof(TrendViewerCanvas), metadata);
		}

		public TrendViewerCanvas()
		{
		}

		/// <summary>
		/// The curve is resized even when it already has a parent, but it is only added to Children
		/// when Parent is null, so calling this twice for the same curve does not add it twice.
		/// </summary>
		public void AddCurve(Curve curve)
		{
			SetElementSize(curve);
			if (curve.Parent == null)
			{
				Children.Add(curve);
			}
		}

		private void SetElementSize(FrameworkElement element)
		{
			element.Width = ActualWidth;
			element.Height = ActualHeight;
		}

		/// <summary>
		/// Keeps only children found in curves and removes every other child, including non-ICurve
		/// children, whose cast yields null. The index advances only when a child is kept, because
		/// RemoveAt shifts the next child into the current slot. For example, children [A,B,C] with
		/// curves {B}: A is removed, giving [B,C]; B is kept; C is removed, leaving [B].
		/// </summary>
		public void RemoveCurves(Collection<ICurve> curves)
		{
			int index = 0;
			while (index < Children.Count)
			{
				ICurve curve = Children[index] as ICurve;
				if (curves.Contains(curve))
				{
					index++;
				}
				else
				{
					Children.RemoveAt(index);
				}
			}
		}

		public double ValueScaleMaximum
		{
			get { return (double)GetValue(ValueScaleMaximumProperty); }
			set { SetValue(ValueScaleMaximumProperty, value); }
		}

		public double ValueScaleMinimum
		{
			get { return (double)GetValue(ValueScaleMinimumProperty); }
			set { SetValue(ValueScaleMinimumProperty, value); }
		}

		public double TimeScaleMaximum
		{
			get { return (double)GetValue(TimeScaleMaximumProperty); }
			set { SetValue(TimeScaleMaximumProperty, value); }
		}

		public double TimeScaleMinimum
		{
			get { return (double)GetValue(TimeScaleMinimumProperty); }
			set { SetValue(TimeScaleMinimumProperty, value); }
		}

		public double CanvasWidth
		{
			get { return ActualWidth; }
		}

		protected virtual double CanvasHeight
		{
			get { return ActualHeight; }
		}

		/// <summary>
		/// Keeps each child's Width and Height equal to the canvas's actual size, so curves always
		/// fill the canvas.
		/// </summary>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			foreach (FrameworkElement element in Children)
			{
				SetElementSize(element);
			}
			base.OnRenderSizeChanged(sizeInfo);
		}

		double ITrendViewerCanvas.ValueScaleMaximum
		{
			get { return ValueScaleMaximum; }
			set { ValueScaleMaximum = value; }
		}

		double ITrendViewerCanvas.ValueScaleMinimum
		{
			[DebuggerStepThrough]
			get { return ValueScaleMinimum; }
			[DebuggerStepThrough]
			set { ValueScaleMinimum = value; }
		}

		double ITrendViewerCanvas.TimeScaleMaximum
		{
			[DebuggerStepThrough]
			get { return TimeScaleMaximum; }
			[DebuggerStepThrough]
			set { TimeScaleMaximum = value; }
		}

		double ITrendViewerCanvas.TimeScaleMinimum
		{
			[DebuggerStepThrough]
			get { return TimeScaleMinimum; }
			[DebuggerStepThrough]
			set { TimeScaleMinimum = value; }
		}

		double ITrendViewerCanvas.CanvasWidth
		{
			[DebuggerStepThrough]
			get { return CanvasWidth; }
		}

		/// <summary>
		/// Goes through the protected virtual CanvasHeight, so a subclass override changes the
		/// height reported through the interface.
		/// </summary>
		double ITrendViewerCanvas.CanvasHeight
		{
			[DebuggerStepThrough]
			get { return CanvasHeight; }
		}
	}
}
