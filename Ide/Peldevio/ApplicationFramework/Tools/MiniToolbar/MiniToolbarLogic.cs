/*
 * Models a floating mini toolbar's show, fade and dismiss state from mouse, keyboard and focus
 * input, and raises change notifications for the properties it recomputes. Each MousePosition
 * assignment runs in a fixed order: a drag check against the previous position, then the stored
 * value, then an opacity recomputation, and after the first real move a dismiss check. Showing is
 * driven separately by ShowToolbarForSelectedSegments whenever the context-menu, Control or
 * left-button flags change. Reset puts the shown, dismissed, drag and mouse state back to its
 * starting values without raising notifications. Security settings are mirrored into a helper
 * object.
 */
using System;
using System.Windows;
using System.Linq;
using System.Windows.Interop;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Security;

namespace Peldevio.ApplicationFramework.Tools.MiniToolbar
{
    public class MiniToolbarLogic : NotifyPropertyChanged
    {
        /// <summary>
        /// Once the pointer has moved, in context-menu mode the toolbar is dismissed beyond this
        /// distance while the left button is down. Otherwise FarDismissDistance applies.
        /// </summary>
        public const double NearDismissDistance  = 44.0;
        public const double FarDismissDistance   = 176.0;
        /// <summary>
        /// Values the fade distance in SetZeroOpacityDistance can move between; the last one is
        /// chosen once the pointer is inside Bounds.
        /// </summary>
        public const double ZeroOpacityDistanceStateOne = (double)11;
        public const double ZeroOpacityDistanceStateTwo = (double)22;
        public const double ZeroOpacityDistanceStateThree = (double)44;
        public const double HorizontalPopupOffset = (double)0;
        public const double VerticalPopupOffset   = (double)11;
        public const double PopupOpacity          = 0.2;
        public const string OpacityPropertyName = "Opacity";
        public const string IsDismissedPropertyName = "IsDismissed";
        public const string IsShownPropertyName = "IsShown";
        public const string ShowWithContextMenuPropertyName = "ShowWithContextMenu";
        public const string IsRightButtonDownPropertyName = "IsRightButtonDown";

        /// <summary>
        /// Reset runs first so the mouse position starts as NaN, which UpdateDragState reads as "no
        /// previous position".
        /// </summary>
        public MiniToolbarLogic()
        {
            Reset();
            _securityGroupsVisibilityHelper = new SecurityGroupsVisibilityHelperIde();
        }

        #region Public Properties

        public Rect Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public Point MousePosition
        {
            get { return _mousePosition; }
            set
            {
                // Must run before the field is overwritten, because the drag test compares the
                // stored old position with the new one.
                UpdateDragState( value );
                _mousePosition = value;
                UpdateState();
                // Dismissal is only evaluated after a real move, so the toolbar cannot be
                // dismissed by the position it was opened at.
                if (_hasBeenDragged)
                    UpdateDismissState();
            }
        }

        public bool ShowWithContextMenu
        {
            get { return _showWithContextMenu; }
            set
            {
                _showWithContextMenu = value;
                // Turning this on forces IsShown to true; turning it off does not hide the
                // toolbar.
                ShowToolbarForSelectedSegments();
                FirePropertyChanged( () => ShowWithContextMenu );
            }
        }

        public bool IsRightButtonDown
        {
            get { return _isRightButtonDown; }
            set
            {
                if (_isRightButtonDown != value)
                {
                    _isRightButtonDown = value;
                    // Pressing the right button dismisses the toolbar and releasing it clears the
                    // dismissal, so IsDismissed follows the button. Its notification fires before
                    // this property's own.
                    IsDismissed = value;
                    FirePropertyChanged( () => IsRightButtonDown );
                }
            }
        }

        public bool IsControlKeyDown
        {
            get { return _isControlKeyDown; }
            set
            {
                if (_isControlKeyDown != value)
                {
                    _isControlKeyDown = value;
                    // The toolbar shows only while both Control and the left button are down; see
                    // ShowToolbarForSelectedSegments.
                    ShowToolbarForSelectedSegments();
                }
            }
        }

        public void EscapeKeyPressed()
        {
            IsDismissed = true;
        }

        public void MouseWheelScrolled()
        {
            IsDismissed = true;
        }

        public bool IsLeftMouseButtonDown
        {
            get { return _isLeftMouseButtonDown; }
            set
            {
                _isLeftMouseButtonDown = value;
                ShowToolbarForSelectedSegments();
            }
        }

        /// <summary>
        /// Distance over which the toolbar fades from full opacity to zero. Reset sets it to
        /// FarDismissDistance (176), and it becomes 44 once the pointer is inside Bounds.
        /// </summary>
        public double OpacityDistance
        {
            get { return _opacityDistance; }
        }

        public bool IsDismissed
        {
            get { return _isDismissed; }
            set
            {
                if (_isDismissed != value)
                {
                    _isDismissed = value;
                    FirePropertyChanged( () => IsDismissed );
                }
            }
        }

        public bool IsShown
        {
            get { return _isShown; }
            set
            {
                if (_isShown != value)
                {
                    _isShown = value;
                    FirePropertyChanged( () => IsShown );
                    UpdateState();
                }
            }
        }

