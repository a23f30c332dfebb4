using Peldevio.ApplicationFramework.Interfaces.Tag;
using Core.Api.DataSource;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  /// <summary>
  /// This interface represents a controller that includes global data items.
  /// </summary>
  public interface IGlobalController : IControllerBase, INotifyPropertyChanged
  {
    /// <summary>
    /// Triggers and poll groups shared by every global data item.
    /// </summary>
    BindingList<IDataTrigger> Triggers { get; }

    BindingList<IPollGroup> PollGroups { get; }

    /// <summary>
    /// Commits pending activations and returns transaction IDs keyed by controller, for a later
    /// abort.
    /// </summary>
    IDictionary<string, UInt32> BatchActivationCommitTransactions();

    /// <summary>
    /// Pass the dictionary from BatchActivationCommitTransactions to undo those activations.
    /// </summary>
    void BatchActivationAbortTransactions(IDictionary<string, UInt32> transactionIDs);

    /// <summary>
    /// Hooks the handler onto every non-volatile item so value changes can be persisted.
    /// </summary>
    void SetValueChangedEventOnNonVolatileDataItems(EventHandler<ValueChangedEventArgs> onGlobalDataItemValueChange);

    ISystemDataItem[] GetSystemTags(ISystemTagInfo systemTagInfo);

    /// <summary>
    /// The predicate filters which tags are returned; without one, every tag a value can be read from or written to.
    /// </summary>
    IEnumerable<T> GetAllTags<T>(TagsPredicate tagsPredicate = TagsPredicate.All) where T : ITag;

    IOwnedList<ITag> GlobalStructuredTags { get; }

    IEnumerable<IGlobalDataItem> NonVolatileDataItems { get; }
  }
}
