/*
 * Pixels below half alpha are replaced whole by the stored new color, and every other pixel keeps
 * its color but becomes fully opaque; the base class's old-color matching is not used.
 */
using System.Windows.Media;
namespace Peldevio.ApplicationFramework.Common.Graphics
{
  /// <summary>
  /// A bitmap modifier class whitch replace transparent pixels with opaque pixels.
  /// </summary>
  internal unsafe class RemoveTransparencyBitmapModifier : ReplaceColorBitmapModifier
  {
    private const int MinimumAlpha = 128;
    private const int MaximumAlpha = 255;
    public RemoveTransparencyBitmapModifier(Color newOpaqueColor): base(newOpaqueColor)
    {
    }

    protected override void ModifyPixel(ColorBgra* currentColor)
    {
      byte currentAlpha = currentColor->A;

      // For example, alpha 100 takes the new color, while alpha 200 keeps its color and is raised
      // to 255.
      if (currentAlpha < MinimumAlpha)
      {
        *currentColor = this.newColor;
      }
      else
      {
        if (currentColor->A != MaximumAlpha)
          currentColor->A = MaximumAlpha;
      }
    }
  }
}
