/*
 * Reacts to a command execution by either dropping keyboard focus or moving it away from the
 * attached element, as chosen by two dependency properties read at that moment.
 */
using System.Windows;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    /// <summary>
    /// When the command executes, this clears keyboard focus if ClearFocus is true. Otherwise it
    /// moves focus in Direction, which defaults to Next.
    /// </summary>
    public class MoveFocusOnCommandBehavior : ExecuteNotifiedCommandBehavior
    {
        /// <summary>
        /// The default of Next makes an unset behavior act like Tab from the attached element.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register("Direction", typeof (FocusNavigationDirection), typeof (MoveFocusOnCommandBehavior),
                new PropertyMetadata(FocusNavigationDirection.Next));

        /// <summary>
        /// False by default, so focus is moved rather than cleared unless set.
        /// </summary>
        public static readonly DependencyProperty ClearFocusProperty =
            DependencyProperty.Register("ClearFocus", typeof (bool), typeof (MoveFocusOnCommandBehavior),
                new PropertyMetadata(false));

        public FocusNavigationDirection Direction
        {
            get { return (FocusNavigationDirection)GetValue(DirectionProperty);}
            set { SetValue(DirectionProperty, value);}
        }

        public bool ClearFocus
        {
            get {return (bool)GetValue(ClearFocusProperty);}
            set { SetValue(ClearFocusProperty,value);}
        }

        /// <summary>
        /// Called through the base class override; if MoveFocus returns false because no element
        /// lies in Direction, keyboard focus is cleared.
        /// </summary>
        protected override void Executed(object parameter)
        {
            // When true, Direction is ignored entirely.
            if (ClearFocus)
            {
                System.Windows.Input.Keyboard.ClearFocus();
            }
            else
                if(!AssociatedObject.MoveFocus(new TraversalRequest(Direction)))
                    System.Windows.Input.Keyboard.ClearFocus();
        }
    }
}
