namespace Peldevio.ApplicationFramework.Tools.CreateSeries
{
   using System.Windows;
   using System.Windows.Controls;

   using Peldevio.ApplicationFramework.Controls.NumericUpDown;
   using Peldevio.ApplicationFramework.Resources.Texts;

   /// <summary>
   /// The dialog's layout (the repository holds no .xaml for it): copies per column and row,
   /// their spacing, the orientation and the address increment.
   /// </summary>
   public partial class CreateSeriesOfObjectsDialog
   {
      private NumericUpDown m_NumericUpDownColumns;
      private NumericUpDown m_NumericUpDownRows;
      private NumericUpDown m_NumericUpDownHorizontalSpacing;
      private NumericUpDown m_NumericUpDownVerticalSpacing;
      private NumericUpDown m_NumericUpDownAddressIncrement;
      private GroupBox m_AddressIncrementGroupBox;
      private RadioButton m_RadioButtonHorizontal;
      private RadioButton m_RadioButtonVertical;

      private void InitializeComponent()
      {
         this.Title = TextsIde.CreateSeriesOfObjects;
         this.SizeToContent = SizeToContent.WidthAndHeight;
         this.ResizeMode = ResizeMode.NoResize;

         this.m_NumericUpDownColumns = new NumericUpDown();
         this.m_NumericUpDownRows = new NumericUpDown();
         this.m_NumericUpDownHorizontalSpacing = new NumericUpDown();
         this.m_NumericUpDownVerticalSpacing = new NumericUpDown();
         this.m_NumericUpDownAddressIncrement = new NumericUpDown();
         this.m_RadioButtonHorizontal = new RadioButton { Content = "Horizontal", IsChecked = true };
         this.m_RadioButtonVertical = new RadioButton { Content = "Vertical" };
         this.m_AddressIncrementGroupBox = new GroupBox { Header = "Address increment", Content = this.m_NumericUpDownAddressIncrement };

         var grid = new Grid { Margin = new Thickness(8) };
         grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
         grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
         AddRow(grid, "Columns", this.m_NumericUpDownColumns);
         AddRow(grid, "Rows", this.m_NumericUpDownRows);
         AddRow(grid, "Horizontal spacing", this.m_NumericUpDownHorizontalSpacing);
         AddRow(grid, "Vertical spacing", this.m_NumericUpDownVerticalSpacing);

         var orientation = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 4) };
         orientation.Children.Add(this.m_RadioButtonHorizontal);
         orientation.Children.Add(this.m_RadioButtonVertical);

         var panel = new StackPanel();
         panel.Children.Add(grid);
         panel.Children.Add(orientation);
         panel.Children.Add(this.m_AddressIncrementGroupBox);
         this.Content = panel;
      }

      private static void AddRow(Grid grid, string label, FrameworkElement control)
      {
         int row = grid.RowDefinitions.Count;
         grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
         var text = new Label { Content = label };
         Grid.SetRow(text, row);
         Grid.SetRow(control, row);
         Grid.SetColumn(control, 1);
         grid.Children.Add(text);
         grid.Children.Add(control);
      }
   }
}
