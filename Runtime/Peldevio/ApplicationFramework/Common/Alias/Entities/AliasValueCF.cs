/*
 * An alias name and value that cannot be changed after construction. The attribute names its type
 * converter by assembly-qualified type name, so that converter is found by name rather than by a
 * direct reference.
 */
using System;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Alias.Entities
{
  [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.Screen.Alias.Converters.AliasValueCFTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
  public class AliasValueCF
  {
    public AliasValueCF(string name, string value)
    {
      Name = name;
      Value = value;
    }

    /// <summary>
    /// Private setters mean both values are fixed by the constructor, and there is no parameterless
    /// constructor.
    /// </summary>
    public string Name { get; private set; }
    public string Value { get; private set; }
  }
}
