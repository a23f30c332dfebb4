using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ComponentLibrary;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.View
{
    /// <summary>
    /// The component library's tool window: the components of the repository the component library
    /// tool registers, and its add-file command, which copies a chosen component file into the library.
    /// </summary>
    public partial class ComponentLibraryControl : UserControl
    {
        private readonly IComponentRepository m_Repository;

        public ComponentLibraryControl()
        {
            InitializeComponent();
            m_Repository = ServiceContainerCF.GetService<IComponentRepository>();
            AddFileButton.Content = TextsIde.ComponentLibrary_AddFileMenuItem;
            ComponentList.ItemsSource = m_Repository.Components.ToList();
        }

        private void AddFileButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = AppData.FilePattern + "|" + AppData.FilePattern };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            try
            {
                m_Repository.AddComponent(dialog.FileName);
            }
            catch (IOException ex)
            {
                MessageBox.Show(ex.Message, TextsIde.ComponentLibrary);
                return;
            }
            ComponentList.ItemsSource = m_Repository.Components.ToList();
        }
    }
}
