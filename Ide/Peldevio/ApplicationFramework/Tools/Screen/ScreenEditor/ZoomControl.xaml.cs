/*
 * Backs a zoom input made of a slider and a drop-down list of preset levels, both kept in step
 * with the Zoom dependency property. Picking a list item sets the slider value, and a two-way
 * binding carries that value into Zoom. Each change of Zoom raises the bubbling ZoomChanged routed
 * event. Slider changes flow back to select the matching preset or to show a percentage text. The
 * preset whose Zoom is 27 means fit to screen: its factor comes from an IScreenEditor obtained
 * through ServiceProvider, and 26 is used when none is available.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    /// <summary>
    /// 確大縮小整合的輸入控制項
    /// </summary>
    public partial class ZoomControl : IDisposable
    {
        #region Public Property

        /// <summary>
        /// 取得或設定內建的 Zoom 範圍
        /// </summary>
        public ObservableCollection<ZoomLevel> ZoomLevels { get; set; }

        #endregion

        #region Static Dependency Property

        /// <summary>
        /// Zoom 的屬性定義註冊
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(ZoomControl), new PropertyMetadata((double) 26, ZoomPropertyChanged));

        #endregion

        #region Static Routed Event

        /// <summary>
        /// 產生 Zoom 改變事件
        /// </summary>
        public static readonly RoutedEvent ZoomChangedEvent = EventManager.RegisterRoutedEvent("ZoomChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(ZoomControl));

        /// <summary>
        /// 自訂事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> ZoomChanged
        {
            add
            {
                AddHandler(ZoomChangedEvent, value);
            }
            remove
            {
                RemoveHandler(ZoomChangedEvent, value);
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// 取得及設定畫面縮放比例
        /// </summary>               
        public double Zoom
        {
            get
            {
                // Reads through the dependency property system; before any set, this yields the
                // metadata default of 26.
                return (double) this.GetValue(ZoomProperty);
            }
            set
            {
                // WPF runs ZoomPropertyChanged only when the effective value actually changes, so
                // assigning the current value raises no ZoomChanged.
                this.SetValue(ZoomProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Holds whatever provider was assigned; GetZoomFactorFitToScreen asks it for an
        /// IScreenEditor.
        /// </summary>
        private IServiceProvider m_ServiceProvider;

        /// <summary>
        /// ZoomControl 類別的初始化函式
        /// </summary>
        public ZoomControl()
        {
            // The presets are built before InitializeComponent, and their list order sets the
            // indices that GetZoom and GetClosestZoomLevel walk. The entry at index 0, with Zoom
            // 27, is the one treated as fit to screen.
            this.ZoomLevels = new ObservableCollection<ZoomLevel>();
            // Name is the text shown in the list; Zoom is the value GetZoom returns for the item,
            // except for 27.
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = TextsIde.ZoomControl_FitToScreen,
                                        Zoom = 27
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "125%",
                                        Zoom = 28
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "150%",
                                        Zoom = 29
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "13%",
                                        Zoom = 13
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "200%",
                                        Zoom = 30
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "300%",
                                        Zoom = 31
                                    });
            this.ZoomLevels.Add(new ZoomLevel
            {
                Name = "600%",
                Zoom = 24
            });
            this.ZoomLevels.Add(new ZoomLevel
            {
                Name = "400%",
                Zoom = 32
            });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "5%",
                                        Zoom = 5
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "26%",
                                        Zoom = 26
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "33%",
                                        Zoom = 33
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "75%",
                                        Zoom = 17
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "34%",
                                        Zoom = 34
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "35%",
                                        Zoom = 35
                                    });
            this.ZoomLevels.Add(new ZoomLevel
                                    {
                                        Name = "50%",
                                        Zoom = 14
                                    });

            // Creates m_ZoomList and m_ZoomSlider from the XAML, so every line below that touches
            // them must stay after this call.
            this.InitializeComponent();

            this.m_ZoomList.ItemsSource = this.ZoomLevels;

            // Zoom Text Box
            var binding = new Binding("Zoom");
            // The binding source is this control itself, not its DataContext.
            binding.Source = this;
            // TwoWay makes slider moves write back into Zoom, and Zoom changes move the slider.
            binding.Mode = BindingMode.TwoWay;

            m_ZoomSlider.SetBinding(Controls.SliderControl.ValueProperty, binding);
            // Shows the fit-to-screen label at start-up, while Zoom still holds its default of 26.
            this.m_ZoomList.Text = TextsIde.ZoomControl_FitToScreen;

            // The slider's own zoom-in and zoom-out events step through the presets via ZoomIn and
            // ZoomOut.
            this.m_ZoomSlider.ZoomIn +=
                new RoutedPropertyChangedEventHandler<double>(ZoomInButton_Click);
            this.m_ZoomSlider.ZoomOut +=
                new RoutedPropertyChangedEventHandler<double>(ZoomOutButton_Click);
        }

        /// <summary>
        /// 取得或設定 ServiceProvider
        /// </summary>
        public IServiceProvider ServiceProvider
        {
            get { return m_ServiceProvider; }
            set { m_ServiceProvider = value; }
        }

        /// <summary>
        /// 取得下拉式選單或數控選單目前的值
        /// </summary>
        /// <param name="selectedIndex"></param>
        /// <returns></returns>
        private double GetZoom(int selectedIndex)
        {
            // Out-of-range indices give 100 instead of throwing. These include -1 for no selection
            // and Count from ZoomOut's last step.
            if ((selectedIndex < 0) || (selectedIndex >= this.m_ZoomList.Items.Count))
            {
                return 100;
            }

            // The cast requires the list items to be ZoomLevel objects, as ZoomLevels supplies
            // them.
            var zoomLevel = (ZoomLevel)this.m_ZoomList.Items[selectedIndex];
            // The fit-to-screen entry has no fixed value; its factor is recomputed from the editor
            // on every call.
            if (zoomLevel.Zoom == 27)
            {
                return this.GetZoomFactorFitToScreen();
            }

            return zoomLevel.Zoom;
        }

        /// <summary>
        /// 檢視目前 Screen 的內容縮放到合適正常比例。
        /// </summary>
        /// <returns></returns>
        private double GetZoomFactorFitToScreen()
        {
            // Used when no ServiceProvider is set or it offers no IScreenEditor; it matches the
            // Zoom property's default.
            double factor = 26;
            if (this.ServiceProvider != null)
            {
                // The as cast yields null when the service is missing or of another type, and the
                // default factor is then kept.
                IScreenEditor screenEditor = this.ServiceProvider.GetService(typeof(IScreenEditor)) as IScreenEditor;
                if (screenEditor != null)
                {
                    factor = screenEditor.GetZoomFactorFitToSceen();

                    // Only a lower clamp: a fit factor below the slider minimum is raised to that
                    // minimum, and no upper bound is applied here.
                    if (factor < this.m_ZoomSlider.Min)
                    {
                        factor = this.m_ZoomSlider.Min;
                    }
                }
            }

            return factor;
        }

        /// <summary>
        /// 放大比例
        /// </summary>
        public void ZoomIn()
        {
            // Asks for the step above the current value. An index of 0, the fit-to-screen entry,
            // is ignored, so ZoomIn does not move to fit to screen.
            int selectedIndex = this.GetClosestZoomLevel(this.Zoom, true);

            if (selectedIndex >= 1)
            {
                this.Zoom = this.GetZoom(selectedIndex);
            }
        }

        /// <summary>
        /// 取得比例對應的顯示比例等級
        /// </summary>
        /// <param name="curZoom">比例</param>
        /// <param name="isSmallToBig">true 為放大，false 為縮小</param>
        /// <returns>顯示比例等級的 index</returns>
        private int GetClosestZoomLevel(double curZoom, bool isSmallToBig)
        {
            // Starts at 1 to skip the fit-to-screen entry at index 0. When zooming out, each pass
            // also compares curZoom with the next level; past the end, that neighbour is taken as
            // 27.
            for (int index = 1; index < this.m_ZoomList.Items.Count; index++)
            {
                double level = ((ZoomLevel) this.m_ZoomList.Items[index]).Zoom;
                double nextLevel;

                if (index == this.m_ZoomList.Items.Count - 1)
                {
                    nextLevel = 27;
                }
                else
                {
                    nextLevel = ((ZoomLevel) this.m_ZoomList.Items[index + 1]).Zoom;
                }

                if (isSmallToBig)
                {
                    // Zooming in returns the index before the first level at or below curZoom. For
                    // example, a curZoom of 30 already meets 28 at index 1, so 0 comes back.
                    if (curZoom >= level)
                    {
                        return index - 1;
                    }
                }
                else if (curZoom <= level && curZoom > nextLevel)
                {
                    // Zooming out returns the index after the matching level. With a curZoom of
                    // 28.5, index 1 (28) fails and index 2 (29, next 13) matches, so 3 comes back
                    // and GetZoom gives 13. On the last index this yields Count.
                    return index + 1;
                }
            }

            // With no match, falls back to the last entry in the list.
            return this.m_ZoomList.Items.Count - 1;
        }

        /// <summary>
        /// 將目前 Zoom 縮放比例調整至顯示視窗實際大小
        /// </summary>
        public void ZoomFitToScreen()
        {
            // Setting Zoom moves the slider through the binding and raises ZoomChanged.
            this.Zoom = this.GetZoomFactorFitToScreen();
        }

        /// <summary>
        /// 目前比例為 Fit To Screen 時，主動刷新比例
        /// </summary>
        public void UpdateZoomFitToScreen()
        {
            var zoomLevel = (ZoomLevel)this.m_ZoomList.SelectedItem;
            // Returns early when no preset is selected.
            if (zoomLevel == null)
            {
                return;
            }

            // Only the fit-to-screen entry is refreshed; a fixed preset keeps its value when this
            // is called.
            if (zoomLevel.Zoom == 27)
            {
                double factor = GetZoomFactorFitToScreen();
                this.Zoom = factor;
            }
        }

        /// <summary>
        /// 縮小比例
        /// </summary>
        public void ZoomOut()
        {
            int selectedIndex = this.GetClosestZoomLevel(this.Zoom, false);

            // Rejects the Count index that GetClosestZoomLevel can return from its last entry;
            // every lower index reaches GetZoom.
            if (selectedIndex < this.m_ZoomList.Items.Count)
            {
                this.Zoom = this.GetZoom(selectedIndex);
            }
        }

        /// <summary>
        /// 設定縮放比例指數時回傳改變比例事件。
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">Dependency property changed event arguments.</param>
        private static void ZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF calls this after Zoom's effective value changes. It unboxes both values and
            // forwards them to the virtual FireZoomChanged.
            var control = (ZoomControl) d;

            var oldValue = (double) e.OldValue;
            var newValue = (double) e.NewValue;

            control.FireZoomChanged(oldValue, newValue);
        }

        /// <summary>
        /// 實際改變縮放比例事件。
        /// </summary>
        /// <param name="oldValue">原本的縮放比例</param>
        /// <param name="newValue">新的縮放比例</param>
        protected virtual void FireZoomChanged(double oldValue, double newValue)
        {
            //create routed event args
            RoutedPropertyChangedEventArgs<double> routedPropChangedargs = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);

            //set RoutedEvent property
            routedPropChangedargs.RoutedEvent = ZoomChangedEvent;

            //trigger the event
            this.RaiseEvent(routedPropChangedargs);
        }

        /// <summary>
        /// 要求應用程式樣板時
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Subscribed here rather than in the constructor, and Dispose removes it. Each call of
            // OnApplyTemplate adds another subscription.
            m_ZoomSlider.SliderValueChanged += new RoutedPropertyChangedEventHandler<double>(Nfa_ZoomSlider_SliderValueChanged);            
        }

        #region command

        /// <summary>
        /// 選中目前要等比例顯示的 Zoom Percent 項目。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Busi_ZoomPercent_ZoomBox_Display_SelectionChanged(object sender, RoutedEventArgs e)
        {
            int selectedIndex = this.m_ZoomList.SelectedIndex;

            // With no selection there is nothing to apply.
            if (selectedIndex < 0)
            {
                return;
            }

            if (m_ZoomSlider != null)
            {
                // Sets the slider rather than Zoom; the two-way binding carries the value into
                // Zoom, which raises ZoomChanged.
                this.m_ZoomSlider.Value = this.GetZoom(selectedIndex);
            }
        }

        /// <summary>
        /// 讓下拉式選單與滑棒呈現同步
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Nfa_ZoomSlider_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Recomputes the fit factor on every slider change. A slider value equal to it selects
            // the fit-to-screen entry, even when it was reached by dragging.
            if (this.m_ZoomSlider.Value == this.GetZoomFactorFitToScreen())
            {
                this.m_ZoomList.SelectedItem = this.ZoomLevels.SingleOrDefault(z => z.Zoom == 27);
                return;
            }

            // Exact double comparison. SingleOrDefault requires the preset Zoom values to stay
            // distinct; two equal values would make it throw.
            var zoomLevel = this.ZoomLevels.SingleOrDefault(z => z.Zoom == e.NewValue);
            if (zoomLevel != null)
            {
                this.m_ZoomList.SelectedItem = zoomLevel;
                return;
            }

            // No preset matches, so the list text shows the value times 20, rounded to a whole
            // percent. For example, 7.3 becomes 146 and shows as "146%".
            this.m_ZoomList.Text = string.Format("{0}%", (int)Math.Round(e.NewValue * 20, 0));
        }

        /// <summary>
        /// 將縮放比例調整至顯示視窗實際大小。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ZoomFitToScreenButton_Click(object sender, RoutedEventArgs e)
        {
            this.ZoomFitToScreen();
        }

        /// <summary>
        /// 放大比例
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ZoomInButton_Click(object sender, RoutedEventArgs e)
        {
            this.ZoomIn();
            // Marks the slider's routed event handled so it stops bubbling past this control.
            e.Handled = true;
        }

        /// <summary>
        /// 縮小比例
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ZoomOutButton_Click(object sender, RoutedEventArgs e)
        {
            this.ZoomOut();
            e.Handled = true;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// 解構子
        /// </summary>
        /// <param name="isDisposing">是否釋放資源</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // Called with false, there is nothing to release, so it returns at once.
            if (!isDisposing)
            {
                return;
            }

            if (m_ZoomSlider != null)
            {
                // Detaches the handler added in OnApplyTemplate; the ZoomIn and ZoomOut handlers
                // added in the constructor stay attached.
                m_ZoomSlider.SliderValueChanged -= new RoutedPropertyChangedEventHandler<double>(Nfa_ZoomSlider_SliderValueChanged);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Guards Dispose so that a second call does nothing.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// 解構子
        /// </summary>
        public void Dispose()
        {
            if (this._disposed)
            {
                return;
            }

            // Set before the work, so a repeated or re-entrant call also returns early.
            this._disposed = true;

            this.Dispose(true);
        }

        #endregion
    }
}
