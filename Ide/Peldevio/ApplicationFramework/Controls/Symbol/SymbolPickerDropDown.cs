using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    /// <summary>
    /// The symbol picker: while open it lists the project's pictures and offers a file browser (as its
    /// flags choose, the ones <see cref="SymbolPickerStateAttribute"/> names); the chosen symbol's file
    /// path goes to <see cref="SelectSymbolCommand"/>. Closing it (a choice, Escape, or the file browser
    /// opening) raises <see cref="Closed"/>.
    /// </summary>
    public class SymbolPickerDropDown : ContentControl
    {
        private bool m_IsOpen;

        public SymbolPickerDropDown()
        {
            Loaded += (sender, e) => PlaceAtMouse();
        }

        public event EventHandler Closed;

        public ICommand SelectSymbolCommand { get; set; }

        public bool IsMouseCenterPlacement { get; set; }

        public bool IsSupportingProjectPictures { get; set; }

        public bool IsSupportingBrowseFile { get; set; }

        public bool IsSupportingComponentLibrary { get; set; }

        /// <summary>
        /// True while the picker's file browser is open (the picker itself is closed then).
        /// </summary>
        public bool IsBrowsingSymbol { get; private set; }

        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                if (m_IsOpen == value)
                {
                    return;
                }
                m_IsOpen = value;
                if (value)
                {
                    Content = CreateContent();
                }
                else
                {
                    Content = null;
                    Closed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Escape)
            {
                IsOpen = false;
                e.Handled = true;
            }
        }

        private UIElement CreateContent()
        {
            var panel = new StackPanel { Background = SystemColors.WindowBrush };
            var symbolService = ServiceContainerCF.GetService<ISymbolServiceIde>();
            if (IsSupportingProjectPictures && symbolService != null)
            {
                var pictures = new ListBox { MaxHeight = 300, ItemsSource = symbolService.GetSymbolNameList().OrderBy(name => name).ToList() };
                pictures.MouseDoubleClick += (sender, e) => SelectProjectPicture(symbolService, pictures.SelectedItem as string);
                pictures.KeyDown += (sender, e) =>
                {
                    if (e.Key == Key.Enter)
                    {
                        SelectProjectPicture(symbolService, pictures.SelectedItem as string);
                    }
                };
                panel.Children.Add(pictures);
            }
            if (IsSupportingBrowseFile)
            {
                var browse = new Button { Content = "..." };
                browse.Click += (sender, e) => BrowseSymbol();
                panel.Children.Add(browse);
            }
            return panel;
        }

        private void SelectProjectPicture(ISymbolServiceIde symbolService, string symbolName)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                return;
            }
            Select(symbolService.GetFileName(symbolName));
        }

        private void BrowseSymbol()
        {
            IsBrowsingSymbol = true;
            IsOpen = false;
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = FileDialogFilters.ImageFiles.Value };
            bool picked = dialog.ShowDialog() == true;
            IsBrowsingSymbol = false;
            if (picked)
            {
                Select(dialog.FileName);
            }
            else
            {
                Closed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Select(string symbolPath)
        {
            IsOpen = false;
            if (SelectSymbolCommand != null && SelectSymbolCommand.CanExecute(symbolPath))
            {
                SelectSymbolCommand.Execute(symbolPath);
            }
        }

        private void PlaceAtMouse()
        {
            Window window = Window.GetWindow(this);
            if (!IsMouseCenterPlacement || window == null)
            {
                return;
            }
            window.SizeToContent = SizeToContent.WidthAndHeight;
            Point mouse = PointToScreen(Mouse.GetPosition(this));
            window.Left = mouse.X - window.ActualWidth / 2;
            window.Top = mouse.Y - window.ActualHeight / 2;
        }
    }
}
