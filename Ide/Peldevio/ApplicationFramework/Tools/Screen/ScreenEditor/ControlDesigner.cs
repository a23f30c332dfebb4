/*
 * Manages the adorners drawn over one WPF FrameworkElement in the screen editor: a modifying
 * adorner marks selection, an info adorner is made on demand, and temporary adorners for dynamics,
 * drag-drop and polyline point editing stand in for the usual ones while an operation runs. Each
 * Begin call hides every adorner on the element and records it, and the matching End call shows
 * the recorded ones again and removes any adorner added since, so Begin and End must be paired.
 * Services and the controls helper are looked up lazily and cached once found. FinalizeCreate
 * subscribes to target and object-change notifications that re-evaluate the rotation adorner, and
 * Dispose(true) unsubscribes them and disposes the helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners;
using HotSpotServiceInterface = Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.HotSpot.IHotSpotService;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Extensions;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    /// <summary>
    /// Base class for all designers of framework elements
    /// </summary>
    public partial class ControlDesigner : IDisposable, IControlDesigner
    {
        #region --> Members

        /// <summary>
        /// Backing field for ControlsDesignerHelper; Dispose reads it directly so that disposing
        /// never creates a helper just to dispose it.
        /// </summary>
        private IControlsDesignerHelper _controlsDesignerHelper;
        /// <summary>
        /// Never changes from true; the parameterless ToggleRotationAdorner passes it to the
        /// overload that takes a bool.
        /// </summary>
        private static readonly bool m_dynamicsExistent = true;
        private InfoAdorner m_infoAdorner;
        private AdornerLayer m_adornerLayer;
        /// <summary>
        /// Serves both as service provider (hot spot, element adapter, controls helper) and as the
        /// host passed to each adorner constructor.
        /// </summary>
        private readonly IPeldevioDesignerHost m_parentDesignerHost;
        private ITargetService m_targetService;
        /// <summary>
        /// Every adorner found on the element when HideAdorners ran; ShowAdorners restores these
        /// and removes any other adorner.
        /// </summary>
        private readonly List<Adorner> m_visibleAdorners;
        /// <summary>
        /// Set by HideAdorners and cleared by ShowAdorners, so an End call with no Begin before it
        /// changes nothing.
        /// </summary>
        private bool m_adornersHidden;
        private bool m_controlCreationSucceeded;
        private IElementAdapterService m_elementAdapterService;
        /// <summary>
        /// Handed unchanged to the helper's FinalizeCreateControl in FinalizeCreate.
        /// </summary>
        private readonly IDictionary<string, Object> m_elementInitializationValues;
        private readonly FrameworkElement m_element;

        #endregion

        #region --> Constructor

        /// <summary>
        /// .Ctor
        /// </summary>
        /// <param name="element">wpf controlle</param>
        /// <param name="elementInitializationValues">Initialization values</param>
        /// <param name="parentDesignerHost">Designer host whiche owns the designer</param>
        public ControlDesigner(FrameworkElement element, IDictionary<string, Object> elementInitializationValues, IPeldevioDesignerHost parentDesignerHost)
        {
            // Stays true until the first Select call clears it.
            IsNewlyCreated = true;
            m_elementInitializationValues = elementInitializationValues;
            m_visibleAdorners = new List<Adorner>();
            m_parentDesignerHost = parentDesignerHost;
            m_element = element;
        }

        /// <summary>
        /// Creates the info adorner on first access and adds it to the layer only if one exists
        /// then; once the field is set, later calls neither create nor add it again.
        /// </summary>
        private InfoAdorner InfoAdornerLazy
        {
            get
            {
                if(m_infoAdorner == null)
                {
                    m_infoAdorner = new InfoAdorner(Element, m_parentDesignerHost);

                    if(AdornerLayer != null)
                    {
                        AdornerLayer.Add(m_infoAdorner);
                    }                    
                }

                return m_infoAdorner;
            }
        }

        private AdornerLayer AdornerLayer
        {
            get
            {
                if(m_adornerLayer == null)
                {
                    // GetAdornerLayer returns null when no ancestor supplies an adorner layer;
                    // since null is not cached, the lookup runs again on the next access.
                    m_adornerLayer = AdornerLayer.GetAdornerLayer(Element);
                }
                return m_adornerLayer;
            }
        }

        private IElementAdapterService ElementAdapterService
        {
            get
            {
                if(m_elementAdapterService == null)
                {
                    // Cached only once the host returns a non-null service; a null result makes
                    // the next access ask again.
                    m_elementAdapterService = (IElementAdapterService)m_parentDesignerHost.GetService<IElementAdapterService>();                    
                }
                return m_elementAdapterService;
            }
        }

        #endregion

        #region --> now virutal

        /// <summary>
        /// Get additinion file info for screen components, or an empty list
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <returns>AdditionalFileInfoList</returns>
        protected virtual AdditionalFileInfoList GetAdditionalFileInfo(FrameworkElement frameworkElement)
        {            
            // The empty list is the result only when no helper exists for this element.
            AdditionalFileInfoList fileInfoList = new AdditionalFileInfoList();
            if(ControlsDesignerHelper != null)
            {
                return ControlsDesignerHelper.GetAdditionalFileInfo(frameworkElement);
            }
            return fileInfoList;
        }

        /// <summary>
        /// Return the Flag, that showes if object creation is success or not
        /// </summary>
        protected virtual bool ObjectCreationSucceded
        {
            get
            {
                return m_controlCreationSucceeded;
            }
        }

        /// <summary>
        /// Get a flag, whether the info is visible or not
        /// </summary>
        protected virtual bool IsInfoVisible
        {
            get
            {
                // Reads the field, not InfoAdornerLazy, so asking for visibility never creates the
                // info adorner; with no adorner yet the answer is false.
                if(m_infoAdorner != null)
                    return m_infoAdorner.InfoVisibility == Visibility.Visible;

                return false;
            }
        }
        #endregion

        #region --> Properties

        private IControlsDesignerHelper ControlsDesignerHelper
        {
            get
            {
                if(_controlsDesignerHelper == null)
                {
                    // The factory picks a helper for this element; it may return null, in which
                    // case every caller falls back to default behaviour and the lookup repeats on
                    // the next access.
                    _controlsDesignerHelper = ControlDesignerFactory.GetControlDesignerHelper(this.Element, (IServiceProvider)m_parentDesignerHost);
                }
                return _controlsDesignerHelper;
            }
        }

        /// <summary>
        /// Gets the targetService
        /// </summary>
        protected ITargetService TargetService
        {
            get
            {
                if(m_targetService == null)
                {
                    // Looked up in the global service container, not the host, and kept once
                    // non-null.
                    m_targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                }
                return m_targetService;
            }
        }

        /// <summary>
        /// Gets the current framework element
        /// </summary>
        protected virtual FrameworkElement Element
        {
            get { return m_element; }
        }

        /// <summary>
        /// Gets/Sets whether the control is new created
        /// </summary>
        protected bool IsNewlyCreated { get; set; }

        /// <summary>
        /// Gets/Sets the active adorner
        /// </summary>
        protected ModifyingAdorner Adorner { get; private set; }
        #endregion

        #region --> Virtual methods

        /// <summary>
        /// Begin dynamics
        /// </summary>
        protected virtual T BeginDynamics<T>() 
            where T : class, IDynamicsAdorner
        {
            // A factory result that is null or not an Adorner returns null before anything is
            // hidden, so no EndDynamics call is then needed.
            var dynamicsAdorner = DynamicsAdornerFactory.CreateAdorner<T>(this.Element, m_parentDesignerHost) as Adorner;
            if(dynamicsAdorner == null)
            {
                return null;
            }

            HideAdorners();

            AdornerLayer.Add(dynamicsAdorner);
            return dynamicsAdorner as T;
        }

        /// <summary>
        /// End dynamics
        /// </summary>
        protected virtual void EndDynamics()
        {
            ShowAdorners();
        }

        /// <summary>
        /// Hide all visible adorners and keep it in a member for making them visible again after endding dynamics
        /// </summary>
        private void HideAdorners()
        {
            // Begin calls do not nest: a second HideAdorners replaces the record with every
            // adorner then on the element, including the first operation's adorner, which then
            // survives the End call.
            m_visibleAdorners.Clear();
            // The flag is set even when there is no layer, so the matching ShowAdorners still
            // clears it.
            m_adornersHidden = true;
            if(AdornerLayer == null)
            {
                return;
            }
            
            // GetAdorners returns null when the element has no adorners; every adorner is
            // recorded, including any already hidden, and ShowAdorners will make all of them
            // Visible.
            Adorner[] visibleAdorners = AdornerLayer.GetAdorners(Element);
            if(visibleAdorners == null)
            {
                return;
            }

            m_visibleAdorners.AddRange(visibleAdorners);
            foreach(Adorner visibleAdorner in m_visibleAdorners)
            {
                visibleAdorner.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Make all visible adorners to visible again and remove adorners that wasnt't visible
        /// </summary>
        private void ShowAdorners()
        {
            // Without a pending Begin call, a second End call does nothing and never strips
            // adorners added since.
            if(!m_adornersHidden || m_visibleAdorners == null)
            {
                return;
            }
            // Cleared before the layer checks, so a pending End is consumed even when the layer or
            // its adorners are missing.
            m_adornersHidden = false;

            if(AdornerLayer == null)
            {
                return;
            }

            Adorner[] allAdorners = AdornerLayer.GetAdorners(Element);
            if (allAdorners == null)
            {
                return;
            }

            //make all to visible and remove the one that havent been visible
            foreach(Adorner adorner in allAdorners)
            {
                // Membership in the record decides the outcome: recorded adorners come back, while
                // the temporary adorner added by the Begin call is removed.
                if(m_visibleAdorners.Contains(adorner))
                {
                    adorner.Visibility = Visibility.Visible;
                }
                else
                {
                    AdornerLayer.Remove(adorner);
                }
            }

            // Emptied after restoring so that the record holds no adorners between operations.
            m_visibleAdorners.Clear();
        }

        /// <summary>
        /// Begin dragging/draging
        /// </summary>
        /// <returns></returns>
        protected virtual CopyDragAdorner BeginDragDrop()
        {
            CopyDragAdorner adorner = null;
            // Hiding before the drag adorner is created keeps it out of the record, so EndDragDrop
            // removes it.
            HideAdorners();

            adorner = new CopyDragAdorner(Element, m_parentDesignerHost);
            AdornerLayer.Add(adorner);
            return adorner;
        }

        /// <summary>
        /// End dragging/darwing
        /// </summary>
        protected virtual void EndDragDrop()
        {
            ShowAdorners();
        }

        /// <summary>
        /// Begin editing points of pollyline
        /// </summary>
        /// <exception cref="NotSupportedException">if control is not a Polyline</exception>
        protected virtual void BeginEditPoints()
        {
            // Only Polyline elements qualify; a Polygon, for example, is a Shape but not a
            // Polyline and is rejected.
            if(!(Element is Polyline))
            {
                throw new NotSupportedException(R.ConstrolElementNotSupported_Polyline);
            }

            HideAdorners();

            // Added after HideAdorners, so ending point editing removes this adorner and restores
            // the hidden ones.
            ModifyingPolylinePointsAdorner adorner = new ModifyingPolylinePointsAdorner(Element, m_parentDesignerHost);
            adorner.Visibility = Visibility.Visible;
            AdornerLayer.Add(adorner);
        }

        /// <summary>
        /// End editing points of pollyline
        /// </summary>
        private void EndEditPoints()
        {
            // Private and reached only from Deselect, which ends point editing whenever a points
            // adorner is on the element.
            ShowAdorners();
        }

        /// <summary>
        /// Select the designer
        /// </summary>
        /// <param name="showHotSpot"></param>
        protected virtual void Select(bool showHotSpot)
        {
            // Selecting an already selected designer does nothing, so repeated calls neither stack
            // adorners nor show the hot spot again.
            if(IsSelected)
                return;

            AddAdorner();

            if(showHotSpot)
                ((HotSpotServiceInterface)((IServiceProvider)m_parentDesignerHost).GetService(typeof(HotSpotServiceInterface))).ShowHotSpot(Element, false);
            // The first Select marks the control as no longer newly created.
            IsNewlyCreated = false;
        }
        /// <summary>
        /// Deselct the designer
        /// </summary>
        protected virtual void Deselect()
        {
            if(!IsSelected)
                return;

            // Point editing is ended first: ShowAdorners removes the points adorner and makes the
            // selection adorner visible, and the following lines then hide and remove it.
            Adorner[] adorners = AdornerLayer.GetAdorners(Element);
            if(adorners != null)
            {
                if(adorners.OfType<ModifyingPolylinePointsAdorner>().Count() > 0)
                {
                    EndEditPoints();
                }
            }

            // Hidden and removed from the layer, disposed if it implements IDisposable, then
            // cleared so that IsSelected turns false.
            Adorner.Visibility = Visibility.Hidden;
            AdornerLayer.Remove(Adorner);
            if(Adorner is IDisposable)
                ((IDisposable)Adorner).Dispose();
            Adorner = null;

            ((HotSpotServiceInterface)((IServiceProvider)m_parentDesignerHost).GetService(typeof(HotSpotServiceInterface))).HideHotSpot(Element);       
        }

        /// <summary>
        /// Gets a bool value that indicates the designer is selected or not
        /// </summary>
        protected virtual bool IsSelected
        {
            get
            {
                return Adorner != null;
            }
        }

        /// <summary>
        /// All conditions must hold: rotation supported, exactly one element selected, this
        /// designer selected, an adapter service present, and no move or size dynamics. For
        /// example, two selected elements yield false whatever else applies.
        /// </summary>
        private bool CanShowRotationAdorner
        {
            get
            {
                if(!IsRotationSupported)
                {
                    return false;
                }
                // The host's root designer is cast to IScreenRootDesigner to read the selection
                // count.
                if(((IScreenRootDesigner)m_parentDesignerHost.RootDesigner).SelectedElements.Count != 1)
                {
                    return false;
                }

                if(!IsSelected)
                {
                    return false;
                }

                if(ElementAdapterService == null)
                {
                    return false;
                }
                // Elements carrying move or size dynamics get no rotation adorner.
                if(ElementAdapterService.HasMoveOrSizeDynamics(this.Element))
                {
                    return false;
                }

                return true;
            }
        }

        private bool IsRotationSupported
        {
            get
            {
                // No rotation when the current target is the CF platform; without a target service
                // this check is skipped.
                if(TargetService != null && TargetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.CF)
                {
                    return false;
                }

                // Hosted Windows Forms controls are never rotatable.
                if(Element is WindowsFormsHost)
                {
                    return false;
                }

                if(!IsRotatable(Element))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Toggle resize adorner
        /// </summary>
        /// <param name="showResizeAdorner"></param>
        protected virtual void ToggleResizeAdorner(bool showResizeAdorner)
        {
            if(!IsSelected)
                return;
            // Line elements keep their resize thumbs unchanged; the toggle also does nothing when
            // the designer is not selected.
            if(Element is Line)
                return;

            Adorner.ResizeThumbsVisible = showResizeAdorner;
        }

        /// <summary>
        /// Shows Info of the selected framework elements
        /// </summary>
        protected virtual void ShowInfo()
        {
            // The getter creates the adorner when missing, so the first call creates it, adds it
            // to the layer if there is one, and then shows the info.
            if(InfoAdornerLazy != null)
            {
                m_infoAdorner.ShowInfo();
            }
        }

        /// <summary>
        /// Finalize object creation
        /// </summary>
        protected virtual void FinalizeCreate()
        {
            // Subscriptions are made here rather than in the constructor, so the notifications
            // reach only designers that were finalized; Dispose undoes them.
            var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
            if(targetService != null)
            {
                targetService.PropertyChanged += OnTargetServicePropertyChanged;
            }

            var controlsHelper = ControlsDesignerHelper;
            // Creation counts as successful when no helper exists; otherwise the helper's result
            // decides.
            m_controlCreationSucceeded = true;
            if(controlsHelper != null)
            {
                m_controlCreationSucceeded = controlsHelper.FinalizeCreateControl(Element, m_elementInitializationValues);
            }

            var objectNotificationService = ServiceContainerCF.GetServiceSafe<IObjectNotificationService>();
            if(objectNotificationService != null)
            {
                // Any delayed object change re-evaluates the rotation adorner, because dynamics or
                // the selection may have changed.
                objectNotificationService.DelayedObjectChanged += OnDelayedObjectChanged;
            }
        }

        /// <summary>
        /// Finalize deleting of framework element
        /// </summary>
        protected virtual void FinalizeDelete()
        {
            // The element is deselected first, so its adorners and hot spot are gone before the
            // helper finalizes the delete.
            Deselect();
            
            var controlsHelper = ControlsDesignerHelper;
            if(controlsHelper != null)
            {
                controlsHelper.FinalizeDeleteControl(this.Element);
            }
        }

        /// <summary>
        /// Clears the framework element up if its initialized successfully
        /// </summary>
        protected virtual void Clear()
        {
            // Forwards to the helper, which may be created by this call; with no helper nothing
            // happens.
            var controlsHelper = ControlsDesignerHelper;
            if(controlsHelper != null)
            {
                controlsHelper.Clear(this.Element);
            }
        }

        /// <summary>
        /// Dispose the current control
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Removing a handler that was never added is harmless in C#, so disposing a
                // designer that was never finalized is fine.
                var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if(targetService != null)
                {
                    targetService.PropertyChanged -= OnTargetServicePropertyChanged;
                }

                var objectNotificationService = ServiceContainerCF.GetServiceSafe<IObjectNotificationService>();
                if(objectNotificationService != null)
                {
                    objectNotificationService.DelayedObjectChanged -= OnDelayedObjectChanged;
                }

                if(_controlsDesignerHelper != null)
                {
                    _controlsDesignerHelper.DisposeDisposable();
                    _controlsDesignerHelper  = null;
                }
            }

            // Called whether or not disposing is true.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Toggle rotation state
        /// </summary>
        protected virtual void ToggleRotationAdorner()
        {
            // Always passes the constant true to the bool overload.
            ToggleRotationAdorner(m_dynamicsExistent);
        }

        private void OnDelayedObjectChanged(object sender, EventArgs e)
        {
            // Handler subscribed in FinalizeCreate and removed in Dispose.
            ToggleRotationAdorner();
        }

        private void OnTargetServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a CurrentTarget change matters, because IsRotationSupported depends on the
            // current target's id.
            if(e.PropertyName == "CurrentTarget") ToggleRotationAdorner();
        }

        #endregion

        #region --> IDisposable Members

        /// <summary>
        /// The public disposal path; it always disposes managed resources.
        /// </summary>
        void IDisposable.Dispose()
        {            
            Dispose(true);
        }

        #endregion

        #region --> IControlDesigner Members

        /// <summary>
        /// Each IControlDesigner member forwards to the matching protected virtual member, so
        /// overrides in subclasses also apply to calls made through the interface.
        /// </summary>
        void IControlDesigner.ToggleResizeAdorner(bool showResizeAdorner)
        {
            ToggleResizeAdorner(showResizeAdorner);
        }

        void IControlDesigner.ToggleRotationAdorner(bool showRotationAdorner)
        {
            ToggleRotationAdorner(showRotationAdorner);
        }

        void IControlDesigner.Clear()
        {
            Clear();
        }

        void IControlDesigner.DeSelect()
        {
            Deselect();
        }

        void IControlDesigner.Select(bool showHotSpot)
        {
            Select(showHotSpot);
        }

        bool IControlDesigner.ObjectCreationSucceded
        {
            get { return ObjectCreationSucceded; }
        }

        void IControlDesigner.FinalizeDelete()
        {
            FinalizeDelete();
        }

        void IControlDesigner.FinalizeCreate()
        {
            FinalizeCreate();
        }

        AdditionalFileInfoList IControlDesigner.GetAdditionalFileInfo(FrameworkElement frameworkElement)
        {
            return GetAdditionalFileInfo(frameworkElement);
        }

        Adorner IControlDesigner.BeginDragDrop()
        {
            // Returns the CopyDragAdorner as a plain Adorner; the caller must call EndDragDrop to
            // restore the hidden adorners.
            return BeginDragDrop();
        }

        void IControlDesigner.EndDragDrop()
        {
            EndDragDrop();
        }

        void IControlDesigner.ShowInfo()
        {
            ShowInfo();
        }

        bool IControlDesigner.IsInfoVisible
        {
            get { return IsInfoVisible; }
        }

        void IControlDesigner.BeginEditPoints()
        {
            BeginEditPoints();
        }

        FrameworkElement IControlDesigner.Element
        {
            get { return Element; }
        }

        T IControlDesigner.BeginDynamics<T>()
        {
            // The interface's type parameter is passed straight on; a null result means nothing
            // was hidden.
            return BeginDynamics<T>();
        }

        void IControlDesigner.EndDynamics()
        {
            // Restores the adorners hidden by BeginDynamics and removes the dynamics adorner.
            EndDynamics();
        }
        #endregion
    }
}
