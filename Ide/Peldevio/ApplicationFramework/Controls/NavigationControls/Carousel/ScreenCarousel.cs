/*
 * Extends a Carousel so that selecting an element navigates to a screen. Navigation entries live
 * in InfoList and are copied into the inherited m_ListBox when the control loads or when the list
 * changes through INavigationInfoContainer, and the 3D panel model is rebuilt after each copy.
 * When the selection changes, an item-click event is raised, and if the item names a screen, that
 * screen is looked up through the global reference service and shown. Lookup failures and AddItem
 * errors go to a message box service when one is available, and changes to InfoList are announced
 * through a helper that backs INotifyPropertyChanged.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Runtime.Screen;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Windows;
using Core.Component.Api.ComponentModel;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Api.GlobalReference;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Utilities;


namespace Peldevio.ApplicationFramework.Controls.NavigationControls.Carousel
{
    /// <summary>
    /// Carousel を ScreenChanger として使用できるように拡張やカスタマイズを行ったクラスです。
    /// </summary>
    public class ScreenCarousel : Carousel, INavigationInfoContainer, INotifyPropertyChanged, ISymbolBaseContainer
    {
        #region 参照の取得

        /// <summary>
        /// Resolved lazily, so the service is only fetched when ChageSelectedScreen first needs to
        /// look up a screen.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> _globalReferenceService;

        #endregion

        #region Constructor

        public ScreenCarousel()
        {
            _globalReferenceService = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
            m_infolist = new NavigationInfoList();
            // The helper is constructed with this control and holds the PropertyChanged
            // subscribers forwarded by the explicit event below.
            this.m_notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
        }

        #endregion //Constructor

        #region Public

        [Browsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [PeldevioBrowsable(false)]
        public NavigationInfoList InfoList
        {
            get
            {
                return m_infolist;
            }
            set
            {
                // Replacing the list here neither refreshes m_ListBox nor raises PropertyChanged,
                // so the new entries show only after a later UpdateListBox call, such as the one
                // in OnLoaded.
                m_infolist = value;
            }
        }

        /// <summary>
        /// ISymbolBase のリストを取得します。
        /// </summary>
        [Browsable(false)]
        public IList<ISymbolBase> Symbols
        {
            get
            {
                // A new list is built on each get, so adding to or removing from the result does
                // not change InfoList.
                IList<ISymbolBase> ctrllist = new List<ISymbolBase>();

                // The foreach casts each entry to ISymbolBase, so an entry that does not implement
                // it throws InvalidCastException.
                foreach (ISymbolBase controlBase in this.InfoList)
                {
                    ctrllist.Add(controlBase);
                }

                return ctrllist;
            }
        }

        #endregion //Public
        #region インターフェース

        /// <summary>
        /// 選択されているアイテムを返します。
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public INavigationInfo SelectedItem
        {
            get
            {
                // Reads the list box selection rather than InfoList, so items added through
                // AddItem are returned here even though InfoList does not hold them.
                return this.m_ListBox.SelectedItem as INavigationInfo; ;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void AddItem(string text, string screenName, string imageFilename, object scripInfo)
        {
            try
            {
                // Adds only to m_ListBox, not to InfoList, so the next UpdateListBox call clears
                // the list box and drops this item.
                this.m_ListBox.Items.Add(new NavigationInfo(text, screenName, imageFilename, scripInfo));
                this.m_Panel.RecreateModel();
            }
            catch (Exception e)
            {
                // Any exception, including one from m_Panel being null, is shown as a message
                // instead of propagating to the caller.
                ShowMessage(Texts.ScreenCarouselAddItemProblemMessage + e.Message);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void AddItem(string text, string screenName, string imageFilename)
        {
            this.AddItem(text, screenName, imageFilename, null);
        }

        #endregion //インターフェース
        #region Private

        /// <summary>
        /// 選択されている画面に遷移します。
        /// </summary>
        private void ChageSelectedScreen()
        {
            if (null == this.SelectedItem)
                return;

            // Raised for every non-null selection, before the screen name is checked, so items
            // with no screen still report the click.
            RaiseEventItemClickEvent(this.SelectedItem);

            if (string.IsNullOrEmpty(this.SelectedItem.ScreenName))
                return;

            // The lookup path is built from the screen name and "Screen"; a null result is
            // reported with the screen name and nothing is shown.
            var value = _globalReferenceService.Value.GetObject<IScreen>(
                ScreenPathHelper.GetPath(this.SelectedItem.ScreenName, "Screen"));

            if (null != value)
            {
                value.Show();
            }
            else
            {
                ShowMessage(string.Format(Texts.ScreenCarouselCreateScreenErrorMessage, this.SelectedItem.ScreenName));
            }
        }

        private void ShowMessage(string message)
        {
            // When no message box service can be obtained, the message is dropped without any
            // other report.
            var messageBoxServiceCF = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
            if( null == messageBoxServiceCF)
            {
                return;
            }
            messageBoxServiceCF.Show(message);
        }

        /// <summary>
        /// Panel3D を更新します。
        /// </summary>
        private void UpdatePanel3D()
        {
            // Searches the list box's visual tree only while m_Panel is null, so once the panel is
            // found it is kept.
            if (null == this.m_Panel)
                ElementHelper.FindVisual(this.m_ListBox, ref this.m_Panel);
        }

        /// <summary>
        /// m_ListBox を更新します。
        /// </summary>
        private void UpdateListBox()
        {
            // Returns without change until both parts exist, so calls made earlier take effect
            // only at a later refresh such as OnLoaded.
            if (null == this.m_ListBox || null == this.m_Panel)
                return;

            // Paired with RecreateModel below, so the clear and refill happen between the start
            // and the end of rebuilding the model.
            this.m_Panel.BeginRecreateModel();

            // InfoListの内容をm_ListBixに格納します。
            this.m_ListBox.Items.Clear();
            foreach (INavigationInfo info in this.InfoList)
            {
                this.m_ListBox.Items.Add(info);
            }

            this.m_Panel.RecreateModel();
        }

        #endregion

        #region Protected

        /// <summary>
        /// Loaded イベントを処理します。
        /// </summary>
        protected override void OnLoaded(Object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            // Runs after the base handler and fills the list box from InfoList, so entries added
            // before loading become visible.
            this.UpdateListBox();
        }

        /// <summary>
        /// SelectedElementChanged イベントを処理します。
        /// </summary>
        protected override void OnSelectedElementChanged(Object sender, SelectedElementChangedEventArgs e)
        {
            base.OnSelectedElementChanged(sender, e);

            // 選択が無効な場合処理を行いません。
            if (null == this.SelectedItem)
                return;

            // 含まれている情報へ切り替えます。
            this.ChageSelectedScreen();
        }
        #endregion //Protected
        #region INavigationInfoContainer のメンバ

        IEnumerable<INavigationInfo> INavigationInfoContainer.NavigationInfos
        {
            get { return this.m_infolist; }
        }

        void INavigationInfoContainer.AddNavigationInfo(INavigationInfo info)
        {
            this.m_infolist.Add(info);

            this.UpdateListBox();
            this.UpdatePanel3D();

            // Raised after the list box refresh, whereas ClearNavigationInfos raises it before
            // refreshing.
            this.m_notifyPropertyChangedHelper.FirePropertyChanged(@"InfoList");
        }

        void INavigationInfoContainer.ClearNavigationInfos()
        {
            this.m_infolist.Clear();

            this.m_notifyPropertyChangedHelper.FirePropertyChanged(@"InfoList");
            this.UpdateListBox();
        }
        #endregion

        #region INotifyPropertyChanged のメンバ

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { this.m_notifyPropertyChangedHelper.PropertyChanged += value; }
            remove { this.m_notifyPropertyChangedHelper.PropertyChanged -= value; }
        }

        #endregion

        #region ISymbolBaseContainer のメンバ

        IList<ISymbolBase> ISymbolBaseContainer.Symbols
        {
            // Delegates to the public Symbols, so each access through the interface also builds a
            // new list.
            get { return Symbols; }
        }

        #endregion

        #region メンバーフィールド

        private readonly NotifyPropertyChangedHelperCF m_notifyPropertyChangedHelper;
        private NavigationInfoList m_infolist;

        #endregion
    }
}
