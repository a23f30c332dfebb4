/*
 * Keeps a composite-format string whose numbered placeholders such as {0} are paired with a
 * bindable list of dynamic items, and renders it by passing those items to string.Format,
 * optionally converted through a message-library converter first. Setting Text, or ending an
 * initialization, runs an analysis that strips repeats of placeholders an item already owns,
 * creates items for new placeholders, rewrites a new placeholder whose number differs from its
 * item's list position, and drops items whose placeholder is gone while renumbering the rest
 * without gaps. In design mode the list's add and delete notifications hook each item's Changed
 * event, set its parent and raise the added and removed events. Between BeginInit and EndInit,
 * text is stored without analysis.
 */
using log4net;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Dynamics;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public class DynamicString : IDynamicString, ICloneable, ISubItems, ISubItemsBase, IParentContainer, IDisplayName, ISupportInitialize, IDisposable
    {
        /// <summary>
        /// Matches only a bare number in braces without leading zeros, so {0} and {12} count as
        /// placeholders, while {01}, {0:N2} or {1,5} are ignored by the analysis even though
        /// string.Format still expands them.
        /// </summary>
        public const string DynamicStringRegex = @"\{(?<DynamicIndex>0|[1-9][0-9]*)\}";
        private static readonly ILog _Log = LogManager.GetLogger(typeof(DynamicString));
        private static readonly Regex dynamicStringRegex = new Regex(DynamicStringRegex, RegexOptions.Compiled);
        /// <summary>
        /// Raw format text, never null: the constructor sets it to empty and the Text setter maps
        /// null to empty.
        /// </summary>
        private string _StaticString;
        private readonly BindingList<IDynamicStringItem> _DynamicItems;
        /// <summary>
        /// False only between BeginInit and EndInit; while false, Text assignments skip analysis
        /// and the Changed event.
        /// </summary>
        private bool _IsInitialized;
        /// <summary>
        /// Holds the item reported by ItemDeleting until the following ItemDeleted notification,
        /// because ListChanged only carries the index of an item already gone from the list.
        /// </summary>
        private IDynamicStringItem deletedItem;

        private DynamicStringEventHandler _DynamicItemAdded;
        private DynamicStringEventHandler _DynamicItemRemoved;
        private DynamicStringEventHandler _DynamicItemChanged;
        private EventHandler changedEventHandler;

        public DynamicString()
        {
            // Starts initialized, so a Text assignment right after construction, as in the private
            // constructor used by Clone, analyses the text at once and builds its items.
            _IsInitialized = true;
            _DynamicItems = new ExtendedBindingList<IDynamicStringItem>();
            InitDesignMode();
            _StaticString = string.Empty;
        }

        public DynamicString(object owner) : this()
        {
            Owner = owner;
        }

        internal DynamicString(IMessageLibraryDynamicsConverterCFProvider messageLibraryDynamicsConverterCFProvider) : this()
        {
            // AdaptValues uses the provider passed here; without one it creates a default provider
            // on first need.
            _messageLibraryDynamicsConverterCFProvider = messageLibraryDynamicsConverterCFProvider;
        }

        private DynamicString(object owner, string initialString)
            : this(owner)
        {
            Text = initialString;
        }

        public bool IsInitialized { get { return _IsInitialized; } }

        protected virtual object Owner { get; set; }

        private void InitDesignMode()
        {
            // The list handlers are wired only in design mode; elsewhere, added items get no
            // parent, no Changed hook and no added or removed events from this class.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                _DynamicItems.ListChanged += DynamicItemsListChanged;
                ((IExtendedBindingList<IDynamicStringItem>)_DynamicItems).ItemDeleting += DynamicItemDeleting;
            }
        }

        private void DynamicItemsListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // NewIndex points at the freshly added entry, which is read back from the list
                    // to be attached to this string.
                    var toDoDynamicItem = _DynamicItems[e.NewIndex];
                    AddNewItem(toDoDynamicItem);
                    break;
                case ListChangedType.ItemDeleted:
                    // Only an item captured by ItemDeleting is disposed and reported; the field is
                    // then cleared so a later deletion can't reuse it.
                    if (!(deletedItem is null))
                        RemoveDynamics(deletedItem);
                    deletedItem = null;
                    break;
            }
        }

        private void AddNewItem(IDynamicStringItem dynamicItem)
        {
            dynamicItem.Changed += HandleDynamicChanged;
            // The cast makes an item that isn't a DynamicStringItem throw InvalidCastException.
            var item = (DynamicStringItem) dynamicItem;
            item.ParentDynamicString = this;
            FireDynamicItemAdded(dynamicItem);
        }

        private void RemoveDynamics(IDynamicStringItem obsoleteItem)
        {
            // The item is disposed before the removed event fires, so handlers receive an already
            // disposed item.
            obsoleteItem?.Dispose();
            FireDynamicItemRemoved(obsoleteItem);
        }

        private void DynamicItemDeleting(object sender, ItemEventArgs<IDynamicStringItem> e)
        {
            deletedItem = e.Item;
        }

        protected virtual IDynamicStringItem InsertDynamicItem(int index)
        {
            // An index equal to the length is allowed and appends the item's text; a negative
            // index is left to string.Insert, which throws ArgumentOutOfRangeException.
            if (index > _StaticString.Length)
            {
                throw new ArgumentOutOfRangeException(TextsCF.IndexExceedLengthOfDynStr);
            }

            // The item is added to the list first, then its Text is spliced into the static string
            // at its TextIndex; neither analysis nor a Changed event follows.
            var result = CreateNewDynamicStringItem(index);
            _StaticString = _StaticString.Insert(result.TextIndex, result.Text);
            return result;
        }

        public virtual string Text
        {
            get => _StaticString;
            set
            {
                var newValue = value ?? string.Empty;
                _StaticString = newValue;

                if (!_IsInitialized)
                    return;

                // Analysis may rewrite the stored string, so the getter can return text other than
                // what was assigned, e.g. a lone {5} set on an empty item list comes back with the
                // new first item's Text in its place.
                AnalyseText();
                FireChanged();
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public virtual BindingList<IDynamicStringItem> DynamicItems => _DynamicItems;

        public override string ToString()
        {
            return GetDynamicText(_StaticString);
        }

        protected virtual string GetDynamicText(string staticText)
        {
            // Each item object itself is passed as a format argument.
            return GetDynamicText(staticText, DynamicItems.ToArray());
        }

        protected virtual string GetDynamicText(string staticText, object[] values)
        {
            string result = string.Empty;
            try
            {
                // A FormatException from AdaptValues or string.Format leaves the result empty,
                // e.g. text "{2}" with only two items, or a non-numeric value for an item with a
                // group name; other exceptions, such as one for a null staticText, propagate.
                result = string.Format(staticText, AdaptValues(values));
            }
            catch (FormatException)
            {
                _Log.ErrorFormat("ToString(): FormatException for {0} dynamic string items. staticText = {1}", _DynamicItems.Count, staticText);
            }
            return result;
        }

        protected virtual object Clone()
        {
            // The copy's items come from analysing the copied text, not from the source list.
            var result = new DynamicString(Owner, _StaticString);

            int i = 0;
            foreach (IDynamicStringItem dynItem in _DynamicItems)
            {
                // Because the copy's items were created by that analysis, the matching target item
                // is looked up by DynamicIndex.
                IDynamicStringItem resultDynamicString = result.DynamicItems[dynItem.DynamicIndex];
                resultDynamicString.DataConnection = dynItem.DataConnection;
                resultDynamicString.TextLibraryGroupName = dynItem.TextLibraryGroupName;

                // Values that don't implement ICloneable are shared by reference between the
                // original and the copy.
                if (dynItem.Value is ICloneable)
                {
                    result.DynamicItems[i].Value = (dynItem.Value as ICloneable).Clone();
                }
                else
                {
                    _Log.Warn("DropText of value failed !");
                    result.DynamicItems[i].Value = dynItem.Value;
                }
                i++;
            }

            return result;
        }

        protected virtual void FireDynamicItemAdded(IDynamicStringItem dynamicItem)
        {
            // Reading the delegate into a local first means a handler removed between the null
            // check and the call can't cause a NullReferenceException; the other Fire methods work
            // the same way.
            var itemEventHandler = _DynamicItemAdded;
            itemEventHandler?.Invoke(this, new DynamicStringEventArgs(dynamicItem));
        }

        protected virtual void FireDynamicItemRemoved(IDynamicStringItem dynamicItem)
        {
            var itemEventHandler = _DynamicItemRemoved;
            itemEventHandler?.Invoke(this, new DynamicStringEventArgs(dynamicItem));
        }

        protected virtual void FireDynamicItemChanged(IDynamicStringItem dynamicItem)
        {
            var itemEventHandler = _DynamicItemChanged;
            itemEventHandler?.Invoke(this, new DynamicStringEventArgs(dynamicItem));
        }

        protected virtual void FireChanged()
        {
            var itemEventHandler = changedEventHandler;
            itemEventHandler?.Invoke(this, EventArgs.Empty);
        }

        private IDynamicStringItem CreateNewDynamicStringItem(int index)
        {
            var result = new DynamicStringItem(index, _DynamicItems.Count);
            _DynamicItems.Add(result);
            return result;
        }

        private void RemoveDynamicStringItem(IDynamicStringItem dynamicItem)
        {
            _DynamicItems.Remove(dynamicItem);
        }

        private void HandleDynamicChanged(object sender, DynamicStringEventArgs e)
        {
            FireDynamicItemChanged(e.DynamicItem);
        }

        /// <summary>
        /// Creates a SortedList of matches out of the given matchCollection
        /// </summary>
        private static SortedList<int, Match> CreateMatchesDictionary(MatchCollection matches)
        {
            // Capacity is preset to the match count, since each match becomes one entry.
            var result = new SortedList<int, Match>(matches.Count);

            foreach (Match match in matches)
            {
                // Keys are the parsed placeholder numbers, so enumeration follows ascending number
                // rather than position in the text; a number still occurring twice here makes Add
                // throw ArgumentException, which is why repeats of item-owned placeholders are
                // stripped beforehand.
                result.Add(int.Parse(match.Groups["DynamicIndex"].Value), match);
            }

            return result;
        }

        private void AnalyseText()
        {
            MatchCollection matches = dynamicStringRegex.Matches(_StaticString);

            // Repeats are removed first and the matches recomputed, because each removal shifts
            // the positions of later placeholders.
            var adjustString = RemoveWrongMatch(matches);
            if (adjustString)
                matches = dynamicStringRegex.Matches(_StaticString);

            var dictMatches = CreateMatchesDictionary(matches);

            foreach (var match in dictMatches.Values)
            {
                var matchDynamicItemExists = false;
                foreach (var dynamicItem in _DynamicItems)
                {
                    // Existing items are matched by their Text; a match only refreshes the item's
                    // TextIndex to the placeholder's current position.
                    if (dynamicItem.Text.CompareTo(match.Value) == 0)
                    {
                        dynamicItem.TextIndex = match.Index;
                        matchDynamicItemExists = true;
                    }
                }
                if (matchDynamicItemExists == false)
                {
                    // A placeholder that no item owns gets a new item created at its position.
                    IDynamicStringItem newDynItem = CreateNewDynamicStringItem(match.Index);

                    // Count - 1 is the list position of the item just added; when the
                    // placeholder's number differs, e.g. a {5} becoming the first item compares 5
                    // with 0, it is overwritten with the new item's Text within the match's span
                    // starting at TextIndex, and Changed is raised.
                    if (IsIdentityDynamicTextValid(match.Groups["DynamicIndex"].Value, _DynamicItems.Count - 1) != true)
                    {
                        var stringBuilder = new StringBuilder(_StaticString);
                        stringBuilder.Replace(match.Value, newDynItem.Text, newDynItem.TextIndex, match.Value.Length);
                        _StaticString = stringBuilder.ToString();
                        FireChanged();
                    }
                }
            }

            // Fewer placeholders than items means some item lost its placeholder, e.g. deleting
            // {0} from "{0} {1}" leaves one match for two items, so stale items are removed and
            // the rest renumbered.
            if (dictMatches.Count < _DynamicItems.Count)
            {
                UpdateDynamicItemIndices(dictMatches);
            }
        }

        private bool RemoveWrongMatch(MatchCollection matches)
        {
            var isRemoved = false;
            // One flag per item in list order, set when that item's placeholder is first seen;
            // each later match with the same Text is cut out of the string and raises Changed.
            var exist = new bool[_DynamicItems.Count];
            foreach (Match match in matches)
            {
                var dic = 0;
                foreach (var aDynamicItem in _DynamicItems)
                {
                    if (aDynamicItem.Text.CompareTo(match.Value) == 0)
                    {
                        if (exist[dic] == false)
                        {
                            exist[dic] = true;
                        }
                        else
                        {
                            _StaticString = _StaticString.Remove(match.Index, match.Length);
                            isRemoved = true;
                            FireChanged();
                        }
                    }
                    dic++;
                }
            }
            return isRemoved;
        }

        private static bool IsIdentityDynamicTextValid(string dynamicIndex, int validIndex)
        {
            if (int.Parse(dynamicIndex) == validIndex)
            {
                return true;
            }
            return false;
        }

        private void UpdateDynamicItemIndices(SortedList<int, Match> matches)
        {
            var toBeRemovedItems = new List<IDynamicStringItem>();
            // Starts as a copy of every item in list order; items with no matching placeholder
            // move from this list to the removal list, and the order of the rest decides their new
            // numbers.
            var toBeUpdatedItems = new List<IDynamicStringItem>(_DynamicItems.Count);

            foreach (var dynamicItem in _DynamicItems)
            {
                toBeUpdatedItems.Add(dynamicItem);
            }

            // find and update dynamic items
            foreach (var dynamicItem in _DynamicItems)
            {
                var hasToBeUpdated = false;
                foreach (Match match in matches.Values)
                {
                    if (dynamicItem.Text.CompareTo(match.Value) == 0)
                    {
                        hasToBeUpdated = true;
                        break;
                    }
                }

                if (hasToBeUpdated == false)
                {
                    toBeRemovedItems.Add(dynamicItem);
                    toBeUpdatedItems.Remove(dynamicItem);
                }
            }

            ReindexingDynamics(toBeUpdatedItems, toBeRemovedItems);
        }

        private void ReindexingDynamics(ICollection<IDynamicStringItem> dynamicItemsCopy, ICollection<IDynamicStringItem> dynamicItemsToRemove)
        {
            var correctIndex = 0;
            var stringBuilder = new StringBuilder(_StaticString);

            foreach (var dynamicStringItem in dynamicItemsCopy)
            {
                // Survivors get consecutive numbers from 0 in list order; the item's Text is read
                // before and after the index change, and every occurrence of the old Text in the
                // string is replaced with the new one, e.g. survivors numbered 1 and 2 become 0
                // and 1.
                if (dynamicStringItem.DynamicIndex != correctIndex)
                {
                    var itemDynamicIndexString = dynamicStringItem.Text;
                    dynamicStringItem.DynamicIndex = correctIndex;
                    var newItemDynamicIndexString = dynamicStringItem.Text;
                    stringBuilder.Replace(itemDynamicIndexString, newItemDynamicIndexString);
                }
                correctIndex++;
            }

            // The renumbered text is stored before stale items leave the list, and Changed is
            // raised once afterwards even when nothing was renumbered.
            _StaticString = stringBuilder.ToString();

            foreach (var dynamicItem in dynamicItemsToRemove)
            {
                RemoveDynamicStringItem(dynamicItem);
            }
            FireChanged();
            // Both collections are cleared after use, so callers hand in lists built only for this
            // call.
            dynamicItemsToRemove.Clear();
            dynamicItemsCopy.Clear();
        }

        protected virtual void EndInit()
        {
            // Text stored while uninitialized is analysed here before the flag returns to true;
            // EndInit raises Changed only where the analysis itself does.
            AnalyseText();
            _IsInitialized = true;
        }

        protected virtual void BeginInit()
        {
            _IsInitialized = false;
        }

        protected virtual ICollection Items => DynamicItems;

        protected virtual object Parent => Owner;

        protected virtual string DisplayName => GetType().Name;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_DynamicItems != null)
                {
                    _DynamicItems.DisposeDisposable();
                }
            }
        }
        private IMessageLibraryDynamicsConverterCFProvider _messageLibraryDynamicsConverterCFProvider;

        private object[] AdaptValues(object[] values)
        {
            // Values pass through unchanged in design mode or when no item has a
            // TextLibraryGroupName, which includes an empty item list, since All returns true for
            // no elements.
            if (PeldevioDesignerProperties.IsInDesignMode || DynamicItems.All(d => string.IsNullOrEmpty(d.TextLibraryGroupName)))
            {
                return values;
            }

            // Once any group name is set, missing or too few values yield an empty argument array,
            // so any placeholder then makes string.Format throw and GetDynamicText return an empty
            // string.
            if (values is null || values.Length == 0 || DynamicItems.Count > values.Length)
            {
                return new object[0];
            }

            if (_messageLibraryDynamicsConverterCFProvider == null)
            {
                _messageLibraryDynamicsConverterCFProvider = new MessageLibraryDynamicsConverterCFProvider();
            }

            // One entry per item; values beyond the item count are dropped.
            var adaptedValues = new object[DynamicItems.Count];
            int j = 0;
            while (j < DynamicItems.Count)
            {
                if (!string.IsNullOrEmpty(DynamicItems[j].TextLibraryGroupName))
                {
                    IValueConverterCF converter = _messageLibraryDynamicsConverterCFProvider.CreateMessageLibraryDynamicsConverterCF(DynamicItems[j].TextLibraryGroupName);
                    adaptedValues[j] = converter.Convert(
                        Convert.ToDouble(values[j].ToString()),
                        typeof(string), null, CultureInfo.InvariantCulture);
                }
                else
                    adaptedValues[j] = values[j];

                j++;
            }

            return adaptedValues;
        }

        #region IDynamicString Members

        /// <summary>
        /// The explicit interface members forward to the protected virtual ones, so derived classes
        /// change behaviour by overriding those.
        /// </summary>
        BindingList<IDynamicStringItem> IDynamicString.DynamicItems
        {
            [DebuggerStepThrough]
            get => DynamicItems;
        }

        string IDynamicString.Text
        {
            [DebuggerStepThrough]
            get => Text;

            [DebuggerStepThrough]
            set => Text = value;
        }

        #endregion

        #region ICloneable Members

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region event DynamicStringEventHandler IDynamicString.DynamicItemAdded

        /// <summary>
        /// The interface events store their handlers in private delegates that the matching Fire
        /// methods invoke.
        /// </summary>
        event DynamicStringEventHandler IDynamicString.DynamicItemAdded
        {
            add
            {
                _DynamicItemAdded += value;
            }
            remove
            {
                _DynamicItemAdded -= value;
            }
        }

        #endregion

        #region event DynamicStringEventHandler IDynamicString.DynamicItemRemoved

        event DynamicStringEventHandler IDynamicString.DynamicItemRemoved
        {
            add
            {
                _DynamicItemRemoved += value;
            }
            remove
            {
                _DynamicItemRemoved -= value;
            }
        }

        #endregion

        #region event DynamicStringEventHandler IDynamicString.DynamicItemChanged

        event DynamicStringEventHandler IDynamicString.DynamicItemChanged
        {
            add
            {
                _DynamicItemChanged += value;
            }
            remove
            {
                _DynamicItemChanged -= value;
            }
        }

        #endregion

        #region event EventHandler IDynamicString.Changed

        event EventHandler IDynamicString.Changed
        {
            add
            {
                changedEventHandler += value;
            }
            remove
            {
                changedEventHandler -= value;
            }
        }

        #endregion

        #region IDynamicString Members

        object IDynamicString.Owner
        {
            [DebuggerStepThrough]
            get => Owner;

            [DebuggerStepThrough]
            set => Owner = value;
        }

        [DebuggerStepThrough]
        IDynamicStringItem IDynamicString.InsertDynamicItem(int index)
        {
            return InsertDynamicItem(index);
        }

        string IDynamicString.GetDynamicText(string staticText)
        {
            return GetDynamicText(staticText);
        }

        string IDynamicString.GetDynamicText(string staticText, object[] values)
        {
            return GetDynamicText(staticText, values);
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// BeginInit and EndInit bracket bulk assignment: text set in between is analysed once, at
        /// EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        #endregion

        #region ISubItemsBase Members

        ICollection ISubItemsBase.Items => Items;

        #endregion

        #region IParentContainer Members

        object IParentContainer.Parent => Parent;

        string IDisplayName.DisplayName => DisplayName;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Forwards to the public Dispose, which calls Dispose(true); there is no finalizer path
        /// with disposing set to false.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion
    }
}
