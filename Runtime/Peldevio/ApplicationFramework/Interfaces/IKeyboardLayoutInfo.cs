using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
  /// <summary>
  /// Represents Keyboard layout informations.
  /// </summary>
  public interface IKeyboardLayoutInfo
  {
    string Name { get; }
    string FilePath { get; }
    /// <summary>
    /// Names the mechanism that hosts the keyboard.
    /// </summary>
    KeyboardHostType KeyboardHost { get; }
    Guid SipClassId { get; }
    bool IsNumeric { get; }
    bool HasIme { get; }
    /// <summary>
    /// Restricts the layout to Windows CE 6 devices.
    /// </summary>
    bool Ce6Only { get; }
    bool Ce6CabOnly { get; }
    /// <summary>
    /// Fonts and files the layout needs on the target.
    /// </summary>
    IList<string> DependentFontFiles { get; }
    IList<string> DependentFiles { get; }
    IList<string> FontLinks { get; }
    /// <summary>
    /// Keyboard layout handle identifier as a string.
    /// </summary>
    string Hkl { get; }
    bool IsSystemDefault { get; }
    bool HasPasswordApi { get; }
    /// <summary>
    /// Controls complex-script text shaping for the layout.
    /// </summary>
    UniscribeModes UniscribeMode { get; }
    /// <summary>
    /// The layout runs on a 64-bit operating system.
    /// </summary>
    bool Supports64BitOs { get; }
  }
}
