/*
 * Presents a single scrolling roller inside a roller panel and exposes it through the panel
 * interfaces. The roller's items come from a string list bound as its data source, so adding or
 * clearing items edits that list. The roller's selection-change notification is forwarded to
 * subscribers of SelectedValueChanged. Explicit interface members pass through to protected
 * virtual members or to the panel's own style properties. Mouse presses inside the title strip are
 * consumed before the base panel sees them.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Resco.Drawing;
using Resco.UIElements;
using Resco.UIElements.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.RollerPanel
{
    /// <summary>
    ///     The runtime variant of <see cref="RollerPanelControl" />
    /// </summary>
    [PlatformFactory(typeof(RollerPanelControlCF), typeof(IRollerPanel))]
    [PlatformFactoryUsage(TargetPlatform.WindowsCE)]
    public class RollerPanelControlCF : UIRollerPanelControl, IRollerPanel, IRollerPanelIde
    {
        #region Fields

        /// <summary>
        /// The only roller in the panel, created in the constructor and added to Rollers there.
        /// </summary>
        private readonly UIRoller m_roller;
        /// <summary>
        /// Combined handler list behind SelectedValueChanged; null while nobody is subscribed.
        /// </summary>
        private EventHandler m_selectedValueChanged;
        /// <summary>
        /// Backing item list for the roller, bound as its data source, so Add and Clear act on the
        /// roller's contents through this list.
        /// </summary>
        private readonly BindingList<string> m_value;

        #endregion

        #region RescoRollerPanelControlCF

        /// <summary>
        ///     Constructor.
        /// </summary>
        public RollerPanelControlCF() : base()
        {
            m_roller = new UIRoller();
            m_roller.SelectedIndexChanged += OnSelectedIndexChanged;

            m_value = new BindingList<string>();
            m_roller.DataSource = m_value;

            // In design mode the control gets its own BindingContext, so the data source binding
            // has a context to resolve against.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                BindingContext = new BindingContext();
            }

            // Registering the roller in the panel's Rollers collection is what places it in the
            // panel.
            Rollers.Add(m_roller);

            // Automatic sizing is turned off, so the panel keeps the size it is given.
            AutoSize = false;
            
        }

        #endregion

        /// <summary>Indicates the sensitivity to touch dragging.</summary>
        protected virtual int TouchScrollSensitivity
        {
            get => m_roller.TouchScrollSensitivity;
            set => m_roller.TouchScrollSensitivity = value;
        }

        #region CF Mouse Event

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press claimed by HandleMouseDown skips the base handler, so a tap on the title
            // does not reach the base panel's mouse handling.
            if (HandleMouseDown(e.X, e.Y))
                return;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Returns true only when titles are shown, the roller has a title template, and the press
        /// lies above the title height. Example: FontHeight 14 with 3 pixels padding top and bottom
        /// gives 20, so Y 15 returns true and Y 25 returns false.
        /// </summary>
        private bool HandleMouseDown(int mouseX, int mouseY)
        {
            if (!ShowRollerTitles)
                return false;
            var mouseInTitleRange = m_roller?.TitleTemplate != null;
            if (!mouseInTitleRange)
                return false;

            int titleHeight = 0;
            if (mouseInTitleRange)
            {
                titleHeight = m_roller.TitleTemplate.FontHeight + m_roller.TitleTemplate.Padding.Vertical;
            }

            if (mouseY < titleHeight)
                return true;
            return false;
        }

        #endregion

        #region IThirdPartyControl Members

        protected virtual void Add(object item)
        {
            // Only the item's ToString text is stored, so the selected item read back is that
            // string, not the original object; a null item throws NullReferenceException here.
            m_value.Add(item.ToString());
        }

        protected virtual void Clear()
        {
            m_value.Clear();
        }

        protected virtual object SelectedItem
        {
            get => m_roller.SelectedItem;
            set
            {
                // The animation delay is set to 0 for the assignment so the roller jumps straight
                // to the new item, then the stored delay is restored.
                var animationDelayStore = m_roller.AnimationDelay;
                m_roller.AnimationDelay = 0;
                m_roller.SelectedItem = value;
                // For null, the selection is assigned a second time and the roller is invalidated
                // so it repaints.
                if (value == null)
                {
                    m_roller.SelectedItem = value;
                    m_roller.Invalidate();
                }
                m_roller.AnimationDelay = animationDelayStore;
            }
        }

        protected virtual event EventHandler SelectedValueChanged
        {
            // Handlers are kept in m_selectedValueChanged through Delegate.Combine and
            // Delegate.Remove, so the panel, not the roller, owns the subscriber list.
            add { this.m_selectedValueChanged = (EventHandler)Delegate.Combine(this.m_selectedValueChanged, value); }
            remove { this.m_selectedValueChanged = (EventHandler)Delegate.Remove(this.m_selectedValueChanged, value); }
        }

        protected virtual void FireSelectedValueChanged()
        {
            if (this.m_selectedValueChanged != null)
                this.m_selectedValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each index change on the roller raises SelectedValueChanged with EventArgs.Empty; the
        /// index details are not passed on.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, SelectedIndexChangedEventArgs e)
        {
            FireSelectedValueChanged();
        }

        protected virtual string Title
        {
            get => m_roller.Title;
            set => m_roller.Title = value;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_roller != null)
                {
                    // Detaches the panel's handler from the roller when disposing, so the roller
                    // no longer calls back into this panel.
                    m_roller.SelectedIndexChanged -= OnSelectedIndexChanged;
                }
            }
            base.Dispose(disposing);
        }

        #region IRescoControls

        Font IThirdPartyControl.Font
        {
            get => Font;
            set => Font = value;
        }

        BrushCF IRescoControl.Background
        {
            // The background is stored as a GradientColor; reads convert it to BrushCF, and writes
            // convert the BrushCF back through ToGradientColor.
            get => BackgroundGradient.ToBrushCF();
            set
            {
                GradientColor gradientColor;
                value.ToGradientColor(out gradientColor);
                BackgroundGradient = gradientColor;
            }
        }

        System.Drawing.Color IRescoControl.BorderColor
        {
            get => BorderColor;
            set => BorderColor = value;
        }

        System.Drawing.Color IRescoControl.Foreground
        {
            get => ForeColor;
            set => ForeColor = value;
        }

        int IRescoControl.BorderThickness
        {
            get => BorderThickness;
            set => BorderThickness = value;
        }

        int IRescoControl.TouchScrollSensitivity
        {
            // Routed through the protected virtual property, so an override in a derived class
            // also applies to interface callers.
            get => TouchScrollSensitivity;
            set => TouchScrollSensitivity = value;
        }
        #endregion

        #region Implementation of IRollerPanelBase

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
            get => m_roller.EnableLoopScroll;
            set
            {
                m_roller.EnableLoopScroll = value;
                // The panel is invalidated after the roller's loop setting changes, so it
                // repaints.
                Invalidate();
            }

        }

        Font IRollerPanelBase.TitleFont
        {
            get => TitleFont;
            set => TitleFont = value;

        }

        #endregion

        #region Implementation of IRollerPanel

        void IRollerPanel.Add(object item)
        {
            // Interface members forward to protected virtual ones, so derived classes can change
            // the behaviour that IRollerPanel callers get.
            Add(item);
        }

        void IRollerPanel.Clear()
        {
            Clear();
        }

        object IRollerPanel.SelectedItem
        {
            get => SelectedItem;
            set => SelectedItem = value;
        }

        event EventHandler IRollerPanel.SelectedValueChanged
        {
            // Subscribers added through the interface end up in m_selectedValueChanged through the
            // protected event.
            add { SelectedValueChanged += value; }
            remove { SelectedValueChanged -= value; }
        }

        string IRollerPanel.Title
        {
            get => Title;
            set => Title = value;
        }
        #endregion

        #region IRollerPanelIde Implementation

        int IRollerPanelIde.GetTitleHeight()
        {
            // Every call throws NotSupportedException, so callers going through IRollerPanelIde
            // cannot get a title height from this type.
            throw new NotSupportedException();
        }
        #endregion
    }
}
