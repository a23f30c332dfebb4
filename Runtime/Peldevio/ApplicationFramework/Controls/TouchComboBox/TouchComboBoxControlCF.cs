/*
 * Adapts a third-party touch combo box to the ITouchComboBox and Resco styling interfaces on
 * Windows CE. The constructor replaces the base templates with four item templates, each holding
 * one centred text cell. The styling properties store their values in fields and push them into
 * those templates. Subscribers to ITouchComboBox.ItemAdding are bridged to the base ItemAdding
 * event, and LoadDataManually uses that bridge to pull in items one at a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Resco.Controls.AdvancedComboBox;
using Resco.Controls.ScrollBar;

namespace Peldevio.ApplicationFramework.Controls.TouchComboBox
{
	/// <summary>
	/// Provides data for event <see cref="E:Peldevio.ApplicationFramework.Controls.TouchComboBox.ITouchComboBox.ItemAdding"/>.
	/// </summary>
	public class TouchComboBoxItemAddingEventArgs : EventArgs
	{
		/// <summary>
		/// Copied into the library's ItemAdding arguments by GetItemDataToAdd; when true, no item
		/// is added and the LoadDataManually loop ends.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// The object a handler supplies for the new item; its runtime type, or object when null,
		/// builds the item's property mapping.
		/// </summary>
		private object data;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Peldevio.ApplicationFramework.Controls.TouchComboBox.TouchComboBoxItemAddingEventArgs"/> is cancel.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		public object Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}
	}
	/// <summary>
	/// Provides default platform specific implementation of <see cref="Peldevio.ApplicationFramework.Controls.TouchComboBox.ITouchComboBox"/> interface for .NET CompactFrameworks.
	/// </summary>
	[PlatformFactory(typeof(TouchComboBoxControlCF), typeof(ITouchComboBox), null, 0)]
	[PlatformFactoryUsage(TargetPlatform.CE)]
	public class TouchComboBoxControlCF : Resco.Controls.AdvancedComboBox.TouchComboBox, ITouchComboBox, IRescoListControl, IRescoSelectionControl, IRescoControl, IThirdPartyControl
	{
		/// <summary>
		/// Upper bound on how many items one LoadDataManually call requests from ItemAdding
		/// subscribers.
		/// </summary>
		private const int maxNumberOfItemsToLoad = 50;

		/// <summary>
		/// Applied as the scrollbar width on every platform version; ITouchComboBox.ScrollBarWidth
		/// can change it later.
		/// </summary>
		private const int vScrollBarWidth = 20;

		/// <summary>
		/// Read once in the constructor; only InitializeScrollBar checks it.
		/// </summary>
		private readonly TargetPlatformVersion platformVersion;

		private ItemTemplate normalTemplate;

		private ItemTemplate selectedTemplate;

		private ItemTemplate alternateTemplate;

		private ItemTemplate headerTemplate;

		private TextCell headerTemplateTextCell;

		private TextCell mainTextCell;

		private TextCell alternateTextCell;

		private TextCell selectedTextCell;

		/// <summary>
		/// Null until the IRescoControl.Background setter runs, so the CreateGradientColor calls in
		/// SetTemplates leave the templates' back colors unset.
		/// </summary>
		private BrushCF background;

		private BrushCF selectedBackground;

		private BrushCF alternateBackground;

		private Color selectedForeground;

		private Color alternateForeground;

		/// <summary>
		/// Starts at 0 and is not read from base.ItemHeight, so the interface getter returns 0
		/// until a value is set.
		/// </summary>
		private int itemHeight;

		/// <summary>
		/// Non-null exactly while GetItemDataToAdd is attached to the base ItemAdding event; the
		/// event accessors keep the two in step.
		/// </summary>
		private EventHandler<TouchComboBoxItemAddingEventArgs> itemAddHandler;

		/// <summary>
		/// Gets or sets a value indicating separator lines are visible.
		/// </summary>
		/// <value>
		///   <c>true</c> if this separator lines are visible; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool IsSeparatorVisible
		{
			// Wraps the base ListGridLines flag; the constructor turns it on.
			get
			{
				return base.ListGridLines;
			}
			set
			{
				base.ListGridLines = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TouchComboBoxControlCF"/> class.
		/// </summary>
		/// <remarks>
		/// This constructor also sets arrow box visual style.
		/// Sets list grid lines to true.
		/// The scroll bar style is based on <see cref="Peldevio.ApplicationFramework.Controls.TouchComboBox.TouchComboBoxControlCF.platformVersion"/>
		/// </remarks>
		public TouchComboBoxControlCF()
		{
			base.ArrowBoxVisualStyle = ArrowBoxVisualStyle.XP;
			platformVersion = RunTimeTargetHelper.Version;
			base.ListGridLines = true;
			// SetTemplates runs before any brush or selected or alternate color is set, so those
			// templates start with default colors until the interface setters run.
			SetTemplates();
			InitializeScrollBar();
		}

		private void CreateGradientColor(ItemTemplate template, BrushCF brush)
		{
			// A null brush leaves the template's colors as they are.
			if (brush == null)
			{
				return;
			}
			// Gradient templates get the brush converted to a gradient; other templates get only
			// the brush's start color as a flat back color.
			if (template.UseGradient)
			{
				GradientColor gradientColor = default(GradientColor);
				brush.ToAdvancedComboBoxGradientColor(out gradientColor);
				template.GradientBackColor = gradientColor;
			}
			else
			{
				template.BackColor = brush.StartColor;
			}
		}

		private void SetTemplates()
		{
			// Removes whatever templates the base control had, so the four added below sit at
			// indices 0 to 3.
			base.Templates.Clear();
			normalTemplate = new ItemTemplate();
			// The normal template fills the whole control height; OnResize keeps it in step.
			normalTemplate.Height = base.Height;
			normalTemplate.ForeColor = base.ForeColor;
			CreateGradientColor(normalTemplate, background);
			mainTextCell = new TextCell();
			mainTextCell.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			mainTextCell.Alignment = Alignment.HCenter;
			mainTextCell.TextFont = Font;
			mainTextCell.CellSource.DisplayMember = true;
			mainTextCell.AutoHeight = true;
			headerTemplate = new ItemTemplate();
			headerTemplate.ForeColor = base.ForeColor;
			headerTemplate.Height = base.ItemHeight;
			headerTemplate.UseGradient = true;
			CreateGradientColor(headerTemplate, background);
			headerTemplateTextCell = new TextCell();
			headerTemplateTextCell.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			headerTemplateTextCell.Alignment = Alignment.HCenter;
			headerTemplateTextCell.TextFont = Font;
			headerTemplateTextCell.CellSource.DisplayMember = true;
			headerTemplateTextCell.AutoHeight = true;
			selectedTemplate = new ItemTemplate();
			selectedTemplate.Height = base.ItemHeight;
			selectedTemplate.ForeColor = selectedForeground;
			selectedTemplate.UseGradient = true;
			CreateGradientColor(selectedTemplate, selectedBackground);
			selectedTextCell = new TextCell();
			selectedTextCell.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			selectedTextCell.Alignment = Alignment.HCenter;
			selectedTextCell.TextFont = Font;
			selectedTextCell.CellSource.DisplayMember = true;
			selectedTextCell.AutoHeight = true;
			alternateTemplate = new ItemTemplate();
			alternateTemplate.Height = base.ItemHeight;
			alternateTemplate.ForeColor = alternateForeground;
			alternateTemplate.UseGradient = true;
			CreateGradientColor(alternateTemplate, alternateBackground);
			alternateTextCell = new TextCell();
			alternateTextCell.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			alternateTextCell.Alignment = Alignment.HCenter;
			alternateTextCell.TextFont = Font;
			alternateTextCell.CellSource.DisplayMember = true;
			alternateTextCell.AutoHeight = true;
			normalTemplate.CellTemplates.Add(mainTextCell);
			headerTemplate.CellTemplates.Add(headerTemplateTextCell);
			selectedTemplate.CellTemplates.Add(selectedTextCell);
			alternateTemplate.CellTemplates.Add(alternateTextCell);
			base.Templates.Add(normalTemplate);
			base.Templates.Add(headerTemplate);
			base.Templates.Add(selectedTemplate);
			base.Templates.Add(alternateTemplate);
			// Index 0 (normal) draws the closed text box, whether focused or not. Index 1 (header)
			// is the list item template, 2 is for the selected item and 3 for alternate rows.
			base.TextBoxTemplateIndex = 0;
			base.TextBoxFocusedTemplateIndex = 0;
			base.TemplateIndex = 1;
			base.SelectedTemplateIndex = 2;
			base.AlternateTemplateIndex = 3;
		}

		private void InitializeScrollBar()
		{
			base.ScrollbarWidth = vScrollBarWidth;
			// Only CEDevice5 gets a custom scrollbar with every highlight reset to Default; other
			// versions keep the base scrollbar.
			if (platformVersion == TargetPlatformVersion.CEDevice5)
			{
				Resco.Controls.ScrollBar.VScrollBar vScrollBar = new Resco.Controls.ScrollBar.VScrollBar();
				vScrollBar.ThumbHighlight = ScrollBarThumb.Default;
				vScrollBar.HighTrackHighlight = ScrollBarTrack.Default;
				vScrollBar.LowTrackHighlight = ScrollBarTrack.Default;
				vScrollBar.UpButtonHighlight = ScrollBarButton.Default;
				vScrollBar.DownButtonHighlight = ScrollBarButton.Default;
				base.ScrollBar = vScrollBar;
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		/// <remarks>
		/// See Also <see cref="M:System.Windows.Forms.Control.OnResize(System.EventArgs)"/>
		/// </remarks>
		protected override void OnResize(EventArgs e)
		{
			// Skips the update if a resize arrives before SetTemplates has built the templates.
			if (normalTemplate != null)
			{
				normalTemplate.Height = base.Height;
			}
			base.OnResize(e);
		}

		private void GetItemDataToAdd(object sender, ItemAddingEventArgs e)
		{
			TouchComboBoxItemAddingEventArgs touchComboBoxItemAddingEventArgs = new TouchComboBoxItemAddingEventArgs();
			// No null check is needed: this handler is attached only while itemAddHandler has at
			// least one subscriber.
			itemAddHandler(this, touchComboBoxItemAddingEventArgs);
			e.Cancel = touchComboBoxItemAddingEventArgs.Cancel;
			// Builds the item with the control's list, selected and alternate template indices. If
			// Data is null, the property mapping is built on typeof(object).
			e.ListItem = new BoundItem(base.TemplateIndex, base.SelectedTemplateIndex, base.AlternateTemplateIndex, 0, touchComboBoxItemAddingEventArgs.Data, new PropertyMapping((touchComboBoxItemAddingEventArgs.Data != null) ? touchComboBoxItemAddingEventArgs.Data.GetType() : typeof(object)));
		}

		/// <summary>
		/// Gets the item data to add.
		/// </summary>
		/// <remarks>
		/// Calls OnItemAdding from advanced combo box
		/// </remarks>
		private bool GetItemData()
		{
			// Starts from the current item count; if a subscriber sets Cancel, nothing is added
			// and false is returned so LoadDataManually stops.
			ItemAddingEventArgs itemAddingEventArgs = new ItemAddingEventArgs(base.Items.Count);
			OnItemAdding(itemAddingEventArgs);
			if (itemAddingEventArgs.Cancel)
			{
				return false;
			}
			base.Items.Add(itemAddingEventArgs.ListItem);
			return true;
		}

		Font IThirdPartyControl.Font
		{
			get
			{
				return Font;
			}
			set
			{
				// Stores a clone of the given font and gives that same instance to all four text
				// cells; a null value throws at Clone.
				Font = (Font)value.Clone();
				mainTextCell.TextFont = Font;
				headerTemplateTextCell.TextFont = Font;
				selectedTextCell.TextFont = Font;
				alternateTextCell.TextFont = Font;
			}
		}

		BrushCF IRescoControl.Background
		{
			get
			{
				return background;
			}
			set
			{
				background = value;
				// The control's own back color takes the brush's start color. Only the normal and
				// header templates follow this brush; the selected and alternate templates have
				// their own brushes.
				BackColor = background.StartColor;
				CreateGradientColor(normalTemplate, background);
				CreateGradientColor(headerTemplate, background);
			}
		}

		Color IRescoControl.BorderColor
		{
			get
			{
				return base.BorderColor;
			}
			set
			{
				base.BorderColor = value;
			}
		}

		Color IRescoControl.Foreground
		{
			get
			{
				return ForeColor;
			}
			set
			{
				ForeColor = value;
				// Only the normal and header templates follow this color; the selected and
				// alternate templates have their own foreground properties.
				normalTemplate.ForeColor = value;
				headerTemplate.ForeColor = value;
			}
		}

		int IRescoControl.BorderThickness
		{
			get
			{
				return base.BorderSize;
			}
			set
			{
				base.BorderSize = value;
			}
		}

		int IRescoControl.TouchScrollSensitivity
		{
			get
			{
				return base.TouchSensitivity;
			}
			set
			{
				base.TouchSensitivity = value;
			}
		}

		BrushCF IRescoSelectionControl.SelectedBackground
		{
			get
			{
				return selectedBackground;
			}
			set
			{
				selectedBackground = value;
				CreateGradientColor(selectedTemplate, selectedBackground);
			}
		}

		Color IRescoSelectionControl.SelectedForeground
		{
			get
			{
				return selectedForeground;
			}
			set
			{
				selectedForeground = value;
				selectedTemplate.ForeColor = value;
			}
		}

		object IRescoSelectionControl.SelectedItem
		{
			get
			{
				return base.SelectedItem;
			}
			set
			{
				base.SelectedItem = value;
			}
		}

		event EventHandler IRescoSelectionControl.SelectedValueChanged
		{
			add
			{
				base.SelectedValueChanged += value;
			}
			remove
			{
				base.SelectedValueChanged -= value;
			}
		}

		event EventHandler<TouchComboBoxItemAddingEventArgs> ITouchComboBox.ItemAdding
		{
			add
			{
				// The first subscriber attaches the bridge to the base event, so the base event
				// never calls GetItemDataToAdd with no one listening.
				if (itemAddHandler == null)
				{
					base.ItemAdding += GetItemDataToAdd;
				}
				itemAddHandler += value;
			}
			remove
			{
				itemAddHandler -= value;
				// After the last subscriber is removed, the bridge is detached again; later
				// subscribers attach it anew.
				if (itemAddHandler == null)
				{
					base.ItemAdding -= GetItemDataToAdd;
				}
			}
		}

		string ITouchComboBox.Text
		{
			get
			{
				return Text;
			}
			set
			{
				Text = value;
			}
		}

		int ITouchComboBox.BorderStyle
		{
			get
			{
				return (int)base.BorderStyle;
			}
			set
			{
				// A plain cast with no range check, so any int value is passed to the base as a
				// border style.
				base.BorderStyle = (Resco.Controls.RescoBorderStyle)value;
			}
		}

		int ITouchComboBox.ArrowBoxWidth
		{
			get
			{
				return base.ArrowBoxWidth;
			}
			set
			{
				base.ArrowBoxWidth = value;
			}
		}

		int ITouchComboBox.ScrollBarWidth
		{
			get
			{
				return base.ScrollbarWidth;
			}
			set
			{
				base.ScrollbarWidth = value;
			}
		}

		bool ITouchComboBox.DelayLoad
		{
			get
			{
				return base.DelayLoad;
			}
			set
			{
				base.DelayLoad = value;
			}
		}

		void ITouchComboBox.Add(object value)
		{
			base.Items.Add(value);
		}

		void ITouchComboBox.Remove(object value)
		{
			base.Items.Remove(value);
		}

		void ITouchComboBox.Clear()
		{
			base.Items.Clear();
		}

		void ITouchComboBox.LoadDataManually()
		{
			// The base call runs before the loop, so any item it adds already counts in the index
			// given to each ItemAdding call.
			base.LoadDataManually();
			// Requests at most 50 items and stops at the first cancel. For example, if a handler
			// cancels on its fourth call, three items are added.
			for (int num = 0; num < maxNumberOfItemsToLoad; num++)
			{
				if (!GetItemData())
				{
					break;
				}
			}
			// Selects the first item in the list, which may not be one loaded here; an empty list
			// leaves the selection unchanged.
			if (base.Items.Count > 0)
			{
				base.SelectedItem = base.Items[0];
			}
		}

		BrushCF IRescoListControl.AlternateBackground
		{
			get
			{
				return alternateBackground;
			}
			set
			{
				alternateBackground = value;
				// Updates only the alternate template's back color; a null brush leaves it
				// unchanged.
				CreateGradientColor(alternateTemplate, alternateBackground);
			}
		}

		Color IRescoListControl.AlternateForeground
		{
			get
			{
				return alternateForeground;
			}
			set
			{
				alternateForeground = value;
				alternateTemplate.ForeColor = value;
			}
		}

		int IRescoListControl.ItemHeight
		{
			get
			{
				return itemHeight;
			}
			set
			{
				// Setting the same value does nothing. A new value sets the header, selected and
				// alternate template heights; the normal template keeps following the control
				// height.
				if (itemHeight != value)
				{
					itemHeight = value;
					headerTemplate.Height = itemHeight;
					selectedTemplate.Height = itemHeight;
					alternateTemplate.Height = itemHeight;
				}
			}
		}

		Color IRescoListControl.SeparatorColor
		{
			get
			{
				return base.ListGridColor;
			}
			set
			{
				base.ListGridColor = value;
			}
		}

		bool IRescoListControl.IsSeparatorVisible
		{
			get
			{
				return IsSeparatorVisible;
			}
			set
			{
				// Goes through the virtual property, so a subclass override also applies to
				// callers of this interface.
				IsSeparatorVisible = value;
			}
		}

		string ITouchComboBox.DisplayMember
		{
			get
			{
				return base.DisplayMember;
			}
			set
			{
				base.DisplayMember = value;
			}
		}
	}
}
