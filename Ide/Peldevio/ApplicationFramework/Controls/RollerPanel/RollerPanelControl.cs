/*
 * Shows one UIRoller inside a roller panel and exposes it through several interfaces. Each added
 * item is stored as a string in a BindingList, and that list is the roller's data source. Callers
 * add or clear items, set the selected item and subscribe to a value-changed event. The roller's
 * SelectedIndexChanged is forwarded to those subscribers through a private delegate. Styling
 * properties go either to the panel or to the inner roller, and each resize resets the list
 * bindings so the roller reloads its items.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Resco.Drawing;
using Resco.UIElements;
using Resco.UIElements.Controls;

#endregion

namespace Peldevio.ApplicationFramework.Controls.RollerPanel
{
    /// <summary>
    /// RollerPanel control.
    /// </summary>
    [PlatformFactory(typeof(RollerPanelControl), typeof(IRollerPanel), null, 0)]
    [PlatformFactoryDesignTimeUsage]
    [PlatformFactorySimulationUsage]
    public class RollerPanelControl : UIRollerPanelControl, IRollerPanel, IRollerPanelBase, IRescoControl, IThirdPartyControl, IRollerPanelIde
    {
        /// <summary>
        /// The single roller this panel shows. It is created in the constructor and added to
        /// Rollers, so roller-level settings below act on it.
        /// </summary>
        private readonly UIRoller _roller;
        /// <summary>
        /// Holds every item as the string that Add produced from it; the roller reads its items
        /// from this list.
        /// </summary>
        private readonly BindingList<string> _dataSource;
        /// <summary>
        /// Multicast delegate behind SelectedValueChanged; it stays null until a handler is added.
        /// </summary>
        private EventHandler _valueChangedHandlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="RollerPanelControl" /> class.
        /// </summary>
        public RollerPanelControl()
        {
            _roller = new UIRoller();

            _dataSource = new BindingList<string>();
            _roller.DataSource = _dataSource;
            _roller.SelectedIndexChanged += rollerRollerControlSelectedIndexChanged;

            // A BindingContext is created here only in design mode; otherwise this constructor
            // assigns none.
            if (PeldevioDesignerProperties.IsInDesignMode)
                BindingContext = new BindingContext();

            // Create a roller
            Rollers.Add(_roller);

            AutoSize = false;
        }


        /// <summary>
        /// Gets or sets the touch scroll sensitivity.
        /// </summary>
        /// <value>
        /// The touch scroll sensitivity.
        /// </value>
        protected virtual int TouchScrollSensitivity
        {
            get { return _roller.TouchScrollSensitivity; }
            set { _roller.TouchScrollSensitivity = value; }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        protected virtual object SelectedItem
        {
            get { return _roller.SelectedItem; }
            set
            {
                // The current delay is saved so that the temporary change in the else branch is
                // undone after either branch.
                int animationDelay = _roller.AnimationDelay;
                if (value == null)
                {
                    // Null clears the selection, and Invalidate makes the roller repaint without
                    // it.
                    _roller.SelectedItem = value;
                    _roller.Invalidate();
                }
                else
                {
                    // For this assignment only, the animation delay is lowered to 1 while the
                    // roller moves to the new item.
                    _roller.AnimationDelay = 1;
                    _roller.SelectedItem = value;
                }

                // Restores the saved delay so that later scrolling uses the earlier setting.
                _roller.AnimationDelay = animationDelay;
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        protected virtual string Title
        {
            get { return _roller.Title; }
            set { _roller.Title = value; }
        }


        /// <summary>
        /// Gets or sets the call back when selected value is changed.
        /// </summary>
        /// <value>
        /// The call back of selected value is changed.
        /// </value>
        protected virtual event EventHandler SelectedValueChanged
        {
            // Handlers are kept here rather than on the roller, so they run only through
            // FireSelectedValueChanged.
            add { _valueChangedHandlers += value; }
            remove { _valueChangedHandlers -= value; }
        }


        /// <summary>
        /// Raises the <see cref="E:MouseDown" /> event.
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press inside the title band returns before base handling, so the roller never sees
            // it.
            if (CheckIfTitleClicked(e.X, e.Y))
                return;

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Adds an item to the roller.
        /// </summary>
        /// <param name="item">The item.</param>
        protected virtual void Add(object item)
            => _dataSource.Add(item.ToString());


        /// <summary>
        /// Removes all the items in the roller.
        /// </summary>
        protected virtual void Clear()
        {
            // Because this list is the data source, clearing it empties the roller.
            _dataSource.Clear();
        }


        /// <summary>
        /// Fires the selected value changed.
        /// </summary>
        protected virtual void FireSelectedValueChanged()
        {
            // With no subscribers the delegate is null and nothing is raised.
            _valueChangedHandlers?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// Rollers the roller control selected index changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Resco.UIElements.SelectedIndexChangedEventArgs" /> instance containing the event
        /// data.</param>
        private void rollerRollerControlSelectedIndexChanged(object sender, SelectedIndexChangedEventArgs e)
            => FireSelectedValueChanged();


        /// <summary>
        /// The title band height is the font height plus the vertical padding. For example, a font
        /// height of 16 with 4 pixels of padding above and below gives 24.
        /// </summary>
        private int GetTitleHeight()
            => _roller.TitleTemplate.FontHeight + _roller.TitleTemplate.Padding.Vertical;

        private bool CheckIfTitleClicked(int mouseX, int mouseY)
        {
            // A press counts as a title click only when titles are shown and a title template
            // exists. The y value is measured from the top, so with a height of 24 a press at y=10
            // is in the title and a press at y=30 is not.
            return ShowRollerTitles && _roller != null && _roller.TitleTemplate != null && (mouseY < GetTitleHeight());
        }

        #region explicite interface implementation

        Font IThirdPartyControl.Font
        {
            get => Font;
            set => Font = value;
        }

        BrushCF IRescoControl.Background
        {
            // The stored gradient is returned as a BrushCF.
            get => BackgroundGradient.ToBrushCF();
            set
            {
                // DoGradient extracts a gradient color from the brush, and that color becomes the
                // panel's background gradient.
                value.DoGradient(out GradientColor gradientColor);
                BackgroundGradient = gradientColor;
            }
        }

        /// <summary>
        /// Border color, foreground, border thickness and touch sensitivity are stored on the inner
        /// roller, not on the panel.
        /// </summary>
        Color IRescoControl.BorderColor
        {
            get => _roller.BorderColor;
            set => _roller.BorderColor = value;
        }

        Color IRescoControl.Foreground
        {
            get => _roller.ForeColor;
            set => _roller.ForeColor = value;
        }

        int IRescoControl.BorderThickness
        {
            get => _roller.BorderThickness;
            set => _roller.BorderThickness = value;
        }

        int IRescoControl.TouchScrollSensitivity
        {
            get => _roller.TouchScrollSensitivity;
            set => _roller.TouchScrollSensitivity = value;
        }


        /// <summary>
        /// Title colors, title visibility, friction, selected foreground and title font map to the
        /// panel's own base-class properties.
        /// </summary>
        Color IRollerPanelBase.TitleBackground
        {
            get => TitleBackColor;
            set => TitleBackColor = value;
        }

        Color IRollerPanelBase.TitleForeground
        {
            get => TitleForeColor;
            set => TitleForeColor = value;
        }

        bool IRollerPanelBase.IsTitleVisible
        {
            get => ShowRollerTitles;
            set => ShowRollerTitles = value;
        }

        int IRollerPanelBase.TouchScrollFriction
        {
            get => TouchScrollFriction;
            set => TouchScrollFriction = value;
        }

        Color IRollerPanelBase.SelectedForeground
        {
            get => SelectedForeColor;
            set => SelectedForeColor = value;
        }

        bool IRollerPanelBase.IsLoopScrollEnabled
        {
            get => _roller.EnableLoopScroll;
            set
            {
                _roller.EnableLoopScroll = value;
                // The panel is repainted so the loop-scroll change shows at once.
                Invalidate();
            }
        }

        Font IRollerPanelBase.TitleFont
        {
            get => TitleFont;
            set => TitleFont = value;
        }

        protected override void OnResize(EventArgs e)
        {
            // Bindings are reset before base resize handling, so the roller reloads its items from
            // the list on every resize.
            ResetBindings();
            base.OnResize(e);
        }

        private void ResetBindings()
        {
            // C# runs the base constructor before this class's constructor body assigns the list,
            // so a resize raised during base construction would find the list still null.
            if (_dataSource != null)
                _dataSource.ResetBindings();
        }


        /// <summary>
        /// These members forward to the protected virtual members, so an override in a subclass
        /// also changes how the interface behaves.
        /// </summary>
        string IRollerPanel.Title
        {
            get => Title;
            set => Title = value;
        }

        object IRollerPanel.SelectedItem
        {
            get => SelectedItem;
            set => SelectedItem = value;
        }

        event EventHandler IRollerPanel.SelectedValueChanged
        {
            add => SelectedValueChanged += value;
            remove => SelectedValueChanged -= value;
        }

        void IRollerPanel.Add(object item) => Add(item);

        void IRollerPanel.Clear() => Clear();

        /// <summary>
        /// Gives IDE code the same title height that is used for click detection.
        /// </summary>
        int IRollerPanelIde.GetTitleHeight() => GetTitleHeight();

        #endregion
    }
}
