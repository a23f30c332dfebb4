/*
 * Lets the user choose which tag dictionaries to import. Assigning Tags builds one TagToImport row
 * per dictionary, taking the address from its "Address" entry and the name from the first key
 * starting with "DataSource". Rows carry the choice in IsSelected, set singly or all at once
 * through IsSelectAllChecked. On OK the dictionaries of selected rows are copied into
 * SelectedTags, which is null until then.
 */
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
   public partial class ImportDialogTagSelector : DialogWindow, INotifyPropertyChanged
   {
      private readonly NotifyPropertyChangedHelperCF m_NotifyChangedHelper;
      private IList<Dictionary<string, string>> m_TagCollection;
      private IList<TagToImport> m_TagsToImport;
      private bool m_IsSelectAllChecked;
      private IList<Dictionary<string, string>> m_Tags;

      public IList<Dictionary<string, string>> SelectedTags
      {
         get => m_TagCollection;
         private set => m_TagCollection = value;
      }

      public IList<TagToImport> TagsToImport
      {
         get => m_TagsToImport;
         private set => m_TagsToImport = value;
      }

      public bool IsSelectAllChecked
      {
         get => m_IsSelectAllChecked;
         set
         {
            if (m_IsSelectAllChecked == value) return;
            m_IsSelectAllChecked = value;
            // Unchanged values return early, so repeating the same value does not reset rows the
            // user toggled individually.
            SelectTags(value);
         }
      }

      public IList<Dictionary<string, string>> Tags
      {
         get => m_Tags;
         set
         {
            m_Tags = value;
            // Each assignment discards the previous rows and their selection, even when the same
            // list is passed again.
            PopulateTagList();
         }
      }

      public ImportDialogTagSelector()
      {
         m_NotifyChangedHelper = new NotifyPropertyChangedHelperCF(this);
         InitializeComponent();
      }

      private void PopulateTagList()
      {
         TagsToImport = new List<TagToImport>();
         // Rows are replaced before this check, so an empty Tags still clears the old rows.
         if (Tags.Count < 1) return;

         var address = string.Empty;
         var tagName = string.Empty;
         for (var i = 0; i < Tags.Count; i++)
         {
            var item = Tags[i];
            // The indexer throws if a dictionary lacks "Address".
            address = item["Address"];

            var keyName = item.Keys.Where(s => s.StartsWith("DataSource")).FirstOrDefault();
            if (!string.IsNullOrEmpty(keyName))
            {
               tagName = item[keyName];
            }

            TagsToImport.Add(new TagToImport(tagName, address));
         }
         m_NotifyChangedHelper.FirePropertyChanged(nameof(TagsToImport));
      }

      private void PopulateTagCollection()
      {
         // Pairs each dictionary with the first row whose TagName equals its "DataSourceName"
         // value; First throws if none matches. Order follows Tags: for A, B, C with only B
         // selected, the result is B's dictionary.
         var selectedTags = Tags.Select(a => new { TagToImport = TagsToImport.First(x => x.TagName == a["DataSourceName"]), Tag = a })
                                .Where(b => b.TagToImport.IsSelected)
                                .Select(x => x.Tag);

         SelectedTags = selectedTags.ToList();
      }

      private void SelectTags(bool isChecked)
      {
         using (var tagsEnumerator = TagsToImport.GetEnumerator())
         {
            while (tagsEnumerator.MoveNext())
            {
               tagsEnumerator.Current.IsSelected = isChecked;
            }
         }
      }

      protected override void OnOK()
      {
         // Runs before the base OK handling so SelectedTags is filled first.
         PopulateTagCollection();
         base.OnOK();
      }

      /// <summary>
      /// Explicit and forwarded to the helper that raises the TagsToImport notification.
      /// </summary>
      event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
      {
         add => m_NotifyChangedHelper.PropertyChanged += value;
         remove => m_NotifyChangedHelper.PropertyChanged -= value;
      }
   }
}
