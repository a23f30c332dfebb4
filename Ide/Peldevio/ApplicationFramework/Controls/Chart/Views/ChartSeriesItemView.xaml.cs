/*
 * Keeps a color picker in step with the Color of a ChartSeriesItemViewModel held in DataContext.
 * On each DataContext change, the picker takes that model's color and then redraws its swatch
 * whenever Color changes. The picker's handlers copy its selection back to the model and refresh
 * the swatch when its popup closes.
 */
using DevComponents.DotNetBar;
using Peldevio.ApplicationFramework.Controls.Chart.Properties;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls.Chart.Views
{
    /// <summary>
    /// Interaction logic for ChartSeriesItemView.xaml.
    /// </summary>
    public partial class ChartSeriesItemView : UserControl
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartSeriesItemView"/> class.
        /// </summary>
        public ChartSeriesItemView()
        {
            InitializeComponent();
            this.DataContextChanged += (_, __) =>
            {
                // Any DataContext other than a ChartSeriesItemViewModel, or null, is ignored here.
                if (ColorViewModel == null)
                {
                    return;
                }
                // The selected color is set before the image is refreshed, so the swatch shows the
                // new model's color.
                m_ColorPicker.SelectedColor = ColorViewModel.Color;
                m_ColorPicker.UpdateSelectedColorImage();
                // A handler is added on every DataContext change that yields a view model, so each
                // such model gets its own subscription.
                ColorViewModel.PropertyChanged += (___, args) =>
                {
                    if (args.PropertyName == nameof(ViewModels.ChartSeriesItemViewModel.Color))
                    {
                        m_ColorPicker.UpdateSelectedColorImage();
                    }
                };
            };
        }
        #endregion

        #region private methods
        private ViewModels.ChartSeriesItemViewModel ColorViewModel
        {
            get
            {
                // Yields null when DataContext is absent or of another type.
                return DataContext as ViewModels.ChartSeriesItemViewModel;
            }
        }

        private void OnPopupOpen(object sender, EventArgs e)
        {
            // Reloads the picker from the model so the popup opens on the model's current Color.
            m_ColorPicker.SelectedColor = ColorViewModel.Color;
        }

        private void OnItemAdded(object sender, EventArgs e)
        {
            m_ColorPicker.Image = Properties.Resources.Transparent16x16.ToBitmap();
        }

        private void OnSelectedColorChanged(object sender, EventArgs e)
        {
            ColorViewModel.Color = m_ColorPicker.SelectedColor;
        }

        private void OnPopupClose(object sender, EventArgs e)
        {
            m_ColorPicker.UpdateSelectedColorImage();
        }
        #endregion
    }
}
