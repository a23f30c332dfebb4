using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  /// <summary>
  /// Project language; Index is its position among the languages.
  /// </summary>
  public interface ILanguageInfo : INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
  {
    int Index { get; set; }
    string Name { get; set; }
    /// <summary>
    /// False keeps the language out of runtime.
    /// </summary>
    bool UseInRuntime { get; set; }
    string KeyboardLayoutName { get; set; }
    /// <summary>
    /// Font of the language's texts; empty keeps the controls' own.
    /// </summary>
    string FontName { get; set; }
    /// <summary>
    /// Added to the controls' font sizes.
    /// </summary>
    int FontOffset { get; set; }
    /// <summary>
    /// Keyboard layout selected when this language is active.
    /// </summary>
    bool WordWrapAdjust { get; set; }
  }
}
