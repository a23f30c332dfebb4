/*
 * Provides the Compact Framework implementation of ICheckBoxCell as an image cell in the touch
 * list box, registered through the platform factory attributes so that code asking for
 * ICheckBoxCell on that platform gets this type. The ICheckBoxCell members forward to the
 * inherited cell's name, bounds and the data column name of its cell source, and Clone copies
 * through the copy constructor.
 */
using System.Drawing;
using Resco.Controls.AdvancedList;
using Resco.Controls.CommonControls;
using System.Reflection;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;


namespace Peldevio.ApplicationFramework.Controls.TouchListBox
{
    [PlatformFactory(typeof(CheckBoxCellCF), typeof(ICheckBoxCell))]
    [PlatformFactoryUsage(TargetPlatform.CF, CpuArchitecture.AnyCPU)]
    public class CheckBoxCellCF : ImageCell, ICheckBoxCell
    {
        #region Standard Code

        /// <summary>
        /// Static, so one bitmap is shared by every instance; it is read from the manifest resource
        /// only when the first cell is constructed.
        /// </summary>
        static Image m_imgEmpty;

        public CheckBoxCellCF()
        {
            Border = BorderType.Etched;
            BackColor = Color.White;

            if (m_imgEmpty == null)
            {
                m_imgEmpty= new System.Drawing.Bitmap(typeof(TouchListBoxHostCF).Assembly.GetManifestResourceStream("ControlsCF.Resources.controlss.1dd4792dba864ba6b7f24c5fae16f0bd.png"));
            }
            
            AutoResize = true;
        }

        /// <summary>
        /// Copies state through the base copy constructor and skips the default constructor's
        /// setup; Border and BackColor still read as Etched and White because their getters are
        /// fixed.
        /// </summary>
        public CheckBoxCellCF(CheckBoxCellCF cell)
            : base(cell)
        {
        }

        public override Cell Clone()
        {
            return new CheckBoxCellCF(this);
        }

        /// <summary>
        /// Reads always return Etched and assignments are ignored, so no caller can change the
        /// border.
        /// </summary>
        public override BorderType Border
        {
            get
            {
                return BorderType.Etched;
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads always return White and assignments are ignored, so the cell's background stays
        /// white.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return Color.White;
            }
            set
            {
            }
        }

        #endregion

        #region ICheckBoxCell Members

        string ICheckBoxCell.CheckCellDataMemberName
        {
            get { return base.CellSource.ColumnName; }
            set { base.CellSource.ColumnName = value; }
        }
        string ICheckBoxCell.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }
        Rectangle ICheckBoxCell.Bounds
        {
            get
            {
                return base.Bounds;
            }
            set
            {
                base.Bounds = value;
            }
        }
        #endregion
    }
}
