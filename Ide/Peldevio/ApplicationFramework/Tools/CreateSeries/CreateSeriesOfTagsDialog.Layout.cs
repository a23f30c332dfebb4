namespace Peldevio.ApplicationFramework.Tools.CreateSeries
{
   using System.Windows;
   using System.Windows.Controls;

   using Peldevio.ApplicationFramework.Controls.NumericUpDown;

   /// <summary>
   /// The dialog's layout (the repository holds no .xaml for it): the number of copies and the
   /// address increment.
   /// </summary>
   public partial class CreateSeriesOfTagsDialog
   {
      private NumericUpDown m_NumericUpDownNumberOfCopies;
      private NumericUpDown m_NumericUpDownAddressIncrement;

      private void InitializeComponent()
      {
         this.SizeToContent = SizeToContent.WidthAndHeight;
         this.ResizeMode = ResizeMode.NoResize;

         this.m_NumericUpDownNumberOfCopies = new NumericUpDown();
         this.m_NumericUpDownAddressIncrement = new NumericUpDown();

         var grid = new Grid { Margin = new Thickness(8) };
         grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
         grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
         grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
         grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

         var copiesLabel = new Label { Content = "Number of copies" };
         var incrementLabel = new Label { Content = "Address increment" };
         Grid.SetRow(incrementLabel, 1);
         Grid.SetColumn(this.m_NumericUpDownNumberOfCopies, 1);
         Grid.SetRow(this.m_NumericUpDownAddressIncrement, 1);
         Grid.SetColumn(this.m_NumericUpDownAddressIncrement, 1);
         grid.Children.Add(copiesLabel);
         grid.Children.Add(this.m_NumericUpDownNumberOfCopies);
         grid.Children.Add(incrementLabel);
         grid.Children.Add(this.m_NumericUpDownAddressIncrement);
         this.Content = grid;
      }
   }
}
