/*
 * Holds the choices collected by the new-project wizard and exposes them mainly through an
 * explicit IProjectSettings implementation, so most settings are only reachable through that
 * interface. The constructor starts the driver list empty, the template GUID at Guid.Empty and the
 * node at an empty string. The other strings, Terminal and RecentTerminals start out null.
 * Terminal, RecentTerminals and SelectedPanelTypeGroup are public auto-properties, and their
 * interface members read and write the same values.
 */
namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
   using System;
   using System.Collections.Generic;
   using Peldevio.ApplicationFramework.Interfaces;
   using Peldevio.ApplicationFramework.Interfaces.Runtime;

   public class ProjectSettings : IProjectSettings
   {
      /// <summary>
      /// Because the driver list is created here, callers can add to it at once without a null
      /// check, unless a caller has set it to null.
      /// </summary>
      public ProjectSettings()
      {
         this.drivers = new List<IControllerProtocol>();
         this.TemplateProjectGuid = Guid.Empty;
         this.node = string.Empty;
      }

      private IList<IControllerProtocol> drivers;
      /// <summary>
      /// This private auto-property has the same name as the interface member, so code outside the
      /// class can reach it only through the explicit implementation that forwards to it.
      /// </summary>
      private Guid TemplateProjectGuid { get; set; }
      public ITerminal Terminal { get; set; }
      public IList<string> RecentTerminals { get; set; }
      public ProjectWizardPanelGroup SelectedPanelTypeGroup { get; set; }
      private DataSourceType dataSourceType;
      private string opcUaUrl;
      private string opcServerName;
      private string node;
      private string name;
      private string location;
      private string importFileName;
      private GraphicsQualityMode graphicsQualityMode;

      Guid IProjectSettings.TemplateProjectGuid
      {
         get { return this.TemplateProjectGuid; }
         set { this.TemplateProjectGuid = value; }
      }

      /// <summary>
      /// The setter replaces the list reference and does not copy it, so the wizard and the caller
      /// share the list afterwards; the empty list from the constructor is dropped.
      /// </summary>
      IList<IControllerProtocol> IProjectSettings.Drivers
      {
         get
         {
            return this.drivers;
         }

         set
         {
            this.drivers = value;
         }
      }

      /// <summary>
      /// Forwards to the public auto-property, so setting Terminal through either the class or the
      /// interface changes the same value.
      /// </summary>
      ITerminal IProjectSettings.Terminal
      {
         get
         {
            return this.Terminal;
         }

         set
         {
            this.Terminal = value;
         }
      }

      IList<string> IProjectSettings.RecentTerminals
      {
         get
         {
            return this.RecentTerminals;
         }

         set
         {
            this.RecentTerminals = value;
         }
      }

      ProjectWizardPanelGroup IProjectSettings.SelectedPanelTypeGroup
      {
         get
         {
            return this.SelectedPanelTypeGroup;
         }

         set
         {
            this.SelectedPanelTypeGroup = value;
         }
      }

      DataSourceType IProjectSettings.DataSourceType
      {
         get
         {
            return this.dataSourceType;
         }

         set
         {
            this.dataSourceType = value;
         }
      }

      string IProjectSettings.OpcUaUrl
      {
         get
         {
            return this.opcUaUrl;
         }

         set
         {
            this.opcUaUrl = value;
         }
      }

      string IProjectSettings.OPCServerName
      {
         get
         {
            return this.opcServerName;
         }

         set
         {
            this.opcServerName = value;
         }
      }

      /// <summary>
      /// Node starts as an empty string while the other string settings start as null, so a check
      /// for an unset value has to treat the two cases differently.
      /// </summary>
      string IProjectSettings.Node
      {
         get
         {
            return this.node;
         }

         set
         {
            this.node = value;
         }
      }

      string IProjectSettings.Name
      {
         get
         {
            return this.name;
         }

         set
         {
            this.name = value;
         }
      }

      string IProjectSettings.Location
      {
         get
         {
            return this.location;
         }

         set
         {
            this.location = value;
         }
      }

      string IProjectSettings.ImportFileName
      {
         get
         {
            return this.importFileName;
         }

         set
         {
            this.importFileName = value;
         }
      }

      GraphicsQualityMode IProjectSettings.GraphicsQualityMode
      {
         get
         {
            return this.graphicsQualityMode;
         }

         set
         {
            this.graphicsQualityMode = value;
         }
      }
   }
}