        public double Opacity
        {
            get { return _opacity; }
            set
            {
                if (_opacity != value)
                {
                    _opacity = value;
                    FirePropertyChanged( () => Opacity );
                }
            }
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                _isFocused = value;
                FirePropertyChanged( () => IsFocused );
            }
        }

        public bool IsDropDownOpen
        {
            get { return _isDropDownOpen; }
            set
            {
                if (_isDropDownOpen != value)
                {
                    _isDropDownOpen = value;
                    // Neither value is changed here; listeners are told to re-read Opacity and
                    // IsDismissed, which keep their last computed values until the next mouse
                    // update.
                    FirePropertyChanged( () => Opacity );
                    FirePropertyChanged( () => IsDismissed );
                }
            }
        }

        public bool IsExpressionDialogOpen
        {
            get { return _isExpressionDialogOpen; }
            set
            {
                if (_isExpressionDialogOpen != value)
                {
                    _isExpressionDialogOpen = value;
                    // Reapplies opacity at once, so opening the dialog hides the toolbar (opacity
                    // 0) without waiting for a mouse move.
                    UpdateState();
                }
            }

        }

        public SecurityGroups SecurityGroupsRequired
        {
            get
            {
                return _securityGroupsRequired;
            }
            set
            {
                if (_securityGroupsRequired != value)
                {
                    _securityGroupsRequired = value;
                    FirePropertyChanged( () => SecurityGroupsRequired );
                    // Recomputed before the value is pushed to the helper, so bindings see the
                    // enabled flag in step with the new groups.
                    UpdateVisibilityOnAccessDeniedIsEnabled();
                    _securityGroupsVisibilityHelper.SecurityGroupsRequired = value;
                }
            }
        }

        public VisibilityModes VisibilityOnAccessDenied
        {
            get
            {
                return _visibilityOnAccessDenied;
            }
            set
            {
                if (_visibilityOnAccessDenied != value)
                {
                    _visibilityOnAccessDenied = value;
                    _securityGroupsVisibilityHelper.VisibilityOnAccessDenied = value;
                    FirePropertyChanged( () => VisibilityOnAccessDenied );
                }
            }
        }

        public bool VisibilityOnAccessDeniedIsEnabled
        {
            get
            {
                return _visibilityOnAccessDeniedIsEnabled;
            }
            private set
            {
                if (_visibilityOnAccessDeniedIsEnabled != value)
                {
                    _visibilityOnAccessDeniedIsEnabled = value;
                    FirePropertyChanged( () => VisibilityOnAccessDeniedIsEnabled );
                }
            }
        }

        private void UpdateVisibilityOnAccessDeniedIsEnabled()
        {
            VisibilityOnAccessDeniedIsEnabled = SecurityGroupsRequired != SecurityGroups.None;
        }

        /// <summary>
        /// Pulls the helper's current values back into the properties. The setters act only on
        /// change, so values the helper already holds raise no notifications.
        /// </summary>
        public void UpdateContent()
        {
            SecurityGroupsRequired = _securityGroupsVisibilityHelper.SecurityGroupsRequired;
            VisibilityOnAccessDenied = _securityGroupsVisibilityHelper.VisibilityOnAccessDenied;
        }

