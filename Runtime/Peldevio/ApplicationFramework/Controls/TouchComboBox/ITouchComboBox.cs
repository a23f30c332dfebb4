/*
 * Describes a touch combo box whose items are added, removed or cleared one at a time and
 * displayed through DisplayMember and Text. ItemAdding carries TouchComboBoxItemAddingEventArgs.
 */
namespace Peldevio.ApplicationFramework.Controls.TouchComboBox
{
    public interface ITouchComboBox : IRescoListControl
    {
        #region Public event

        event System.EventHandler<TouchComboBoxItemAddingEventArgs> ItemAdding;

        #endregion

        #region Public properties

        string DisplayMember
        {
            get;
            set;
        }

        string Text
        {
            get;
            set;
        }

        /// <summary>
        /// BorderStyle is a plain int rather than an enum, so the contract names no allowed values.
        /// </summary>
        int BorderStyle
        {
            get;
            set;
        }

        int ArrowBoxWidth
        {
            get;
            set;
        }

        int ScrollBarWidth
        {
            get;
            set;
        }

        bool DelayLoad
        {
            get;
            set;
        }
        #endregion

        #region Public methods

        void Add(object item);

        void Remove(object item);

        void Clear();

        /// <summary>
        /// The contract itself doesn't tie LoadDataManually to DelayLoad.
        /// </summary>
        void LoadDataManually();

        #endregion
    }
}
