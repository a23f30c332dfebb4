/*
 * Layers three roller contracts. IRollerPanelBase holds the styling: selected and title colours,
 * title font and visibility, touch friction and loop scrolling. IRollerPanel adds item adding and
 * clearing, selection and a title text, and IRollerPanelIde adds GetTitleHeight. IDateTimeRoller
 * derives from IRollerPanelBase, not IRollerPanel, so date rollers get the styling without the
 * item list.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.RollerPanel
{
    using Peldevio.ApplicationFramework.Controls.DateTimePicker;

    public interface IRollerPanelBase : IRescoControl
    {
        Color SelectedForeground
        {
            get;
            set;
        }

        Color TitleBackground
        {
            get;
            set;
        }

        Color TitleForeground
        {
            get;
            set;
        }

        bool IsTitleVisible
        {
            get;
            set;
        }

        int TouchScrollFriction
        {
            get;
            set;
        }

        bool IsLoopScrollEnabled
        {
            get;
            set;
        }

        Font TitleFont
        {
            get;
            set;
        }
    }

    public interface IRollerPanel : IRollerPanelBase
    {
        void Add(object item);

        void Clear();

        /// <summary>
        /// IRollerPanel declares its own SelectedValueChanged and SelectedItem, since this
        /// hierarchy doesn't derive from IRescoSelectionControl.
        /// </summary>
        event EventHandler SelectedValueChanged;

        object SelectedItem
        {
            get;
            set;
        }

        string Title
        {
            get;
            set;
        }
    }

    public interface IRollerPanelIde : IRollerPanel
    {
        int GetTitleHeight();
    }
}
