namespace Peldevio.ApplicationFramework.Controls.TouchListBox
{
	using System.Drawing;
	using Core.Api.DI.PlatformFactory;
	using Resco.Controls.AdvancedList;

	/// <summary>
	/// Defines an image cell specialized for checked display.
	/// </summary>
	[PlatformFactory(typeof(CheckBoxCell), typeof(ICheckBoxCell))]
	[PlatformFactoryDesignTimeUsage]
	[PlatformFactorySimulationUsage]
	public class CheckBoxCell : ImageCell, ICheckBoxCell
	{
		/// <summary>
		/// Shared by all instances so the bitmap is loaded from the resource once, not per cell.
		/// </summary>
		private static Image checkImage;

		private static Image CheckImage
		{
			get { return CheckBoxCell.checkImage; }
			set { CheckBoxCell.checkImage = value; }
		}

		/// <summary>
		/// Initializes a new instance of the CheckBoxCell class.
		/// </summary>
		public CheckBoxCell()
		{
			this.Border = BorderType.Flat;
			this.BackColor = Color.White;

			// Loaded lazily by the first constructed cell; the copy constructor does not load it.
			if (CheckBoxCell.CheckImage == null)
			{
				CheckBoxCell.CheckImage = new Bitmap(typeof(TouchListBoxHostCF).Assembly.GetManifestResourceStream("Check.png"));
			}

			this.AutoResize = true;
		}

		/// <summary>
		/// Initializes a new instance of the CheckBoxCell class using the specified cell source.
		/// </summary>
		/// <param name="cell">The cell to clone.</param>
		public CheckBoxCell(CheckBoxCell cell)
			: base(cell)
		{
		}

		/// <summary>
		/// Creates a copy of this cell object.
		/// </summary>
		/// <returns>A reference to the cloned object.</returns>
		public override Cell Clone()
		{
			return new CheckBoxCell(this);
		}

		/// <summary>
		/// Returns an image that is associated with given data.
		/// </summary>
		/// <param name="data">A data to resolve image for.</param>
		/// <returns>The check image when the data is true; otherwise null.</returns>
		protected override Image GetImage(object data)
		{
			// Only a boxed true shows the image; false, null and non-bool values leave the cell
			// empty.
			if (data is bool && (bool)data)
			{
				return CheckImage;
			}

			return null;
		}

		/// <summary>
		/// Gets or sets the border style of the cell.
		/// </summary>
		/// <value>One of the BorderType values.</value>
		public override BorderType Border
		{
			// Fixed to Flat; the empty setter makes the constructor's assignment and any later
			// assignment have no effect.
			get { return BorderType.Flat; }
			set { }
		}

		/// <summary>
		/// Gets or sets the background colors of a cell.
		/// </summary>
		public override Color BackColor
		{
			// Always white for the same reason; assignments are ignored.
			get { return Color.White; }
			set { }
		}

		/// <summary>
		/// Gets or sets the name of column to bind cell check state to.
		/// </summary>
		string ICheckBoxCell.CheckCellDataMemberName
		{
			// The check state is bound through the cell source's column name, so this name selects
			// the data column.
			get { return this.CellSource.ColumnName; }

			set { this.CellSource.ColumnName = value; }
		}
		
		/// <summary>
		/// Gets or sets the name of this <see cref="CheckBoxCell"/>.
		/// </summary>
		string ICheckBoxCell.Name
		{
			get { return Name; }
			set { Name = value; }
		}

		/// <summary>
		/// Gets or sets the bounds of the <see cref="CheckBoxCell"/>.
		/// </summary>
		Rectangle ICheckBoxCell.Bounds
		{
			get { return base.Bounds; }
			set { base.Bounds = value; }
		}
	}
}
