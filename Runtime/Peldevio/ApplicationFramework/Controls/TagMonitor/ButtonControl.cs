/*
 * Hosts three buttons (delete-selected, add and clear) in a strip docked to one edge of its
 * parent, and lays them out itself with fixed sizes and margins. Every size, margin, position and
 * visibility setter leads to updateControlLayout. Visibility changes first go through
 * UpdateButtonsStatus, which adds buttons to or removes them from Controls so that only shown
 * buttons take a slot. Both paths do nothing while m_initComplete is false. The constructor and
 * ISupportInitialize.BeginInit/EndInit use that flag to batch property changes and run one layout
 * pass at the end.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
    public partial class ButtonControl : UserControl, ISupportInitialize
    {
        #region Fields
        /// <summary>
        /// Kept as strings so they can serve both as PeldevioDefaultValue attribute arguments and,
        /// through int.Parse in the constructor, as the initial sizes in pixels.
        /// </summary>
        public const string DefaultButtonWidthString = "130";
        public const string DefaultButtonHeightString = "40";

        /// <summary>
        /// While false, layout and button syncing are skipped. It is set at the end of the
        /// constructor and in EndInit, and cleared in BeginInit.
        /// </summary>
        private bool m_initComplete;
        private int m_buttonMargin;
        private int m_buttonWidth;
        private int m_buttonHeight;
        #endregion

        #region Constructor/Dispose
        public ButtonControl()
        {
            // Every property set below runs with the flag false, so values are only stored. No
            // layout pass runs in the constructor itself, so the first arrangement comes from
            // EndInit or a later property change.
            m_initComplete = false;

            InitializeComponent();

            ButtonWidth = int.Parse(DefaultButtonWidthString);
            ButtonHeight = int.Parse(DefaultButtonHeightString);
            ButtonMargin = 5;
            ButtonPosition = Position.Right;

            AddButtonIsVisible = true;
            DeleteSelectedButtonIsVisible = true;
            ClearButtonIsVisible = true;

            Dock = DockStyle.Right;

            m_initComplete = true;
        }
        #endregion

        #region Properties
        [PeldevioDefaultValue(5)]
        public int ButtonMargin
        {
            get { return m_buttonMargin; }

            set
            {
                if (m_buttonMargin == value)
                    return;

                m_buttonMargin = value;

                updateControlLayout();
            }
        }

        [PeldevioDefaultValue(DockStyle.Right)]
        public override DockStyle Dock
        {
            get { return base.Dock; }

            set
            {
                // None and Fill are ignored and the current dock is kept, so the strip stays
                // attached to one edge.
                if (value == DockStyle.None || value == DockStyle.Fill)
                {
                    return;
                }

                base.Dock = value;

                updateControlLayout();
            }
        }

        [PeldevioDefaultValue(DefaultButtonWidthString)]
        public int ButtonWidth
        {
            get { return m_buttonWidth; }

            set
            {
                if (m_buttonWidth == value)
                    return;

                m_buttonWidth = value;

                updateControlLayout();
            }
        }

        [PeldevioDefaultValue(DefaultButtonHeightString)]
        public int ButtonHeight
        {
            get { return m_buttonHeight; }

            set
            {
                if (m_buttonHeight == value)
                    return;

                m_buttonHeight = value;

                updateControlLayout();
            }
        }

        [PeldevioDefaultValue(Position.Right)]
        public Position ButtonPosition
        {
            // Position is derived from Dock rather than stored, so setting Dock directly also
            // changes what this returns.
            get { return convertDockStyleToPosition(Dock); }

            set
            {
                Dock = convertPositionToDockStyle(value);

                updateControlLayout();
            }
        }

        [PeldevioDefaultValue(true)]
        public bool DeleteSelectedButtonIsVisible
        {
            get { return m_DeleteSelectedButton.Visible; }

            set
            {
                // The button's own Visible flag is the stored setting, and UpdateButtonsStatus
                // then brings Controls in line with it.
                m_DeleteSelectedButton.Visible = value;
                UpdateButtonsStatus();
            }
        }

        [PeldevioDefaultValue(true)]
        public bool AddButtonIsVisible
        {
            get { return m_AddButton.Visible; }

            set
            {
                m_AddButton.Visible = value;
                UpdateButtonsStatus();
            }
        }

        [PeldevioDefaultValue(true)]
        public bool ClearButtonIsVisible
        {
            get { return m_ClearButton.Visible; }

            set
            {
                m_ClearButton.Visible = value;
                UpdateButtonsStatus();
            }
        }

        public override Font Font
        {
            get { return base.Font; }

            set
            {
                // Each button is assigned directly because a hidden button is removed from
                // Controls and so would not inherit the font from this control.
                base.Font = value;
                m_ClearButton.Font = value;
                m_AddButton.Font = value;
                m_DeleteSelectedButton.Font = value;
            }
        }
        #endregion

        #region Private methods
        private static Position convertDockStyleToPosition(DockStyle dock)
        {
            // Left, Right, Top and Bottom map one to one; any other dock, such as None or Fill,
            // falls back to Right.
            switch (dock)
            {
                case DockStyle.Left:
                    return Position.Left;

                case DockStyle.Right:
                    return Position.Right;

                case DockStyle.Top:
                    return Position.Top;

                case DockStyle.Bottom:
                    return Position.Bottom;

                default:
                    return Position.Right;
            }
        }

        private static DockStyle convertPositionToDockStyle(Position value)
        {
            switch (value)
            {
                case Position.Left:
                    return DockStyle.Left;

                case Position.Right:
                    return DockStyle.Right;

                case Position.Top:
                    return DockStyle.Top;

                case Position.Bottom:
                    return DockStyle.Bottom;

                default:
                    return DockStyle.Right;
            }
        }

        /// <summary>
        /// Brings the Controls collection in line with the three visibility settings in the fixed
        /// order delete-selected, add, clear. Each call's returned index is passed on to the next,
        /// and the strip is laid out again afterwards.
        /// </summary>
        private void UpdateButtonsStatus()
        {
            int count = 0;

            if (!m_initComplete)
                return;

            SuspendLayout();

            // Deleted Selected Button Status
            count = addButtonRemoveButtonsFromControls(m_DeleteSelectedButton, DeleteSelectedButtonIsVisible, count);

            // AddButton Status
            count = addButtonRemoveButtonsFromControls(m_AddButton, AddButtonIsVisible, count);

            // ClearButton Status
            addButtonRemoveButtonsFromControls(m_ClearButton, ClearButtonIsVisible, count);

            // Update display position
            updateControlLayout();

            ResumeLayout();
        }

        /// <summary>
        /// A shown button is put in Controls if missing, made visible and moved to child index
        /// count. A hidden button is removed, so the layout loops, which walk Controls, give it no
        /// slot and the remaining buttons close the gap.
        /// </summary>
        private int addButtonRemoveButtonsFromControls(System.Windows.Forms.Button button, bool visible, int count)
        {
            if (visible)
            {
                if (!Controls.Contains(button))
                {
                    Controls.Add(button);
                }
                button.Visible = true;
                Controls.SetChildIndex(button, count);

                return count++;
            }
            if (Controls.Contains(button))
                Controls.Remove(button);

            return count;
        }

        private bool HasControls
        {
            // False when every button is hidden, which makes the layouts shrink the strip to zero
            // thickness.
            get { return Controls.Count > 0; }
        }

        private void updateControlLayout()
        {
            if (!m_initComplete)
                return;
            SuspendLayout();

            // Left and right docks stack the buttons in a column; top, bottom and any other dock
            // place them in a row.
            switch (Dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    updateLeftRightLayout();
                    break;

                case DockStyle.Top:
                case DockStyle.Bottom:
                default:
                    updateTopBottomLayout();
                    break;
            }

            // Passing true forces the pending layout, so the new positions and sizes take effect
            // at once.
            ResumeLayout(true);
        }

        private void updateTopBottomLayout()
        {
            int left = ButtonMargin;

            // Walks from the highest child index down, so the last child is placed leftmost. With
            // width 130 and margin 5 the lefts are 5, 145 and 285, since each step adds 130 + 2 ×
            // 5.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                System.Windows.Forms.Control currentControl = Controls[i];

                // Docking is cleared so that the explicit Left and Top below take effect.
                currentControl.Dock = DockStyle.None;
                currentControl.Left = left;
                currentControl.Top = ButtonMargin;
                currentControl.Width = ButtonWidth;
                currentControl.Height = ButtonHeight;
                left += currentControl.Width + 2 * ButtonMargin;
            }
            // The strip is one button tall plus a margin on each side: 40 + 2 × 5 = 50 with the
            // defaults, or 0 when no button is shown.
            Height = HasControls ? ButtonHeight + 2 * ButtonMargin : 0;
        }

        private void updateLeftRightLayout()
        {
            int top = ButtonMargin;

            // Same walk as the row layout but vertical: with height 40 and margin 5 the tops are
            // 5, 55 and 105.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                System.Windows.Forms.Control currentControl = Controls[i];

                currentControl.Dock = DockStyle.None;
                currentControl.Left = ButtonMargin;
                currentControl.Top = top;
                currentControl.Width = ButtonWidth;
                currentControl.Height = ButtonHeight;
                top += currentControl.Height + 2 * ButtonMargin;
            }
            // The strip width becomes 130 + 2 × 5 = 140 with the defaults, or 0 when no button is
            // shown.
            Width = HasControls ? ButtonWidth + 2 * ButtonMargin : 0;
        }

        #endregion

        #region Implement ISupportInitialize

        void ISupportInitialize.BeginInit()
        {
            // Property sets that follow are only stored until EndInit.
            m_initComplete = false;
        }

        void ISupportInitialize.EndInit()
        {
            m_initComplete = true;
            // Runs a single sync and layout pass for everything set since BeginInit.
            UpdateButtonsStatus();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Buttons are disposed explicitly because a hidden one is not in Controls, so
                // base.Dispose would not dispose it along with the child controls.
                if (m_DeleteSelectedButton != null)
                    m_DeleteSelectedButton.Dispose();

                if (m_AddButton != null)
                    m_AddButton.Dispose();

                if (m_ClearButton != null)
                    m_ClearButton.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
