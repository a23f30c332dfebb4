/*
 * Shows a set of ImageMessage items in a WPF window titled with the given caption. The items are
 * held in a dependency property, and the window is its own DataContext. ShowMessages sets the
 * title and owner, then opens the window modally, so the call returns only after the user closes
 * it.
 */
using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MessageRecorder
{
    public partial class MessageRecorderView : Window, IMessageRecorderView
    {
        /// <summary>
        /// No default metadata is registered, so ImageMessages stays null until a caller assigns
        /// it.
        /// </summary>
        public static readonly DependencyProperty ImageMessagesProperty = DependencyProperty.Register("ImageMessages",
                                                                                                       typeof(IList<ImageMessage>),
                                                                                                       typeof(MessageRecorderView));
        #region CTors

        public MessageRecorderView()
        {
            // With the window as DataContext, markup bindings without their own source resolve
            // against ImageMessages and the window's other properties.
            DataContext = this;
            InitializeComponent();
        }
        #endregion

        #region Properties
        public virtual IList<ImageMessage> ImageMessages
        {
            get
            {
                return (IList<ImageMessage>)GetValue(ImageMessagesProperty);
            }
            set
            {
                SetValue(ImageMessagesProperty, value);
            }
        }
        #endregion

        #region Methods

        protected virtual void ShowMessages(string caption)
        {
            Title = caption;
            this.MakeMainWindowOwner();
            // ShowDialog blocks until the window closes, so the caller keeps control only
            // afterwards.
            ShowDialog();
        }
        #endregion

        #region Events
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region IMessageRecorderView Members

        IList<ImageMessage> IMessageRecorderView.ImageMessages
        {
            get
            {
                return ImageMessages;
            }
            set
            {
                ImageMessages = value;
            }
        }

        void IMessageRecorderView.ShowMessages(string caption)
        {
            ShowMessages(caption);
        }
        #endregion
    }
}
