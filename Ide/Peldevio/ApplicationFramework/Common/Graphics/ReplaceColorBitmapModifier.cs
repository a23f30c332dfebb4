using System.Windows.Media;
namespace Peldevio.ApplicationFramework.Common.Graphics
{
  /// <summary>
  /// A bitmap modifier class which modify the color of a bitmap.
  /// </summary>
  internal unsafe class ReplaceColorBitmapModifier : BitmapModifierBase
  {
    private ColorBgra? oldColor;
    protected ColorBgra newColor;
    
    public ReplaceColorBitmapModifier(Color newColor)
    {
      this.newColor = ColorBgra.FromColor(newColor);

    }

    protected override void ModifyPixel(ColorBgra* currentColor)
    {
      // The first pixel visited fixes the colour to match, and it is then recoloured itself.
      if (!oldColor.HasValue)
        oldColor = *currentColor;

      if (*currentColor == oldColor.Value)
        *currentColor = this.newColor;
    }
  }
}
