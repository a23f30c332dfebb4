/*
 * Exposes a DatabaseViewer.DatabaseViewerCF to scripts by forwarding properties and methods to the
 * wrapped viewer. The AdaptedObject setter has to run before any other member, because every
 * member uses the cached _databaseViewer field. Position, size, visibility and enabled state go
 * through a cast to Control. DelayPeriod does not touch the viewer's own settings; it reaches the
 * DelayInputExtender on the parent form and reads or stores the mouse input delay for this viewer
 * there.
 */
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common.DelayInput;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class DatabaseViewerCFAdapter : ControlCFAdapterBase
    {
        /// <summary>
        /// Typed copy of the adapted object, assigned only by the AdaptedObject setter. It is null
        /// until then, so any forwarded member called earlier throws a NullReferenceException.
        /// </summary>
        private DatabaseViewer.DatabaseViewerCF _databaseViewer;

        public override object AdaptedObject
        {
            get { return this._databaseViewer; }
            // The cast runs before the base class records the value. A non-viewer object throws
            // InvalidCastException and leaves both the field and the base value unchanged, so the
            // two stay in step.
            set
            {
                this._databaseViewer = (DatabaseViewer.DatabaseViewerCF)value;
                base.AdaptedObject = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual string DataTableName
        {
            get { return this._databaseViewer.DataTableName; }
            set { this._databaseViewer.DataTableName = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual string DatabaseName
        {
            get { return this._databaseViewer.DatabaseName; }
            set { this._databaseViewer.DatabaseName = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual string FontFamily
        {
            get { return this._databaseViewer.FontFamily; }
            set { this._databaseViewer.FontFamily = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual int FontSizePixels
        {
            get { return this._databaseViewer.FontSizePixels; }
            set { this._databaseViewer.FontSizePixels = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsControlVisible
        {
            // The script name IsControlVisible maps onto the viewer's IsControlsVisible property.
            get { return this._databaseViewer.IsControlsVisible; }
            set { this._databaseViewer.IsControlsVisible = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Left
        {
            // These are the standard Control bounds, so Left and Top are in the parent container's
            // client coordinates.
            get { return ((Control)this._databaseViewer).Left; }
            set { ((Control)this._databaseViewer).Left = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Top
        {
            get { return ((Control)this._databaseViewer).Top; }
            set { ((Control)this._databaseViewer).Top = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Width
        {
            get { return ((Control)this._databaseViewer).Width; }
            set { ((Control)this._databaseViewer).Width = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Height
        {
            get { return ((Control)this._databaseViewer).Height; }
            set { ((Control)this._databaseViewer).Height = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Visible
        {
            get { return ((Control)this._databaseViewer).Visible; }
            set { ((Control)this._databaseViewer).Visible = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsEnabled
        {
            // IsEnabled reads and writes Control.Enabled on the viewer.
            get { return ((Control)this._databaseViewer).Enabled; }
            set { ((Control)this._databaseViewer).Enabled = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ShowData()
        {
            this._databaseViewer.ShowData();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SendSelectQuery(string sqlQuery, string databaseFilePath)
        {
            this._databaseViewer.SendSelectQuery(sqlQuery, databaseFilePath);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int DelayPeriod
        {
            get
            {
                // The delay is stored per control on the parent form's extender, not on the
                // viewer. A viewer whose direct parent is not a Controls.Form, or whose form has
                // no DelayInputExtender, reports 0.
                Controls.Form objForm = ((Control)this._databaseViewer).Parent as Controls.Form;
                if (objForm == null) return 0;

                // If several DelayInputExtender instances are registered, only the first one in
                // the Extenders sequence is consulted.
                DelayInputExtender objDelayInput = ((IForm)objForm).Extenders.OfType<DelayInputExtender>().FirstOrDefault();
                if (objDelayInput == null) return 0;

                return objDelayInput.GetDelayMouseInputPeriod(this._databaseViewer);
            }
            set
            {
                // With no parent Controls.Form or no extender the assigned value is dropped
                // without error, so a later read returns 0 rather than the value just set.
                Controls.Form objForm = ((Control)this._databaseViewer).Parent as Controls.Form;
                if (objForm == null) return;

                DelayInputExtender objDelayInput = ((IForm)objForm).Extenders.OfType<DelayInputExtender>().FirstOrDefault();
                if (objDelayInput != null)
                {
                    objDelayInput.SetDelayMouseInputPeriod(this._databaseViewer, value);
                }
            }
        }
    }
}
