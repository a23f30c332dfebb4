using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// One tick of a scale: an item of the scale's ItemsSource.
    /// </summary>
    public class Tick
    {
    }

    /// <summary>
    /// A tick with a label; the text scale sets the label when it renders.
    /// </summary>
    public class TickText : Tick, INotifyPropertyChanged
    {
        private string text;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
            }
        }
    }
}
