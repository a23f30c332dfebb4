/*
 * Supplies the new-project wizard with the terminal collection and the panel groups it can offer.
 * Both are built once in the constructor from the terminal manager service, and the properties
 * return those same collection instances. The parameterless constructor gets the service from the
 * service container, while the other constructor accepts one from the caller. Change notifications
 * go through a private event that callers can subscribe to only through INotifyPropertyChanged.
 */
namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Linq;
   using Core.Api.Service;
   using Core.Api.Utilities;
   using Peldevio.ApplicationFramework.Interfaces;

   public class TerminalsDataObject : INotifyPropertyChanged
   {
      private readonly ILazy<ITerminalManagerService> terminalManagerService;
      private event PropertyChangedEventHandler propertyChanged;
      private readonly ObservableCollection<ITerminal> terminals;
      private readonly ObservableCollection<ProjectWizardPanelGroup> panelTypeGroups;

      public TerminalsDataObject()
          : this(ServiceContainerCF.GetServiceLazy<ITerminalManagerService>())
      {
      }

      public TerminalsDataObject(ILazy<ITerminalManagerService> terminalManagerService)
      {
         // The field must be assigned before GetPanelTypeGroupsCollection runs, because that
         // method reads the service through this field.
         this.terminalManagerService = terminalManagerService;
         this.terminals = terminalManagerService.Value.GetTerminalCollection();
         this.panelTypeGroups = this.GetPanelTypeGroupsCollection();
      }

      /// <summary>
      /// Does nothing when no handlers are subscribed.
      /// </summary>
      protected virtual void FirePropertyChanged(string changedPropertyName)
      {
         if (this.propertyChanged != null)
         {
            this.propertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
         }
      }

      public ObservableCollection<ITerminal> Terminals
      {
         get { return this.terminals; }
      }

      public ObservableCollection<ProjectWizardPanelGroup> PanelTypeGroups
      {
         get { return this.panelTypeGroups; }
      }

      /// <summary>
      /// Builds the list with StandardPanels and WidePanels first, then adds the other groups used
      /// by terminals in ascending order. Each group appears once, and NoGroup is skipped. Example:
      /// terminals in WidePanels, NoGroup and a group G, with G on two terminals, give
      /// StandardPanels, WidePanels, G.
      /// </summary>
      protected ObservableCollection<ProjectWizardPanelGroup> GetPanelTypeGroupsCollection()
      {
         IList<ITerminal> terminals = this.terminalManagerService.Value.GetTerminalList();

         ObservableCollection<ProjectWizardPanelGroup> panelTypeGroupCollection = new ObservableCollection<ProjectWizardPanelGroup>();
         panelTypeGroupCollection.Add(ProjectWizardPanelGroup.StandardPanels);
         panelTypeGroupCollection.Add(ProjectWizardPanelGroup.WidePanels);

         foreach (ITerminal terminal in (from terminal in terminals orderby terminal.ProjectWizardPanelGroup select terminal))
         {
            if (terminal.ProjectWizardPanelGroup != ProjectWizardPanelGroup.NoGroup)
            {
               // This check keeps each group to a single entry, including the two groups added
               // first.
               if (!panelTypeGroupCollection.Contains(terminal.ProjectWizardPanelGroup))
               {
                  panelTypeGroupCollection.Add(terminal.ProjectWizardPanelGroup);
               }
            }
         }

         return panelTypeGroupCollection;
      }

      #region INotifyPropertyChanged Members

      /// <summary>
      /// Subscribers must go through the INotifyPropertyChanged interface to attach to the private
      /// event.
      /// </summary>
      event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
      {
         add { this.propertyChanged += value; }
         remove { this.propertyChanged -= value; }
      }

      #endregion
   }
}
