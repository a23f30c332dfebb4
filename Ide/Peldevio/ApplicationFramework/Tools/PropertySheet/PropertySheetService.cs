/*
 * Opens the modal property dialog for an object, for the primary selection, or for a bare page
 * type. Each show request collects page descriptions from four providers and drops duplicates. It
 * can also resolve a page to put on top by its type's full name. The pages are then sorted by
 * title, handed to a new PropertyDialog and passed to DisposeDisposable afterwards. Most explicit
 * interface members forward to protected overloads, several of them virtual. Of the entry points,
 * only the overload taking a page type name and a title returns the dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
   public class PropertySheetService : IPropertySheetService
   {
      /// <summary>
      /// Builds a new list with new provider instances on each read, so no provider instance is
      /// reused between requests. The list order decides which duplicate survives in the collection
      /// loops.
      /// </summary>
      private static IEnumerable<IPropertyPageProvider> PropertyPageProviders
      {
         get
         {
            return new List<IPropertyPageProvider>
               {
                  new AttributePropertyPageProvider(ServiceContainerCF.GetServiceLazy<Core.Api.Feature.IFeatureSecurityService>(), ServiceContainerCF.GetServiceLazy<Core.Api.ProjectTarget.ITargetService>()),
                  new EffectsPropertyPageProvider(),
                  new ActionsPropertyPageProvider(),
                  new DynamicSourcePropertyPageProvider()
               };
         }
      }

      protected void ShowPrimarySelection()
      {
         // An empty name means no page is requested, so InternalShow skips the page lookup.
         ShowPrimarySelection(string.Empty);
      }

      protected void ShowPrimarySelection(Type selectedPropertyPageType)
      {
         string selectedPropertyPageTypeName = GetAssemblyNameFromType(selectedPropertyPageType);
         ShowPrimarySelection(selectedPropertyPageTypeName);
      }

      protected void ShowPrimarySelection(string selectedPropertyPageTypeName)
      {
         // A null service ends the call silently, as does an empty selection: no dialog is shown
         // and nothing is returned.
         IGlobalSelectionService selectionService = ServiceContainerCF.GetServiceSafe<IGlobalSelectionService>();
         if (selectionService == null)
         {
            return;
         }

         object propertyObject = selectionService.PrimarySelection;
         if (propertyObject == null)
         {
            return;
         }

         InternalShow(propertyObject, selectedPropertyPageTypeName, null, null);
      }

      protected virtual void Show(object propertyObject)
      {
         InternalShow(propertyObject, string.Empty, null, null);
      }

      protected virtual void Show(object propertyObject, Type selectedPropertyPageType)
      {
         // Only the type's FullName is used; later it is compared with each page's
         // ControlType.FullName.
         string selectedPropertyPageTypeName = GetAssemblyNameFromType(selectedPropertyPageType);
         InternalShow(propertyObject, selectedPropertyPageTypeName, null, null);
      }

      protected virtual System.Windows.Forms.DialogResult Show(object propertyObject, string selectedPropertyPageTypeName, string title = null)
      {
         return InternalShow(propertyObject, selectedPropertyPageTypeName, null, title);
      }

      protected virtual void Show(object propertyObject, System.Windows.Window ownerWindow)
      {
         InternalShow(propertyObject, string.Empty, ownerWindow, null);
      }

      /// <summary>
      ///  Öffnet das Property Sheet mit direkter Auswahl der PropertySheet, welche angezeigt werden soll
      ///  Dieser Aufruf öffnet das PropertySheet als modales Control
      /// </summary>
      protected virtual void Show(Type propertyPageType)
      {
         IList<PropertyPageInfo> propertyPageInfos = GetTypesOfPropertyPagesForSpecificType(propertyPageType);
         // The page type itself is given to the providers as the context object, and no object is
         // bound to the dialog.
         InternalShow(null, string.Empty, null, propertyPageInfos, null);
      }

      protected virtual Type GetTypeForProjectSettingsPropertySheet()
      {
         return typeof(ProjectManager.Project);
      }

      protected virtual Type GetTypeForProjectSettingsDefaultPropertyPage(IProject project)
      {
         return typeof(ApplicationFramework.Controls.PropertySheet.Views.DisplayPanelPropertyPageView);
      }

      private System.Windows.Forms.DialogResult InternalShow(object propertyObject, string selectedPropertyPageTypeName, System.Windows.Window ownerWindow, string title)
      {
         List<PropertyPageInfo> propertyPageInfos = GetTypesOfPropertyPages(propertyObject);
         return InternalShow(propertyObject, selectedPropertyPageTypeName, ownerWindow, propertyPageInfos, title);
      }

      private System.Windows.Forms.DialogResult InternalShow(object propertyObject, string selectedPropertyPageTypeName, System.Windows.Window ownerWindow, IList<PropertyPageInfo> propertyPageInfos, string title)
      {
         // With no pages nothing is shown and None is returned. This check sits outside the try,
         // so the empty list is not passed to DisposeDisposable.
         if (propertyPageInfos.Count == 0)
         {
            return System.Windows.Forms.DialogResult.None;
         }

         try
         {
            PropertyPageInfo selectedPropertyPage = null;
            // Strips the part after the first comma: "Ns.Page, Asm" becomes "Ns.Page", which can
            // then equal a ControlType.FullName.
            selectedPropertyPageTypeName = GetControlTypeFullNameFromSelectedPropertyPageTypeName(selectedPropertyPageTypeName);

            // if empty, nothing was selected
            if (!string.IsNullOrEmpty(selectedPropertyPageTypeName))
            {
               // if we have a selected page, find it
               selectedPropertyPage = propertyPageInfos.FirstOrDefault(ppi => ppi.ControlType.FullName == selectedPropertyPageTypeName);
               // If no provider offered the requested page, the whole show is aborted with None
               // instead of opening at another page.
               if (selectedPropertyPage == null)
               {
                  return System.Windows.Forms.DialogResult.None;
               }
            }

            // Provider order does not affect the order of pages handed to the dialog; only Title
            // does.
            List<PropertyPageInfo> orderedPropertyPageInfos = propertyPageInfos.OrderBy(p => p.Title).ToList();

            return SharedShowPropertySheetFunction(propertyObject, orderedPropertyPageInfos, selectedPropertyPage, ownerWindow, title);
         }
         finally
         {
            // Runs after the dialog returns or if it throws, so the infos reach DisposeDisposable
            // on every path past the empty check.
            propertyPageInfos.DisposeDisposable();
         }
      }

      private List<PropertyPageInfo> GetTypesOfPropertyPages(object propertyObject)
      {
         List<PropertyPageInfo> propertyPageInfos = new List<PropertyPageInfo>();
         foreach (IPropertyPageProvider ppp in PropertyPageProviders)
         {
            // A provider that returns null, as the effects provider does when no page applies, is
            // skipped.
            IList<IPropertyPageInfo> propertyPageInfosForProvider = ppp.GetTypesOfPropertyPages(propertyObject);
            if (propertyPageInfosForProvider == null)
               continue;

            foreach (IPropertyPageInfo propertyPageInfo in propertyPageInfosForProvider)
            {
               PropertyPageInfo ppi = new PropertyPageInfo(propertyPageInfo.Title, propertyPageInfo.ControlType, propertyPageInfo.IsFirstPage, propertyPageInfo.DefaultProperty, propertyPageInfo.ShowApplyButton);
               // The duplicate test uses PropertyPageInfo's equality: the info from the earlier
               // provider is kept and later equal ones are dropped.
               if (propertyPageInfos.Contains(ppi))
                  continue;
               propertyPageInfos.Add(ppi);
            }
         }

         return propertyPageInfos;
      }

      private IList<PropertyPageInfo> GetTypesOfPropertyPagesForSpecificType(Type specificType)
      {
         List<PropertyPageInfo> propertyPageInfos = new List<PropertyPageInfo>();
         foreach (IPropertyPageProvider ppp in PropertyPageProviders)
         {
            // Same collection as GetTypesOfPropertyPages, except that each provider inspects the
            // Type object.
            IList<IPropertyPageInfo> propertyPageInfosForProvider = ppp.GetTypesOfPropertyPages(specificType);
            if (propertyPageInfosForProvider == null)
               continue;

            foreach (IPropertyPageInfo propertyPageInfo in propertyPageInfosForProvider)
            {
               PropertyPageInfo ppi = new PropertyPageInfo(propertyPageInfo.Title, propertyPageInfo.ControlType, propertyPageInfo.IsFirstPage, propertyPageInfo.DefaultProperty, propertyPageInfo.ShowApplyButton);
               if (propertyPageInfos.Contains(ppi))
                  continue;
               propertyPageInfos.Add(ppi);
            }
         }

         return propertyPageInfos;
      }

      private System.Windows.Forms.DialogResult SharedShowPropertySheetFunction(object propertyObject, List<PropertyPageInfo> propertyPageInfos, PropertyPageInfo topPage, System.Windows.Window ownerWindow, string title)
      {
         PropertyDialog form = new PropertyDialog();
         // Without an explicit owner the dialog is attached to the main window; a given WPF window
         // is used as it is.
         if (ownerWindow == null)
         {
            form.MakeMainWindowOwner();
         }
         else
         {
            form.Owner = ownerWindow;
         }

         // This result becomes the return value of every InternalShow path that reaches a dialog.
         return form.ShowDialog(propertyObject, propertyPageInfos, topPage, title);
      }

      private string GetAssemblyNameFromType(Type selectedPropertyPageType)
      {
         // if empty, nothing was selected
         if (selectedPropertyPageType == null)
         {
            // A null type maps to an empty string, which downstream means no page is requested.
            return string.Empty;
         }

         return selectedPropertyPageType.FullName;
      }

      /// <summary>
      /// Extracts the type name from comma separate string. The comma separated string contains type name and assembly name information. For example: Peldevio.ApplicationFramework.Tools.OpcUa.OpcUaPropertyPage, ToolsOpcUa
      /// </summary>
      /// <param name="selectedPropertyPageTypeName">string containing type name and assembly name information</param>
      /// <returns>type name</returns>
      private string GetControlTypeFullNameFromSelectedPropertyPageTypeName(string selectedPropertyPageTypeName)
      {
         // if empty, nothing was selected
         if (string.IsNullOrEmpty(selectedPropertyPageTypeName))
         {
            return string.Empty;
         }

         // Keeps everything before the first comma; a name without a comma comes back whole from
         // Split.
         return selectedPropertyPageTypeName.Split(',')[0];
      }

      void IPropertySheetService.ShowPrimarySelection(Type selectedPropertyPageType)
      {
         ShowPrimarySelection(selectedPropertyPageType);
      }

      void IPropertySheetService.ShowPrimarySelection(string selectedPropertyPageTypeName)
      {
         ShowPrimarySelection(selectedPropertyPageTypeName);
      }

      void IPropertySheetService.Show(object propertyObject)
      {
         Show(propertyObject);
      }

      /// <summary>
      /// Unlike the other interface members, this one does not go through a virtual Show overload.
      /// Overrides of Show are therefore bypassed when an owner window is given.
      /// </summary>
      void IPropertySheetService.Show(object propertyObject, Type selectedPropertyPageType, System.Windows.Window ownerWindow)
      {
         IList<PropertyPageInfo> propertyPageInfos = GetTypesOfPropertyPages(propertyObject);
         string selectedPropertyPageTypeName = GetAssemblyNameFromType(selectedPropertyPageType);
         InternalShow(propertyObject, selectedPropertyPageTypeName, ownerWindow, propertyPageInfos, null);
      }

      System.Windows.Forms.DialogResult IPropertySheetService.Show(object propertyObject, string selectedPropertyPageTypeName, string title)
      {
         // The only interface path that returns the dialog result. It passes through the virtual
         // overload, so a derived class can change it.
         return Show(propertyObject, selectedPropertyPageTypeName, title);
      }

      void IPropertySheetService.Show(Type propertyPageType)
      {
         Show(propertyPageType);
      }

      Type IPropertySheetService.GetTypeForProjectSettingsDefaultPropertyPage(IProject project)
      {
         return GetTypeForProjectSettingsDefaultPropertyPage(project);
      }
   }
}
