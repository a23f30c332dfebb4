/*
 * Holds one selectable row of the import dialog: name and address are fixed by the constructor,
 * and only IsSelected changes, raising a change notification.
 */
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
   public class TagToImport : NotifyPropertyChangedCF
   {
      private string m_TagName;
      private string m_Address;
      private bool m_IsSelected;

      public string TagName
      {
         get => m_TagName;
         private set => m_TagName = value;
      }

      public string Address
      {
         get => m_Address;
         private set => m_Address = value;
      }

      public bool IsSelected
      {
         get => m_IsSelected;
         set
         {
            // Setting the current value again raises nothing, so select-all over rows already in
            // that state fires no events.
            if (m_IsSelected == value) return;
            m_IsSelected = value;
            FirePropertyChanged(nameof(IsSelected));
         }
      }

      public TagToImport(string tagName, string address)
      {
         TagName = tagName;
         Address = address;
      }
   }
}
