/*
 * Exposes a chart to scripts by forwarding every property and method to the adapted object, cast
 * to IChart on each access. The adapter keeps no state of its own: each getter reads, and each
 * setter writes, the matching IChart member, so two adapters over the same chart see the same
 * values. Each member is declared with new and marked EditorBrowsableState.Always, so it stays
 * listed in editor member lists. The explicit IPublicAccessibleAdapter member reports the adapter
 * as publicly accessible.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Color=System.Drawing.Color;
using Peldevio.ApplicationFramework.Controls;
using CFGraphics = System.Drawing;
using Peldevio.ApplicationFramework.Controls.Chart;
using ChartType=Peldevio.ApplicationFramework.Controls.Chart.ChartType;


namespace Peldevio.ApplicationFramework.Controls.Script
{
	 /// <summary>
	 /// Because the members use new rather than override, a call made through a RenderableCFAdapter
	 /// reference reaches any same-named base member, not these forwarders.
	 /// </summary>
	 public class ChartCFAdapter : RenderableCFAdapter, IChartAdapter, IPublicAccessibleAdapter
	 {	
		#region Properties

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new Color ScaleColor
		{
			// The getter casts the chart's value to System.Drawing.Color, which is the type behind
			// the Color alias; the setter passes the value through unchanged.
			get { return (Color)euc.ScaleColor; }
			set { euc.ScaleColor = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new Color XAxisGridColor
		{
			get { return (Color)euc.XAxisGridColor; }
			set { euc.XAxisGridColor = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new Color Y1AxisGridColor
		{
			get { return (Color)euc.Y1AxisGridColor; }
			set { euc.Y1AxisGridColor = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new Color Y2AxisGridColor
		{
			get { return (Color)euc.Y2AxisGridColor; }
			set { euc.Y2AxisGridColor = value; }
		}
		/// <summary>
		/// The cast runs on every access. If AdaptedObject is not an IChart, it throws
		/// InvalidCastException. If AdaptedObject is null, the cast yields null and the member
		/// access that follows throws NullReferenceException.
		/// </summary>
		private IChart euc
		{
			get { return (IChart) AdaptedObject; }
		}
		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new bool IsActive
		{
			get { return euc.IsActive; }
			set { euc.IsActive = value; }
		}
		#endregion
		#region Methods

		/// <summary>
		/// Like the pan and reset methods below, this only delegates, so any view state it changes
		/// lives in the chart.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new void ZoomIn()
		{
			euc.ZoomIn();
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new void ZoomOut()
		{
			euc.ZoomOut();
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new void ResetView()
		{
			euc.ResetView();
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new void PanLeft()
		{
			euc.PanLeft();
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new void PanRight()
		{
			euc.PanRight();
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new void PanUp()
		{
			euc.PanUp();
		}

		[EditorBrowsable(EditorBrowsableState.Always)] 
		public new void PanDown()
		{
			euc.PanDown();
		}
		#endregion
		#region yAxis Properties

		/// <summary>
		/// The axis flags and limits are handed to the chart unchecked, so no check here keeps a
		/// minimum below its maximum.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsY1AxisVisible
		{
			get { return euc.IsY1AxisVisible; }
			set { euc.IsY1AxisVisible = value; }
		}
		
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsY2AxisVisible
		{
			get { return euc.IsY2AxisVisible; }
			set { euc.IsY2AxisVisible = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsY1AxisAutomatic
		{
			get { return euc.IsY1AxisAutomatic; }
			set { euc.IsY1AxisAutomatic = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsY2AxisAutomatic
		{
			get { return euc.IsY2AxisAutomatic; }
			set { euc.IsY2AxisAutomatic = value; }
		}

		/// <summary>
		/// Y1AxisMaximum and Y1AxisMinimum are written independently. A script setting both should
		/// treat the pair as one change, because the adapter applies them one at a time.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new double Y1AxisMaximum
		{
			get { return euc.Y1AxisMaximum; }
			set { euc.Y1AxisMaximum = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new double Y1AxisMinimum
		{
			get { return euc.Y1AxisMinimum; }
			set { euc.Y1AxisMinimum = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new double Y2AxisMaximum
		{
			get { return euc.Y2AxisMaximum; }
			set { euc.Y2AxisMaximum = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new double Y2AxisMinimum
		{
			get { return euc.Y2AxisMinimum; }
			set { euc.Y2AxisMinimum = value; }
		}

		#endregion
	#region xAxis Properties

		/// <summary>
		/// The x-axis limits follow the same unchecked pass-through as the y-axis limits.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new double XAxisMaximum
		{
			get { return euc.XAxisMaximum; }
			set { euc.XAxisMaximum = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new double XAxisMinimum
		{
			get { return euc.XAxisMinimum; }
			set { euc.XAxisMinimum = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsXAxisVisible
		{
			get { return euc.IsXAxisVisible; }
			set { euc.IsXAxisVisible = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsXAxisAutomatic
		{
			get { return euc.IsXAxisAutomatic; }
			set { euc.IsXAxisAutomatic = value; }
		}

		#endregion
		#region series and Charttype Properties

		/// <summary>
		/// The property has only a getter, so scripts can use the chart's series list but cannot
		/// replace it through the adapter.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new ISeriesList Series
		{
			get { return euc.Series; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new ChartType ChartType
		{
			get { return euc.ChartType; }
			set { euc.ChartType = value; }
		}

		#endregion
		#region visiblility Properties

		/// <summary>
		/// The grid, scale, legend and header flags go straight to the chart.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsXAxisGridVisible
		{
			get { return euc.IsXAxisGridVisible; }
			set { euc.IsXAxisGridVisible = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsY1AxisGridVisible
		{
			get { return euc.IsY1AxisGridVisible; }
			set { euc.IsY1AxisGridVisible = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsY2AxisGridVisible
		{
			get { return euc.IsY2AxisGridVisible; }
			set { euc.IsY2AxisGridVisible = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsScaleVisible
		{
			get { return euc.IsScaleVisible; }
			set { euc.IsScaleVisible = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsLegendVisible
		{
			get
			{
				return euc.IsLegendVisible;
			}
			set { euc.IsLegendVisible = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new bool IsHeaderVisible
		{
			get { return euc.IsHeaderVisible; }
			set { euc.IsHeaderVisible = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Always)]
		public new string Header
		{
			// The header string, null included, is passed through unchanged.
			get { return euc.Header; }
			set { euc.Header = value; }
		}
		
		/// <summary>
		/// The chart adapter is always publicly accessible
		/// </summary>
		bool IPublicAccessibleAdapter.IsPublicAccessible
		{
			// This returns true on every call, whatever chart is adapted.
			get { return true; } 
		}

		#endregion
	  }
}