        /// <summary>
        /// Places the popup's top-left corner so it sits above the pointer with an 11-unit gap:
        /// mouse (200, 300) and popup height 40 give (200, 249). If no position has been set since
        /// Reset, the result is NaN.
        /// </summary>
        public Point GetPopupPosition(Size popupSize)
        {
            return new Point( MousePosition.X + HorizontalPopupOffset, MousePosition.Y - popupSize.Height - VerticalPopupOffset );
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fields are assigned directly, so no PropertyChanged events fire. Opacity, the Control
        /// key, drop-down and dialog flags, and the security settings keep their values.
        /// </summary>
        public void Reset()
        {
            _opacityDistance = FarDismissDistance;
            _hasReceivedFirstUpdate = false;
            _hasBeenDragged = false;
            _isFocused = false;
            _isLeftMouseButtonDown = false;
            _isDismissed = false;
            _showWithContextMenu = false;
            _isRightButtonDown = false;
            _isShown = false;
            // NaN marks "no position yet" for UpdateDragState.
            _mousePosition = new Point( double.NaN, double.NaN );
        }

        #endregion // Public Methods

        #region Private Methods

        private void UpdateDragState( Point newMousePosition )
        {
            if (!IsShown)
                return;

            // Ignore the first update because GIWFormat sends a message to get the 
            // position of the mouse as soon as the module is initialized, and this
            // results in the popup's position being slightly offset from the original 
            // segments if the mouse is slightly off target.
            // This only needs to be done once, since all the segments are loaded 
            // within the same tick.

            if (double.IsNaN(_mousePosition.X) || double.IsNaN(_mousePosition.Y))
                return;

            // Latches: once any move is seen it stays true until Reset.
            if( !_hasBeenDragged )
                _hasBeenDragged = ( (_mousePosition != newMousePosition) ? true : false );
        }

        private void UpdateState()
        {
            if (!IsShown)
                return;

            // May shrink OpacityDistance before it is used for fading below.
            SetZeroOpacityDistance();

            // Checks run in priority order: an open expression dialog hides the toolbar, while
            // context-menu mode, focus or an open drop-down keep it fully opaque. Before any drag
            // it stays faint at 0.2, inside Bounds it is opaque, and outside it fades with
            // distance.
            if( IsExpressionDialogOpen )
                Opacity = 0.0;
            else
                if( ShowWithContextMenu )
                    Opacity = 1.0;
                else
                    if( IsFocused )
                        Opacity = 1.0;
                    else
                        if( IsDropDownOpen )
                            Opacity = 1.0;
                        else
                            if( !_hasBeenDragged )
                                Opacity = PopupOpacity;
                            else
                                if( Bounds.Contains( MousePosition ) )
                                    Opacity = 1.0;
                                else
                                {
                                    double distance = GetDistance(MousePosition, Bounds);
                                    if (distance > OpacityDistance)
                                        Opacity = 0.0;
                                    else
                                        Opacity = (OpacityDistance - distance) / OpacityDistance;
                                }
        }

        private void UpdateDismissState()
        {
            if (!IsShown)
                return;
                
            // Focus and an open drop-down always keep the toolbar visible, whatever the distance.
            if (IsFocused)
            {
                IsDismissed = false;
                return;
            }

            if( IsDropDownOpen )
            {
                IsDismissed = false;
                return;
            }

            double distance = GetDistance( MousePosition, Bounds );

            // In context-menu mode a left-button press more than 44 units away dismisses the
            // toolbar; any other case in that mode keeps it visible.
            if( ShowWithContextMenu )
                if( IsLeftMouseButtonDown )
                    if( distance > NearDismissDistance )
                    {
                        IsDismissed = true;
                        return;
                    }

            if (ShowWithContextMenu)
            {
                IsDismissed = false;
                return;
            }

            // Otherwise the toolbar is dismissed only once the pointer has moved more than 176
            // units from Bounds.
            if (_hasBeenDragged)
            {
                if (distance > FarDismissDistance)
                {
                    IsDismissed = true;
                    return;
                }
            }

            IsDismissed = false;
        }

        private void ShowToolbarForSelectedSegments()
        {
            if (ShowWithContextMenu)
            {
                IsShown = true;
                return;
            }

            // A dismissed toolbar is not re-shown by Control plus left click; context-menu mode
            // above ignores dismissal.
            if (IsDismissed)
                return;

            if (!IsControlKeyDown)
                return;

            if (!IsLeftMouseButtonDown)
                return;

            IsShown = true;
        }

        /// <summary>
        /// While the pointer is outside Bounds, the fade distance only changes from 11 to 22.
        /// Inside Bounds the distance is always 0, so it becomes 44 and stays there until Reset.
        /// </summary>
        private void SetZeroOpacityDistance()
        {
            if (!Bounds.Contains( MousePosition ))
            {
                if( _opacityDistance == ZeroOpacityDistanceStateOne )
                    _opacityDistance = ZeroOpacityDistanceStateTwo;
                return;
            }            

            if( _opacityDistance != ZeroOpacityDistanceStateThree )
            {
                double distance = GetDistance( MousePosition, Bounds );
                if( distance == 0 )
                    _opacityDistance = ZeroOpacityDistanceStateThree;
            }
        }

        /// <summary>
        /// Growing the rectangle to include the point adds exactly the horizontal and vertical
        /// gaps, so this gives the straight-line distance to the nearest edge or corner, and 0
        /// inside. For bounds (0,0,100,50) and point (103,54), the union is 103 by 54, so dx is 3,
        /// dy is 4 and the result is 5.
        /// </summary>
        private double GetDistance(Point mousePosition, Rect bounds)
        {
            Rect union = Rect.Union(bounds, mousePosition);
            double dx = union.Width - bounds.Width;
            double dy = union.Height - bounds.Height;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        #endregion // Private Methods

        private Rect _bounds;
        private Point _mousePosition;
        private bool _hasBeenDragged;
        private bool _isDismissed;
        /// <summary>
        /// Fade distance used by UpdateState; see SetZeroOpacityDistance.
        /// </summary>
        private double _opacityDistance;
        private double _opacity;
        private bool _isShown;
        private bool _isFocused;
        private bool _isLeftMouseButtonDown;
        private bool _showWithContextMenu;
        private bool _isRightButtonDown;
        private bool _isControlKeyDown;
        private bool _hasReceivedFirstUpdate;
        private bool _isDropDownOpen;
        private bool _isExpressionDialogOpen;
        private bool _visibilityOnAccessDeniedIsEnabled;

        private SecurityGroups _securityGroupsRequired;
        private VisibilityModes _visibilityOnAccessDenied;
        
        /// <summary>
        /// Holds the security settings that UpdateContent reads back; created once in the
        /// constructor.
        /// </summary>
        private readonly SecurityGroupsVisibilityHelperIde _securityGroupsVisibilityHelper;
    }
}
