/*
 * Describes a touch list box bound to DataSource through DataMemberName. It can act as a checked
 * list that takes its check column from CheckCellDataMemberName, with SwitchCheck and
 * CheckStateChanged for the check state.
 */
namespace Peldevio.ApplicationFramework.Controls.TouchListBox
{
    public interface ITouchListBox : IRescoListControl
    {
        string Text
        {
            get;
            set;
        }

        object DataSource
        {
            get;
            set;
        }

        string DataMemberName
        {
            get;
            set;
        }

		string CheckCellDataMemberName
		{
			get;
			set;
		}

        bool IsCheckedListBox
        {
            get;
            set;
        }

        bool IsKeyPanel
        {
            get;
            set;
        }

        int ScrollBarWidth
        {
            get;
            set;
        }

		event System.EventHandler CheckStateChanged;

		void SwitchCheck();
	}
}
