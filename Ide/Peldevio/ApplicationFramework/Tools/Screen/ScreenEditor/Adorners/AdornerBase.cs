using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
	public class AdornerBase : Adorner, IServiceProvider, ISupportInitializeMove
	{
		protected IPeldevioDesignerHost m_DesignerHost;
		protected VisualCollection m_VisualChildren;
		protected ILayoutObjectAdapter m_LayoutObjectAdapter;
		private Canvas m_Canvas;
		private bool m_IsMoving;

		/// <summary>Constructor.</summary>
		/// <param name="adornedElement"></param>
		/// <param name="designerHost"></param>
		public AdornerBase(UIElement adornedElement, IPeldevioDesignerHost designerHost)
			: base(adornedElement)
		{
			// setup
			m_DesignerHost = designerHost;
			// Runs before the visual collection exists, so the adapter lookup must not rely on
			// child visuals.
			m_LayoutObjectAdapter = GetLayoutObjectAdapter(adornedElement);
			// Owning the collection makes added visuals children of this adorner; the count and
			// lookup overrides below expose them to layout and rendering.
			m_VisualChildren = new VisualCollection(this);
		}

		#region Property Definitions

		protected override int VisualChildrenCount
		{
			get { return m_VisualChildren.Count; }
		}

		#region Protected Properties

		/// <summary>Returns current service provider.</summary>
		protected IServiceProvider ServiceProvider
		{
			get { return m_DesignerHost; }
		}

		/// <summary>Returns current designer host.</summary>
		protected IPeldevioDesignerHost DesignerHost
		{
			get { return m_DesignerHost; }
		}

		/// <summary>Returns current screen designer view.</summary>
		protected IScreenDesignerView ScreenDesignerView
		{
			// Assumes the root designer implements IScreenRootDesigner; any other root designer
			// makes the cast throw.
			get { return ((IScreenRootDesigner)DesignerHost.RootDesigner).DefaultView; }
		}

		/// <summary>Canvas of the designer.</summary>
		protected Canvas Canvas
		{
			get
			{
				// The canvas is resolved once, on first use, and kept for the life of the adorner.
				if (m_Canvas == null)
					m_Canvas = ScreenDesignerView.ScreenEditor.EditorCanvas;
				return m_Canvas;
			}
		}
		#endregion Protected Properties

		#endregion Property Definitions


		#region Protected Virtual

		/// <summary>Returns a layout object adapter for the specified visual.</summary>
		/// <param name="adornedElement"></param>
		/// <returns></returns>
		protected ILayoutObjectAdapter GetLayoutObjectAdapter(UIElement adornedElement)
		{
			return LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(adornedElement);
		}
		#endregion Protected Virtual

		#region Virtual Members

		/// <summary>Returns a transformed view of the element.</summary>
		/// <param name="transform"></param>
		/// <returns></returns>
		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			MatrixTransform matrixTransform = transform as MatrixTransform;
			// Any other kind of transform falls through to the base behaviour unchanged.
			if (matrixTransform != null)
			{
				// Only scale transforms are cancelled; any rotation or skew in the element's
				// render transform still reaches the adorner.
				ICollection<ScaleTransform> scaleTransforms = ElementHelper.FindTransforms<ScaleTransform>(this.AdornedElement.RenderTransform);
				if (scaleTransforms.Count > 0)
				{
					// get full scaling
					double scaleX = 1.0;
					double scaleY = 1.0;
					// Nested scale transforms multiply, so their product is the element's full
					// scale.
					foreach (ScaleTransform scaleTransform in scaleTransforms)
					{
						scaleX *= scaleTransform.ScaleX;
						scaleY *= scaleTransform.ScaleY;
					}

					Matrix matrix = matrixTransform.Matrix;
					// Prepending the inverse of the element's own scale cancels it before the rest
					// of the matrix applies, so handles keep their size at any zoom. Example: a
					// combined scale of 2 × 1.5 prepends 0.5 × 0.667.
					matrix.ScalePrepend(1.0 / scaleX, 1.0 / scaleY);
					return new MatrixTransform(matrix);
				}
			}
			return base.GetDesiredTransform(transform);
		}

		/// <summary>Defines width and height of the control.</summary>
		/// <param name="constraint"></param>
		/// <returns></returns>
		protected override Size MeasureOverride(Size constraint)
		{
			// don't inset
			base.MeasureOverride(constraint);
			// The base measure runs for its side effects only; the adorner takes the scaled size
			// of the element instead of the constraint, so it covers the element without inset.
			return m_LayoutObjectAdapter.ScaledSize;
		}

		/// <summary>
		/// Gets a service from the <see cref="IServiceProvider"/>.
		/// </summary>
		/// <param name="serviceType">The target service's type.</param>
		/// <returns>An object that implements the serviceType parameter. Or null if there is no service object of type serviceType.</returns>
		protected virtual object GetService(Type serviceType)
		{
			return ((IServiceProvider)m_DesignerHost).GetService(serviceType);
		}

		#endregion Virtual Members


		#region ISupportInitializeMove Implementation Variables

		/// <summary>
		/// Gets / sets whether this adorner is currently providing interactive sizing or moving behavior.
		/// </summary>
		protected bool IsMoving
		{
			get { return m_IsMoving; }
			private set { m_IsMoving = value; }
		}

		#endregion ISupportInitializeMove Implementation Variables


		#region ISupportInitializeMove Implementation Methods

		/// <summary>
		/// Prepares the adorner for provide interactive behavior. This occurs when the user is about to 
		/// use your adorner to interactively manipulate this element, but before any any manipulation has occurred.
		/// </summary>
		private void BeginMove()
		{
			// set this now, before calling virtuals,
			// in case virtuals call something that re-sets this property.
			IsMoving = true;
			// IsMoving is already true when the override runs, so an override can read it or clear
			// it.
			BeginMoveOverride();
		}

		/// <summary>
		/// Finalizes the state of the adorner after interactive sizing or moving behavior. 
		/// This occurs when the user has finished using this adorner to manipulate the element, and you may need 
		/// to do some final work before destroying that adorner.
		/// </summary>
		private void FinalizeMove()
		{
			// Finalizing without a preceding begin does nothing, so a repeated finalize never runs
			// the override twice.
			if (IsMoving == true)
			{
				// set this now, before calling virtuals,
				// in case virtuals call something that re-sets this property.
				IsMoving = false;
				FinalizeMoveOverride();
			}
		}

		#endregion ISupportInitializeMove Implementation Methods


		#region ISupportInitializeMove Implementation Virtual Methods

		/// <summary>
		/// Override the OnBeginMove method in your adorner if you support dynamic interactive sizing and
		/// moving behavior. This method gets called when the user has initiated dynamic interactive sizing or 
		/// moving behavior by clicking and dragging with the mouse. The adornedElement that user started the operation from
		/// is available in the AdornedElement property.
		/// </summary>
		protected virtual void BeginMoveOverride()
		{
		}


		/// <summary>
		/// Override the FinalizeMove method in your adorner to react when interactive sizing or moving behavior has ended.
		/// </summary>
		protected virtual void FinalizeMoveOverride()
		{
		}

		#endregion ISupportInitializeMove Implementation Virtual Methods


		#region Visual Manipulation

		protected void RemoveVisual(Visual visual)
		{
			// Add, insert and remove all check membership first, so a repeated call leaves the
			// collection unchanged.
			if (m_VisualChildren.Contains(visual))
			{
				m_VisualChildren.Remove(visual);
			}
		}

		protected void AddVisual(Visual visual)
		{
			if (!m_VisualChildren.Contains(visual))
			{
				m_VisualChildren.Add(visual);
			}
		}

		protected void InsertVisualFirst(Visual visual)
		{
			if (!m_VisualChildren.Contains(visual))
			{
				// Index 0 is drawn first, so a visual inserted here sits beneath the other
				// children.
				m_VisualChildren.Insert(0, visual);
			}
		}

		protected override Visual GetVisualChild(int index)
		{
			return m_VisualChildren[index];
		}

		#endregion Visual Manipulation



		#region Service For US

		/// <summary>
		/// Explicit implementation forwards to the virtual GetService, so subclasses change lookup
		/// in one place.
		/// </summary>
		object IServiceProvider.GetService(Type a_service)
		{
			return GetService(a_service);
		}
		#endregion Service For US

		#region Interface Implementations

		#region ISupportInitializeMove Members

		void ISupportInitializeMove.BeginMove()
		{
			BeginMove();
		}

		void ISupportInitializeMove.FinalizeMove()
		{
			FinalizeMove();
		}

		#endregion ISupportInitializeMove Members

		#endregion
	}
}
