/*
 * Keyboard options: asterisk masking, hex entry, validation against a minimum and maximum, a
 * character limit, the edit display, the text, and the BraroTix parameter number, description and
 * unit.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IKeyboardHelperData
  {
    bool ShowAsterix { get; set; }
    bool Hex { get; set; }
    bool ValidateValueOnInput { get; set; }
    double MaxValue { get; set; }
    double MinValue { get; set; }
    string BraroTixParameterNumber { get; set; }
    object BraroTixParameterDescription { get; set; }

    object BraroTixUnitOfMeasure { get; set; }
    string Text { get; set; }
    int MaxNumberOfCharacters { get; set; }
    bool LimitNumberOfCharacters { get; set; }
    bool ShowEditDisplay { get; set; }
  }
}
