/*
 * Hosts eleven alarm-command buttons and stacks the visible ones along the edge the control is
 * docked to, then sizes itself to fit them. Each XxxButtonIsVisible setter records a flag and sets
 * the button's Visible. Unless layout is suspended, it then runs DockButtonControl(), which adds
 * or removes buttons from Controls in a fixed order and calls DockButtonControl(DockStyle) to
 * position them and set this control's width or height. The constructor, ISupportInitialize and
 * the internal Suspend/Resume pair share the suspendLayoutInInitialize flag. While it is set,
 * every layout pass returns early, so whoever sets it must clear it and request a pass.
 */
using Core.Component.Api.ComponentModel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
	/// <summary>
	/// Docking is limited to Left, Top, Right or Bottom, and ButtonPosition is the same setting
	/// expressed as Interfaces.Position.
	/// </summary>
	public class ButtonControl : UserControl, ISupportInitialize
	{
        /// <summary>
        /// These string constants serve both the PeldevioDefaultValue attributes on ButtonWidth and
        /// ButtonHeight and, through Convert.ToInt32, the initial field values of 90 and 40.
        /// </summary>
        public const string DefaultButtonWidthString = "90";
        public const string DefaultButtonHeightString = "40";

        private int buttonWidth = Convert.ToInt32(DefaultButtonWidthString);

        private int buttonHeight = Convert.ToInt32(DefaultButtonHeightString);

        private int buttonMargin = 5;

        /// <summary>
        /// While true, both DockButtonControl overloads return without touching layout and the
        /// visibility setters skip their layout call, so only the flag fields and the buttons'
        /// Visible change.
        /// </summary>
        private bool suspendLayoutInInitialize = false;

		/// <summary>
		/// Each of these flags holds one button's requested visibility; DockButtonControl reads the
		/// flags, not the buttons' Visible, to decide which buttons belong in Controls.
		/// </summary>
		private bool acknowledgeAllButtonIsVisible;

		private bool acknowledgeVisibleButtonIsVisible;

		private bool acknowledgeSelectedButtonIsVisible;

		private bool clearButtonIsVisible;

		private bool clearVisibleButtonIsVisible;

		private bool searchButtonIsVisible;

		private bool filterButtonIsVisible;

		private bool infoButtonIsVisible;

		private bool pauseButtonIsVisible;

		private bool toggleIsEnabledButtonIsVisible;

		private bool manageButtonIsVisible;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Gets or sets the margin around the buttons.
		/// </summary>
		/// <value>The margin around the buttons.</value>
		[PeldevioDefaultValue(5)]
		public int ButtonMargin
		{
			get { return buttonMargin; }
			// Changing the margin here, or the width or height below, does not relayout; the new
			// value is used by the next DockButtonControl pass.
			set { buttonMargin = value; }
		}

        /// <summary>
        /// Gets or sets the dock style; None and Fill are ignored.
        /// </summary>
        /// <value>The dock style.</value>
        [PeldevioDefaultValue(DockStyle.Right)]
        public override DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                // None and Fill are dropped silently and the previous dock style stays, so the
                // positioning code only receives an edge dock through this setter.
                if (value != DockStyle.None && value != DockStyle.Fill)
                {
                    base.Dock = value;
                    // Repositions the buttons for the new edge only; membership of Controls is not
                    // re-evaluated here, and during initialization the call returns immediately.
                    DockButtonControl(value);
                }
            }
        }

        [PeldevioDefaultValue(DefaultButtonWidthString)]
        public int ButtonWidth
        {
            get { return buttonWidth; }
            set { buttonWidth = value; }
        }

        [PeldevioDefaultValue(DefaultButtonHeightString)]
        public int ButtonHeight
        {
            get { return buttonHeight; }
            set { buttonHeight = value; }
        }

        [PeldevioDisplayName("Property_ButtonPosition")]
        [PeldevioDefaultValue(Interfaces.Position.Right)]
        public Interfaces.Position ButtonPosition
        {
            // Reads through Dock, so any dock style without a Position counterpart reports Right.
            get { return DockStyleToPosition(Dock); }
            set
            {
                // Goes through the Dock setter, so its None/Fill filtering and the repositioning
                // apply here too.
                Dock = PositionToDockStyle(value);
            }
        }

	

		[PeldevioDefaultValue(true)]
		public bool AcknowledgeAllButtonIsVisible
		{
			get
			{
				return this.acknowledgeAllButtonIsVisible;
			}
			set
			{
				this.acknowledgeAllButtonIsVisible = value;
                // The button's Visible is updated even while layout is suspended; every visibility
                // setter below follows the same pattern.
                this.m_AcknowledgeAllButton.Visible = value;

                // Skipping the layout pass while suspended lets many flags change before a single
                // DockButtonControl call from EndInit or ResumeButtonLayout(true).
                if (!suspendLayoutInInitialize)
                    DockButtonControl();
			}
		}

		[PeldevioDefaultValue(false)]
		public bool AcknowledgeVisibleButtonIsVisible
		{
			get
			{
				return this.acknowledgeVisibleButtonIsVisible;
			}
			set
			{
				this.acknowledgeVisibleButtonIsVisible = value;
                this.m_AcknowledgeVisibleButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(true)]
		public bool AcknowledgeSelectedButtonIsVisible
		{
			get
			{
				return this.acknowledgeSelectedButtonIsVisible;
			}
			set
			{
				this.acknowledgeSelectedButtonIsVisible = value;
                this.m_AcknowledgeSelectedButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(true)]
		public bool ClearButtonIsVisible
		{
			get
			{
				return this.clearButtonIsVisible;
			}
			set
			{
				this.clearButtonIsVisible = value;
                this.m_ClearButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(false)]
		public bool ClearVisibleButtonIsVisible
		{
			get
			{
				return this.clearVisibleButtonIsVisible;
			}
			set
			{
				this.clearVisibleButtonIsVisible = value;
                this.m_ClearVisibleButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(true)]
		public bool SearchButtonIsVisible
		{
			get
			{
				return this.searchButtonIsVisible;
			}
			set
			{
				this.searchButtonIsVisible = value;
                this.m_SearchButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(true)]
		public bool FilterButtonIsVisible
		{
			get
			{
				return this.filterButtonIsVisible;
			}
			set
			{
				this.filterButtonIsVisible = value;
                this.m_FilterButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(true)]
		public bool InfoButtonIsVisible
		{
			get
			{
				return this.infoButtonIsVisible;
			}
			set
			{
				this.infoButtonIsVisible = value;
                this.m_InfoButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(true)]
		public bool PauseButtonIsVisible
		{
			get
			{
				return this.pauseButtonIsVisible;
			}
			set
			{
				this.pauseButtonIsVisible = value;
                this.m_PauseButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(false)]
		public bool ToggleIsEnabledButtonIsVisible
		{
			get
			{
				return this.toggleIsEnabledButtonIsVisible;
			}
			set
			{
				this.toggleIsEnabledButtonIsVisible = value;
                this.m_ToggleIsEnabledButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		[PeldevioDefaultValue(false)]
		public bool ManageButtonIsVisible
		{
			get
			{
				return this.manageButtonIsVisible;
			}
			set
			{
				this.manageButtonIsVisible = value;
                this.m_ManageButton.Visible = value;

                if (!suspendLayoutInInitialize)
                    DockButtonControl();
            }
		}

		/// <summary>
		/// A hidden button is taken out of Controls by the layout pass, but its field keeps the
		/// instance, which is why Font and Dispose address each button directly.
		/// </summary>
		public System.Windows.Forms.Button m_AcknowledgeSelectedButton;

		public System.Windows.Forms.Button m_AcknowledgeAllButton;

		public System.Windows.Forms.Button m_AcknowledgeVisibleButton;

		public System.Windows.Forms.Button m_ClearButton;

		public System.Windows.Forms.Button m_ClearVisibleButton;

		public System.Windows.Forms.Button m_SearchButton;

		public System.Windows.Forms.Button m_FilterButton;

		public System.Windows.Forms.Button m_InfoButton;

		public System.Windows.Forms.Button m_PauseButton;

		public System.Windows.Forms.Button m_ToggleIsEnabledButton;

		public System.Windows.Forms.Button m_ManageButton;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ButtonControl()
		{
            // Set before InitializeComponent so the assignments below only record flags and button
            // visibility without laying out.
            suspendLayoutInInitialize = true;

			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();

			// The initial state comes from these assignments; the PeldevioDefaultValue attributes
			// on the properties are not read anywhere in this class.
			this.AcknowledgeAllButtonIsVisible = true;
			this.AcknowledgeVisibleButtonIsVisible = false;
			this.AcknowledgeSelectedButtonIsVisible = true;
			this.ClearButtonIsVisible = true;
			this.ClearVisibleButtonIsVisible = false;
			this.SearchButtonIsVisible = false;
			this.FilterButtonIsVisible = true;
			this.InfoButtonIsVisible = true;
			this.PauseButtonIsVisible = true;
			this.ToggleIsEnabledButtonIsVisible = false;
			this.ManageButtonIsVisible = false;
			this.ButtonPosition = Interfaces.Position.Right;
			// ButtonPosition above already set Dock to Right through PositionToDockStyle; this
			// line assigns it directly again.
			this.Dock = System.Windows.Forms.DockStyle.Right;

            // Clearing the flag does not lay out by itself. All eleven buttons added by
            // InitializeComponent stay in Controls until a layout pass runs, triggered by a
            // visibility or dock change, ResumeButtonLayout(true) or EndInit.
            suspendLayoutInInitialize = false;
		}

		#endregion

        #region Properties
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				// Every button is set explicitly because a hidden button is out of Controls and
				// would not pick up this control's font, so this keeps fonts consistent when it is
				// added back.
				base.Font = value;
				this.m_FilterButton.Font = value;
				this.m_InfoButton.Font = value;
				this.m_ManageButton.Font = value;
				this.m_AcknowledgeSelectedButton.Font = value;
				this.m_ClearVisibleButton.Font = value;
				this.m_ClearButton.Font = value;
				this.m_SearchButton.Font = value;
				this.m_AcknowledgeVisibleButton.Font = value;
				this.m_ToggleIsEnabledButton.Font = value;
				this.m_PauseButton.Font = value;
				this.m_AcknowledgeAllButton.Font = value;
			}
		}

		private bool IsChildItem
		{
			// After a layout pass Controls holds only visible buttons, so this is true when at
			// least one button is shown; before the first pass it counts all eleven.
			get { return this.Controls.Count > 0; }
		}
        #endregion

        #region Methods

		/// <summary>
		/// Sets the focus to the m_AcknowledgeAllButton if it is visible
		/// </summary>
		/// <returns>Return true if the button was focused. Return false if the button was not focused since it is not visible.</returns>
		public bool SetFocusToAcknowledgeAllButton()
		{
			// Checks the flag rather than the button's actual Visible or the result of Focus, so
			// true means focus was requested, not that it was obtained.
			if (this.AcknowledgeAllButtonIsVisible)
			{
				this.m_AcknowledgeAllButton.Focus();
				return true;
			}
			return false;
		}

        #endregion

        #region Dispose
        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Each button is disposed by reference because hidden ones are not in Controls,
				// and the base class only disposes its child controls.
				if (m_AcknowledgeSelectedButton != null) m_AcknowledgeSelectedButton.Dispose();
				if (m_AcknowledgeAllButton != null) m_AcknowledgeAllButton.Dispose();
				if (m_AcknowledgeVisibleButton != null) m_AcknowledgeVisibleButton.Dispose();
				if (m_ClearButton != null) m_ClearButton.Dispose();
				if (m_ClearVisibleButton != null) m_ClearVisibleButton.Dispose();
				if (m_SearchButton != null) m_SearchButton.Dispose();
				if (m_FilterButton != null) m_FilterButton.Dispose();
				if (m_InfoButton != null) m_InfoButton.Dispose();
				if (m_PauseButton != null) m_PauseButton.Dispose();
				if (m_ToggleIsEnabledButton != null) m_ToggleIsEnabledButton.Dispose();
                if (m_ManageButton != null) m_ManageButton.Dispose();
			}

			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
        #endregion

        #region Private Methods

        private Interfaces.Position DockStyleToPosition(DockStyle dock)
        {
            // Styles without a Position counterpart, such as None or Fill, fall back to Right.
            switch (dock)
            {
                case DockStyle.Left:
                    return Interfaces.Position.Left;
                case DockStyle.Top:
                    return Interfaces.Position.Top;
                case DockStyle.Right:
                    return Interfaces.Position.Right;
                case DockStyle.Bottom:
                    return Interfaces.Position.Bottom;
                default:
                    return Interfaces.Position.Right;
            }
        }

        private DockStyle PositionToDockStyle(Interfaces.Position pos)
        {
            // Unknown Position values fall back to DockStyle.Right, matching the fallback in
            // DockStyleToPosition.
            switch (pos)
            {
                case Interfaces.Position.Left:
                    return DockStyle.Left;
                case Interfaces.Position.Top:
                    return DockStyle.Top;
                case Interfaces.Position.Right:
                    return DockStyle.Right;
                case Interfaces.Position.Bottom:
                    return DockStyle.Bottom;
                default:
                    return DockStyle.Right;
            }
        }

        private void DockButtonControl()
        {
            // Returns before SuspendLayout, so an early exit leaves no unmatched suspend.
            if(suspendLayoutInInitialize)
                return;

            // DockContainedButtons returns buttonCount unchanged, so each visible button is moved
            // to child index 0 in turn, and the first one handled ends at the highest index. The
            // positioning loops run from the highest index down, so screen order follows the call
            // order below. For example, with Selected, All and Clear visible, the indices end as
            // Clear 0, All 1 and Selected 2, and Selected is placed first.
            int buttonCount = 0;
            this.SuspendLayout();
            buttonCount = DockContainedButtons(AcknowledgeSelectedButtonIsVisible, m_AcknowledgeSelectedButton, buttonCount);
            buttonCount = DockContainedButtons(AcknowledgeAllButtonIsVisible, m_AcknowledgeAllButton, buttonCount);
            buttonCount = DockContainedButtons(AcknowledgeVisibleButtonIsVisible, m_AcknowledgeVisibleButton, buttonCount);
            buttonCount = DockContainedButtons(ClearButtonIsVisible, m_ClearButton, buttonCount);
            buttonCount = DockContainedButtons(ClearVisibleButtonIsVisible, m_ClearVisibleButton, buttonCount);
            buttonCount = DockContainedButtons(SearchButtonIsVisible, m_SearchButton, buttonCount);
            buttonCount = DockContainedButtons(FilterButtonIsVisible, m_FilterButton, buttonCount);
            buttonCount = DockContainedButtons(InfoButtonIsVisible, m_InfoButton, buttonCount);
            buttonCount = DockContainedButtons(PauseButtonIsVisible, m_PauseButton, buttonCount);
            buttonCount = DockContainedButtons(ToggleIsEnabledButtonIsVisible, m_ToggleIsEnabledButton, buttonCount);
            buttonCount = DockContainedButtons(ManageButtonIsVisible, m_ManageButton, buttonCount);
            // Positioning runs after membership is settled, so the loops cover only visible
            // buttons and the size reflects their count.
            DockButtonControl(Dock);
            // Ends the outer SuspendLayout; DockButtonControl(Dock) suspends and resumes its own
            // level inside.
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Adds a visible button to Controls if it is missing and moves it to index buttonCount, or
        /// removes a hidden one; the index passed in is returned as received.
        /// </summary>
        private int DockContainedButtons(bool visible, System.Windows.Forms.Button button, int buttonCount)
        {
            if (visible)
            {
                if (Controls.Contains(button))
                {
                    Controls.SetChildIndex(button, buttonCount);
                }
                else
                {
                    Controls.Add(button);
                    Controls.SetChildIndex(button, buttonCount);
                }
                // Keeps the button shown once it is back in Controls.
                button.Visible = visible;
            }
            else
            {
                // Removing a hidden button takes it out of the positioning loops and out of
                // IsChildItem, so it leaves no gap in the stack.
                if (Controls.Contains(button))
                    Controls.Remove(button);
            }
            return buttonCount;
        }

        private void DockButtonControl(DockStyle dock)
        {
            // Checked again here because the Dock setter calls this overload directly.
            if (suspendLayoutInInitialize)
                return;

            this.SuspendLayout();

            switch (dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:

                    // For vertical stacking, each button gets ButtonWidth by ButtonHeight at x =
                    // ButtonMargin, and each top is the previous top plus the height plus two
                    // margins. With the defaults 90, 40 and 5, the tops are 5, 55 and 105, and the
                    // control is 100 wide.
                    int top = ButtonMargin;
                    for (int index = Controls.Count - 1; index >= 0; index--)
                    {
                        // Clearing the child's Dock lets the explicit coordinates below take
                        // effect.
                        Controls[index].Dock = DockStyle.None;
                        Controls[index].Height = buttonHeight;
                        Controls[index].Left = ButtonMargin;
                        Controls[index].Top = top;
                        top += Controls[index].Height + (ButtonMargin * 2);
                        Controls[index].Width = buttonWidth;
                    }
                    // Width collapses to 0 when no button remains; height is left to the docking
                    // parent.
                    this.Width = (IsChildItem) ? this.ButtonWidth + (2 * this.ButtonMargin) : 0;
                    break;

                // Top and Bottom land here, as would any other style passed in. Buttons run left
                // to right, each left being the previous left plus the width plus two margins,
                // which gives 5, 105 and 205 with the defaults; the control is 50 high.
                default:
                    int left = ButtonMargin;
                    for (int i = Controls.Count - 1; i >= 0; i--)
                    {
                        Controls[i].Dock = DockStyle.None;
                        Controls[i].Top = ButtonMargin;
                        Controls[i].Width = buttonWidth;
                        Controls[i].Left = left;
                        Controls[i].Height = buttonHeight;
                        left += Controls[i].Width + (ButtonMargin * 2);
                    }
                    // Height collapses to 0 when no button remains; width is left to the docking
                    // parent.
                    this.Height = (IsChildItem) ? this.ButtonHeight + (2 * this.ButtonMargin) : 0;
                    break;
            }

            this.ResumeLayout(true);
        }

        #endregion

        /// <summary>
        /// Internal counterpart of BeginInit for callers that change several settings at once; it
        /// must be followed by ResumeButtonLayout, or layout stays frozen.
        /// </summary>
        internal void SuspendButtonLayout()
        {
            this.suspendLayoutInInitialize = true;
        }

        internal void ResumeButtonLayout(bool dockButtons)
        {
            this.suspendLayoutInInitialize = false;
            // Passing false clears the flag without a pass, so the current layout stays until the
            // next change triggers one.
            if (dockButtons)
                this.DockButtonControl();
        }

        /// <summary>
        /// Sets the same flag as SuspendButtonLayout with no nesting count, so the first EndInit or
        /// ResumeButtonLayout ends the suspension.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            this.suspendLayoutInInitialize = true;
        }

        void ISupportInitialize.EndInit()
        {
            this.suspendLayoutInInitialize = false;
            // Always runs a full pass, so visibility and dock changes made during initialization
            // take effect here.
            this.DockButtonControl();
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ButtonControl));
            this.m_AcknowledgeSelectedButton = new System.Windows.Forms.Button();
            this.m_AcknowledgeAllButton = new System.Windows.Forms.Button();
            this.m_AcknowledgeVisibleButton = new System.Windows.Forms.Button();
            this.m_ClearButton = new System.Windows.Forms.Button();
            this.m_ClearVisibleButton = new System.Windows.Forms.Button();
            this.m_SearchButton = new System.Windows.Forms.Button();
            this.m_FilterButton = new System.Windows.Forms.Button();
            this.m_InfoButton = new System.Windows.Forms.Button();
            this.m_PauseButton = new System.Windows.Forms.Button();
            this.m_ToggleIsEnabledButton = new System.Windows.Forms.Button();
            this.m_ManageButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_AcknowledgeSelectedButton
            // 
            resources.ApplyResources(this.m_AcknowledgeSelectedButton, "m_AcknowledgeSelectedButton");
            this.m_AcknowledgeSelectedButton.Name = "m_AcknowledgeSelectedButton";
            // 
            // m_AcknowledgeAllButton
            // 
            resources.ApplyResources(this.m_AcknowledgeAllButton, "m_AcknowledgeAllButton");
            this.m_AcknowledgeAllButton.Name = "m_AcknowledgeAllButton";
            // 
            // m_AcknowledgeVisibleButton
            // 
            resources.ApplyResources(this.m_AcknowledgeVisibleButton, "m_AcknowledgeVisibleButton");
            this.m_AcknowledgeVisibleButton.Name = "m_AcknowledgeVisibleButton";
            // 
            // m_ClearButton
            // 
            resources.ApplyResources(this.m_ClearButton, "m_ClearButton");
            this.m_ClearButton.Name = "m_ClearButton";
            // 
            // m_ClearVisibleButton
            // 
            resources.ApplyResources(this.m_ClearVisibleButton, "m_ClearVisibleButton");
            this.m_ClearVisibleButton.Name = "m_ClearVisibleButton";
            // 
            // m_SearchButton
            // 
            resources.ApplyResources(this.m_SearchButton, "m_SearchButton");
            this.m_SearchButton.Name = "m_SearchButton";
            // 
            // m_FilterButton
            // 
            resources.ApplyResources(this.m_FilterButton, "m_FilterButton");
            this.m_FilterButton.Name = "m_FilterButton";
            // 
            // m_InfoButton
            // 
            resources.ApplyResources(this.m_InfoButton, "m_InfoButton");
            this.m_InfoButton.Name = "m_InfoButton";
            // 
            // m_PauseButton
            // 
            resources.ApplyResources(this.m_PauseButton, "m_PauseButton");
            this.m_PauseButton.Name = "m_PauseButton";
            // 
            // m_ToggleIsEnabledButton
            // 
            resources.ApplyResources(this.m_ToggleIsEnabledButton, "m_ToggleIsEnabledButton");
            this.m_ToggleIsEnabledButton.Name = "m_ToggleIsEnabledButton";
            // 
            // m_ManageButton
            // 
            resources.ApplyResources(this.m_ManageButton, "m_ManageButton");
            this.m_ManageButton.Name = "m_ManageButton";
            // 
            // ButtonControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_ManageButton);
            this.Controls.Add(this.m_ToggleIsEnabledButton);
            this.Controls.Add(this.m_PauseButton);
            this.Controls.Add(this.m_InfoButton);
            this.Controls.Add(this.m_FilterButton);
            this.Controls.Add(this.m_SearchButton);
            this.Controls.Add(this.m_ClearButton);
            this.Controls.Add(this.m_AcknowledgeAllButton);
            this.Controls.Add(this.m_AcknowledgeVisibleButton);
            this.Controls.Add(this.m_ClearVisibleButton);
            this.Controls.Add(this.m_AcknowledgeSelectedButton);
            this.Name = "ButtonControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
    
    }
}
