namespace Peldevio.ApplicationFramework.Controls.Blink
{
    /// <summary>
    /// Lets the blink service show and hide an object through its opacity.
    /// </summary>
    public interface IOpacityAdapter
    {
        double Opacity { get; set; }

        string Name { get; }
    }
}
