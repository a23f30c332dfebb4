using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{ 
  /// <summary>
  /// Resource texts and languages for multi-language projects.
  /// </summary>
  public interface IMultiLanguageServer : INotifyPropertyChanged
  {
    IResourceItemList<IDesignerResourceItem> ResourceItems { get; }
    IResourceItemList<IResourceItem> SystemResourceItems { get; }
    IResourceItemList<ITextIDResourceItem> TextIDResourceItems { get; }
    IExtendedBindingList<ILanguageInfo> Languages { get; }
    
    /// <summary>
    /// Removes languages that have no content.
    /// </summary>
    void RemoveEmptyLanguages();

    string CurrentLanguageTag { get; set; }
    IExpressionName CurrentLanguageExpressionName { get; set; }
    /// <summary>
    /// Object-typed so it can be bound to a tag.
    /// </summary>
    object LanguageIndex { get; set; }
    /// <summary>
    /// Whether the languages' font templates are applied.
    /// </summary>
    bool FontTemplatesEnabled { get; set; }
    /// <summary>
    /// Whether the font templates are applied to the system dialogs too.
    /// </summary>
    bool SystemDialogFontTemplatesEnabled { get; set; }
    event EventHandler FontTemplatesEnabledChanged;
  }
}
